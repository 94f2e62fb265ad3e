/*
 * Copies a List into a new ObservableCollection, keeping the list's order; adding or removing
 * items on the result later leaves the source list unchanged.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public static class CollectionsHelper
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this List<T> list)
        {
            var result = new ObservableCollection<T>();

            foreach (var item in list)
            {
                result.Add(item);
            }

            return result;
        }
    }
}
