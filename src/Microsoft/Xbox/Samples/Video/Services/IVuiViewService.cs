namespace Microsoft.Xbox.Samples.Video.Services
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// Defines how to update the global service with a view's VUI commands.
    /// </summary>
    public interface IVuiViewService
    {
        /// <summary>
        /// Registers a list of VUI commands with the global service so they can be included in the current VUI context.
        /// </summary>
        /// <param name="viewCommands">The list of commands keyed off their XAML identifiers.</param>
        void AddAllCustomVuiCommands(List<KeyValuePair<string, ICommand>> viewCommands);

        /// <summary>
        /// Removes all custom VUI commands from the global service's current VUI context.
        /// </summary>
        void RemoveAllCustomVuiCommands();

        /// <summary>
        /// Removes a custom VUI command from the global service's current VUI context.
        /// </summary>
        /// <param name="index">The command's index in the bar.</param>
        void RemoveCustomVuiBarCommandAt(int index);

        /// <summary>
        /// Adds a custom VUI command to the global service's current VUI context.
        /// </summary>
        /// <param name="index">The command's index in the bar.</param>
        /// <param name="isPrimary">Is it the primary command at this index or not (false meaning a back command)</param>
        void AddCustomVuiBarCommandAt(int index, bool isPrimary);
    }
}
