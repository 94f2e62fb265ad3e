namespace Microsoft.Xbox.Samples.Video.UI.FamilySettings
{
    /// <summary>
    /// The rating types that family settings name, as the rating helper takes them (1 movie, 2 TV).
    /// </summary>
    public static class SemanticFamilySettingsOption
    {
        /// <summary>
        /// What the player plays: live channels, rated as TV.
        /// </summary>
        public const int PlaybackSettings = 2;
    }
}
