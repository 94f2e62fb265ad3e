/*
 * Selects the data provider; Cms is its only member and default value.
 */
namespace Microsoft.Xbox.Samples.Video.Common
{
    public enum DataProviderImplementation
    {
        Cms
    }
}
