using Microsoft.Xbox.Controls;
using System.Collections.Generic;
using System.Windows.Input;

namespace Microsoft.Xbox.Samples.Video.Services.VuiApp
{
    /// <summary>
    /// Service for handling custom VUI commands for views.
    /// </summary>
    public class VuiViewService : IVuiViewService, IAppService
    {
        // Supported Properties
        private readonly List<VuiCommand> customViewVuiCommands = new List<VuiCommand>();
        /// <summary>
        /// Every grammar loaded by AddAllCustomVuiCommands is kept here, one per call, so
        /// RemoveAllCustomVuiCommands can unload each of them.
        /// </summary>
        private readonly List<VuiGrammar> customViewVuiGrammers = new List<VuiGrammar>();

        /// <summary>
        /// Adds a collection of custom VUI commands or override existing VUI. Multiple calls 
        /// to this method will persist the custom VUI commands until RemoveAllCustomVuiCommands 
        /// is called.
        /// </summary>
        /// <param name="viewCommands">Collection where the first item is a semantic command string, and the second item is an ICommand.</param>
        public void AddAllCustomVuiCommands(List<KeyValuePair<string, ICommand>> viewCommands)
        {
            // A null or empty list does nothing: recognition is not interrupted and no grammar is
            // loaded or recorded.
            if (viewCommands != null && viewCommands.Count > 0)
            {
                // If recognition has started we need to stop it to recognize phrase
                bool wasStarted = false;
                // The grammar is loaded while recognition is stopped. Recognition is restarted
                // afterwards only if it was running on entry.
                if (VuiBar.Current.IsRecognitionStarted)
                {
                    VuiBar.Current.StopRecognition();
                    wasStarted = true;
                }

                var vuiGrammar = new VuiGrammar();

                foreach (var viewCommand in viewCommands)
                {
                    string key = viewCommand.Key;

                    // Create a VuiCommand
                    var newVuiCommand = new VuiCommand()
                    {
                        SemanticValue = key,
                        DisplayText = key,
                        TargetCommand = viewCommand.Value,
                        Persistence = VuiPersistence.Transient
                    };

                    // If the new command exists in the custom list or the view button bar (primary or secondary), then we don't need to teach it.
                    if (!customViewVuiCommands.Contains(newVuiCommand) &&
                        !VuiBar.Current.PrimaryCommands.Contains(newVuiCommand) &&
                        !VuiBar.Current.SecondaryCommands.Contains(newVuiCommand))
                    {
                        // Add phrases to VuiGrammar
                        vuiGrammar.AddPhrase(key, key);
                        // Only commands not already known get a phrase. If every key is already
                        // known, this call's grammar holds no phrases but is still loaded and
                        // recorded. Contains relies on VuiCommand equality to spot a repeat.
                        customViewVuiCommands.Add(newVuiCommand);
                    }
                }

                // Add the custom view commands to view button bar, these are guaranteed to be new
                foreach (VuiCommand viewCommand in customViewVuiCommands)
                {
                    // This walks the whole accumulated list, not just this call's additions, so a
                    // command taken off the bar by RemoveCustomVuiBarCommandAt goes back onto the
                    // primary bar.
                    if (!VuiBar.Current.PrimaryCommands.Contains(viewCommand) &&
                        !VuiBar.Current.SecondaryCommands.Contains(viewCommand))
                    {
                        VuiBar.Current.PrimaryCommands.Add(viewCommand);
                    }
                }

                customViewVuiGrammers.Add(vuiGrammar);

                // Loads the updated grammar into button bar
                VuiBar.Current.LoadGrammar(vuiGrammar);

                // Recognition is restarted only when this method stopped it.
                if (wasStarted)
                {
                    VuiBar.Current.StartRecognition();
                }
            }
        }

        public void RemoveAllCustomVuiCommands()
        {
            if (customViewVuiCommands != null && (customViewVuiCommands.Count > 0 || customViewVuiGrammers.Count > 0))
            {
                // If recognition has started we need to stop it to recognize phrase
                bool wasStarted = false;
                if (VuiBar.Current.IsRecognitionStarted)
                {
                    VuiBar.Current.StopRecognition();
                    wasStarted = true;
                }

                // Removes the custom VUI bar commands from the Primary or Secondary collection.
                int index = 0;
                // This only takes commands off the bar. The list itself is left alone until the
                // Clear below, so the indexes stay valid while looping.
                while (index < customViewVuiCommands.Count)
                {
                    RemoveCustomVuiBarCommandAt(index);
                    index++;
                }

                // All grammars are unloaded before recognition restarts, so none of the custom
                // phrases can be recognised afterwards.
                foreach (VuiGrammar vuiGrammar in customViewVuiGrammers)
                {
                    VuiBar.Current.UnloadGrammar(vuiGrammar);
                }

                if (wasStarted)
                {
                    VuiBar.Current.StartRecognition();
                }

                // Both lists are cleared last, so the next AddAllCustomVuiCommands starts from an
                // empty set.
                customViewVuiCommands.Clear();
                customViewVuiGrammers.Clear();
            }
        }

        public void RemoveCustomVuiBarCommandAt(int index)
        {
            // Out-of-range indexes are ignored rather than throwing.
            if (index < 0 || index >= customViewVuiCommands.Count)
            {
                return;
            }

            // The command stays in the custom list; only its place on the bar changes, so
            // AddCustomVuiBarCommandAt can put it back.
            VuiCommand command = customViewVuiCommands[index];

            // We know these commands are new from the AddAllCustomVuiCommands call above,
            // but it could exist in the Primary or Secondary collection, or in both.
            if (VuiBar.Current.PrimaryCommands.Contains(command))
            {
                VuiBar.Current.PrimaryCommands.Remove(command);
            }
            if (VuiBar.Current.SecondaryCommands.Contains(command))
            {
                VuiBar.Current.SecondaryCommands.Remove(command);
            }
        }

        /// <summary>
        /// This adds a tracked command to the chosen bar if it is missing there. It is not removed
        /// from the other bar, so it can end up on both.
        /// </summary>
        public void AddCustomVuiBarCommandAt(int index, bool isPrimary)
        {
            if (index < 0 || index >= customViewVuiCommands.Count)
            {
                return;
            }

            VuiCommand command = customViewVuiCommands[index];

            // We know these commands are new from the AddAllCustomVuiCommands call above,
            // keep ensuring they exist in the proper collections
            if (isPrimary && !VuiBar.Current.PrimaryCommands.Contains(command))
            {
                VuiBar.Current.PrimaryCommands.Add(command);
            }
            else if (!isPrimary && !VuiBar.Current.SecondaryCommands.Contains(command))
            {
                VuiBar.Current.SecondaryCommands.Add(command);
            }
        }

        /// <summary>
        /// There is nothing to set up or tear down; all state is in the two lists.
        /// </summary>
        public void StartService()
        {
        }

        public void StopService()
        {
        }

    }
}
