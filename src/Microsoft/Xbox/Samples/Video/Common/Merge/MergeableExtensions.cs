namespace Microsoft.Xbox.Samples.Video.Common.Merge
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Merges refreshed data into objects already on screen, updating them in place so bound views
    /// keep their existing instances.
    /// </summary>
    public static class MergeableExtensions
    {
        public static void Merge<T>(this IList<T> oldCollection, IList<T> newCollection)
        {
            // Both lists are cast to non-generic IList; a list type that does not implement IList
            // arrives as null and makes the merge throw.
            Merge(oldCollection as IList, newCollection as IList);
        }

        /// <summary>
        /// Defaults insert unmatched new items at index 0 and remove old items that had no match in
        /// the new list. Items are matched by equal type plus equal MergeIdentifier when both are
        /// IMergeable, or otherwise by reference.
        /// </summary>
        public static void Merge(this IList oldCollection, IList newCollection, bool insertNewInstancesFirst = true, bool removeUnupdatedOldInstances = true)
        {
            // Keep track of the objects that we need to either insert or remove based on what we're merging
            var instancesToKeep = new List<object>();

            // For every item in the new collection
            foreach (var newItem in newCollection)
            {
                // Every old item that matches is merged, so duplicate identifiers in the old list
                // all receive the new values.
                var matchFound = false;

                // Look through the old items in the collection
                foreach (var oldItem in oldCollection)
                {
                    // Make sure they are the same type of object
                    if (newItem.GetType() == oldItem.GetType())
                    {
                        var newMergeable = newItem as IMergeable;
                        var oldMergeable = oldItem as IMergeable;
                        if (newMergeable != null && oldMergeable != null)
                        {
                            // If they are both mergeable
                            // Check to see if the merge identifiers are identical
                            if (oldMergeable.MergeIdentifier == newMergeable.MergeIdentifier)
                            {
                                // If they are identical then merge them
                                Merge(oldMergeable, newMergeable);
                                matchFound = true;
                                // Anything absent from this list is removed later.
                                instancesToKeep.Add(oldMergeable);
                            }
                        }
                        else if (newItem == oldItem)
                        {
                            // Otherwise match up collection items by reference
                            Merge(oldItem, newItem);
                            matchFound = true;
                            instancesToKeep.Add(oldItem);
                        }
                    }
                }

                if (matchFound == false)
                {
                    if (insertNewInstancesFirst)
                    {
                        // Inserting at 0 reverses the order of consecutive new items: new items A
                        // then B end up as B, A at the front.
                        oldCollection.Insert(0, newItem);
                    }
                    else
                    {
                        oldCollection.Add(newItem);
                    }

                    // Freshly inserted items are marked as kept so the removal pass does not drop
                    // them.
                    instancesToKeep.Add(newItem);
                }
            }

            if (removeUnupdatedOldInstances)
            {
                // Removals are gathered first because removing while enumerating the same list
                // would invalidate the enumerator.
                var removalSet = new List<object>();
                foreach (var oldItem in oldCollection)
                {
                    // Contains uses Equals, so a type overriding Equals can keep an old item that
                    // was never matched.
                    if (!instancesToKeep.Contains(oldItem))
                    {
                        removalSet.Add(oldItem);
                    }
                }

                foreach (var oldItem in removalSet)
                {
                    oldCollection.Remove(oldItem);
                }
            }
        }

        /// <summary>
        /// Copies every settable public property from newCopy onto oldCopy; both must be the exact
        /// same runtime type or an ArgumentException is thrown.
        /// </summary>
        public static void Merge(this object oldCopy, object newCopy)
        {
            if (oldCopy.GetType() != newCopy.GetType())
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Could not merge type {0} with type {1}", oldCopy.GetType().Name, newCopy.GetType().Name));
            }

            // Go through all the properties of this newly updated copy
            // For any collections, merge those
            // For all other property types, copy that property value over
            foreach (var propertyInfo in oldCopy.GetType().GetProperties().Where(p => p.GetSetMethod() != null))
            {
                // Properties of any list type, IList or concrete, are merged in place.
                if (typeof(IList).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    var oldCollection = (IList)propertyInfo.GetValue(oldCopy, null);
                    var newCollection = (IList)propertyInfo.GetValue(newCopy, null);

                    // A null collection on either side throws inside the list merge.
                    Merge(oldCollection, newCollection);
                }
                else
                {
                    // It's really just a simple copy if it's not a list
                    var newValue = propertyInfo.GetValue(newCopy, null);
                    // Plain assignment copies references, so reference-type values become shared
                    // between the two copies.
                    propertyInfo.SetValue(oldCopy, newValue, null);
                }
            }
        }
    }
}
