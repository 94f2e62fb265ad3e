using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Xbox.Samples.Video.Common.Resources;


namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public static partial class VisualTreeQueryHelper
    {
        /// <summary>
        /// Breadth-first at each level: all direct children are tested before recursing, so a
        /// shallow match wins over a deeper one found under an earlier sibling. Returns null when
        /// no descendant is a T.
        /// </summary>
        public static T FindFirstChild<T>(this DependencyObject control)
            where T : DependencyObject
        {
            // Children
            for (int nChild = 0; nChild < VisualTreeHelper.GetChildrenCount(control); nChild++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(control, nChild);
                if (child is T)
                {
                    return (T)child;
                }
            }
            // Second pass recurses into each child only after no direct child matched.
            for (int nChild = 0; nChild < VisualTreeHelper.GetChildrenCount(control); nChild++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(control, nChild);
                T childOfChild = FindFirstChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Using this specifically due to the behavior of FindName in silverlight where it only searches the visual tree (and we use Controls inside Templates for the most part
        /// </summary>
        /// <param name="elementToFindFrom"></param>
        /// <returns></returns>
        public static Control FindName(this FrameworkElement elementToFindFrom, string controlName)
        {
            // Searches the element's own name scope and returns the match only if it is a Control;
            // a named element of any other type yields null.
            var knownType = elementToFindFrom.FindName(controlName) as Control;

            if (knownType == null)
            {
                return null;
            }
            else
            {
                return knownType;
            }
        }

        /// <summary>
        /// Finds the specified control using the name of the control, the control where the search begins can be
        /// in any parent tree, regardless of how many containers there are in the parent tree.
        /// </summary>
        /// <param name="elementToFindNameInItsParent">The element to find name in its parent.</param>
        /// <param name="nameOfControl">The name of control.</param>
        /// <returns>A FrameworkElement if the control is found, null otherwise.</returns>
        public static FrameworkElement FindNameFromParent(this UIElement elementToFindNameInItsParent, string nameOfControl)
        {
            // Check that name is not empty or null.
            if (string.IsNullOrEmpty(nameOfControl)) return null;

            // If a "Control" and uses a Template, then need to find in template, which is different than the visual tree.
            var knownType = elementToFindNameInItsParent as Control;
            // A templated Control holds its template parts in a separate name scope, so it is
            // searched before walking up the visual tree.
            if (knownType != null && knownType.FindName(nameOfControl) != null)
            {
                return knownType.FindName(nameOfControl) as FrameworkElement;
            }

            // Make sure the control has a parent, if not then just give up.
            if (VisualTreeHelper.GetParent(elementToFindNameInItsParent) == null) return null;

            // The parent is cast without a null check, so a parent that is not a FrameworkElement
            // throws on the next line.
            FrameworkElement control = VisualTreeHelper.GetParent(elementToFindNameInItsParent) as FrameworkElement;
            if (control.FindName(nameOfControl) != null)
            {
                return control.FindName(nameOfControl) as FrameworkElement;
            }
            else
            {
                // Call itself again on the parent element if it's not found.
                return FindNameFromParent(control, nameOfControl);
            }
        }

        /// <summary>
        /// Finds the parent of type.
        /// </summary>
        /// <typeparam name="T">The type of the t.</typeparam>
        /// <param name="objectInParentTreeToSearchFor">The object in tree to search for.</param>
        /// <returns>The type of parent.</returns>
        public static T FindParentOfType<T>(this DependencyObject objectInParentTreeToSearchFor) where T : DependencyObject
        {
            // The start object itself counts as a match, so passing a T returns it rather than one
            // of its ancestors.
            if (objectInParentTreeToSearchFor is T) return (T)objectInParentTreeToSearchFor;

            var parent = VisualTreeHelper.GetParent(objectInParentTreeToSearchFor);

            // Reaching the root without a match returns null.
            if (parent == null) return null;

            return FindParentOfType<T>(parent);
        }

        /// <summary>
        /// Collects every T in the subtree including the start object; an empty list comes back for
        /// a null start rather than null.
        /// </summary>
        public static IEnumerable<T> FindChildrenOfType<T>(this DependencyObject objectInParentTreeToStartFrom) where T : DependencyObject
        {
            List<T> childrenInTree = new List<T>();

            // Guard for NULL object in tree.
            if (objectInParentTreeToStartFrom == null)
            {
                return childrenInTree;
            }


            // Check if this parent object is itself a T.
            if (objectInParentTreeToStartFrom is T)
            {
                childrenInTree.Add((T)objectInParentTreeToStartFrom);
            }


            // Fills the same list in place, so results follow the start object first.
            FindChildrenOfTypeImpl<T>(objectInParentTreeToStartFrom, childrenInTree);

            return childrenInTree;
        }

        /// <summary>
        /// Adds every T below the parent, depth first, each before its own children.
        /// </summary>
        private static void FindChildrenOfTypeImpl<T>(DependencyObject parent, List<T> childrenInTree) where T : DependencyObject
        {
            for (int nChild = 0; nChild < VisualTreeHelper.GetChildrenCount(parent); nChild++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, nChild);
                if (child is T)
                {
                    childrenInTree.Add((T)child);
                }

                FindChildrenOfTypeImpl<T>(child, childrenInTree);
            }
        }

        /// <summary>
        /// Climbs the visual tree using the input start element, asking at each level
        /// whether to continue and passing each time the next parent element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="shouldContinue">The should continue.</param>
        public static void ClimbVisualTree(this DependencyObject element, Func<DependencyObject, bool> shouldContinue)
        {
            while (element != null)
            {
                // The callback sees the start element first; returning false stops the climb
                // before moving to its parent.
                if (!shouldContinue(element)) return;

                element = VisualTreeHelper.GetParent(element);
            }
        }
    }
    /// <summary>
    /// Maps numeric rating codes to display labels; unknown combinations yield an empty string.
    /// </summary>
    public class ContentRatingHelper
    {

        /// <summary>
        /// ratingSystemType selects TV (2) or movie (1) levels; only ratingSystem 0 produces
        /// labels, and level 255 means all content is allowed regardless of type or system.
        /// </summary>
        public static string GetSematicRatingValue(int ratingSystemType, int ratingSystem, int ratingLevel)
        {
            // Checked before the system test, so 255 returns the all-allowed label even for an
            // unsupported rating system.
            if (255 == ratingLevel)
            {
                return (string)Localize.FamilySettingsAllAllowed;
            }

            if (ratingSystem == 0)  //this is to check MPAA
            {

                switch (ratingSystemType)
                {
                    case 2:
                        // TV levels use even steps, e.g. 8 gives "TV-PG"; odd levels fall through
                        // to an empty string.
                        if (ratingLevel == 0)
                        {
                            return "TV-Y";
                        }
                        else if (ratingLevel == 2)
                        {
                            return "TV-Y7";
                        }
                        else if (ratingLevel == 4)
                        {
                            return "TV-Y7FV";
                        }
                        else if (ratingLevel == 6)
                        {
                            return "TV-G";
                        }
                        else if (ratingLevel == 8)
                        {
                            return "TV-PG";
                        }
                        else if (ratingLevel == 10)
                        {
                            return "TV-14";
                        }
                        else if (ratingLevel == 12)
                        {
                            return "TV-MATURE";
                        }
                        // An unmatched TV level leaves the switch and returns an empty string.
                        break;

                    case 1:
                        // Movie levels are not evenly spaced, e.g. 4 gives "PG13" and 6 gives "R";
                        // levels 0, 2 and 5 have no label.
                        if (ratingLevel == 1)
                        {
                            return "G";
                        }
                        else if (ratingLevel == 3)
                        {
                            return "PG";
                        }
                        else if (ratingLevel == 4)
                        {
                            return "PG13";
                        }
                        else if (ratingLevel == 6)
                        {
                            return "R";
                        }
                        else if (ratingLevel == 7)
                        {
                            return "NC17";
                        }
                        break;

                }
            }

            return string.Empty;
        }

        public static string GetTvSematicRatingValue(int ratingSystem, int ratingLevel)
        {
            // Fixes the type to the TV level table.
            return GetSematicRatingValue(2, ratingSystem, ratingLevel);
        }

        public static string GetMovieSematicRatingValue(int ratingSystem, int ratingLevel)
        {
            // Fixes the type to the movie level table.
            return GetSematicRatingValue(1, ratingSystem, ratingLevel);
        }
    }
}
