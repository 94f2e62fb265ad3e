/*
 * Internal interface requiring one parameterless member that returns an unsigned integer.
 */
namespace Microsoft.Xbox.Controls.Primitives
{
    internal interface IPagedPanel
    {
        uint set_IsCascadeAnimationEnabled();
    }
}
