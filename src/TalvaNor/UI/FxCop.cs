namespace TalvaNor.UI
{
    /// <summary>
    /// Code analysis categories named in SuppressMessage attributes.
    /// </summary>
    internal static class FxCopCategories
    {
        public const string Maintainability = "Microsoft.Maintainability";
    }

    /// <summary>
    /// Code analysis rules named in SuppressMessage attributes.
    /// </summary>
    internal static class FxCopRules
    {
        public const string DoNotIgnoreMethodResults = "CA1806:DoNotIgnoreMethodResults";
    }
}
