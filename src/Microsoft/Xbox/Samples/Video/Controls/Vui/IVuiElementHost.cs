using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Xbox.Samples.Video.Controls.Vui
{
    /// <summary>
    /// This interface is meant to be opted into by classes that are hosting VUI-Active elements,
    /// such as the ListEx control. It allows the implementor to control how VUI-Active behaviors 
    /// appear in the elements the host contains.
    /// </summary>
    public interface IVuiElementHost
    {
        /// <summary>
        /// Gets a value indicating whether the given element should be considered VUI-Active as
        /// it is displayed in the current context.
        /// </summary>
        /// <param name="element">The element for which to determine VUI-Active state.</param>
        /// <param name="parentPath">A <see cref="IList<DependencyObject>"/> containing a list of visual parents for <paramref name="element"/>, ordered from most nested to root-level.</param>
        /// <param name="iHost">The index of this host in relation to other <see cref="IVuiElementHost"/> instances in an application or hosting structure.</param>
        /// <returns>True if the element should display as VUI-Active, false otherwise.</returns>
        bool IsElementVuiActive(DependencyObject element, IList<DependencyObject> parentPath, int iHost);
    }
}
