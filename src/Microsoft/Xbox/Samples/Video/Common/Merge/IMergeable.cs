/*
 * Exposes a read-only string identifier used for merging items.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Merge
{
    public interface IMergeable
    {
        string MergeIdentifier { get; }
    }
}
