// Stands in for the console SDK's voice bar: the commands the user can say, the grammars that
// turn a heard phrase into a command's semantic value, and recognition. A phrase that the shell
// stand-in says (XboxPlatform.ConsoleShell.Say) runs the command on the bar with that value, else
// clicks the shown button whose command has it, or selects the pivot item that has it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Xbox.Controls
{
    public enum VuiPersistence
    {
        Local,
        Transient,
        AlwaysInactiveDuringSuppression,
        RemainsEnabledDuringSuppression
    }

    public class VuiCommandExecutedEventArgs : EventArgs
    {
        internal VuiCommandExecutedEventArgs(string semanticValue)
        {
            this.SemanticValue = semanticValue;
        }

        public string SemanticValue { get; private set; }
    }

    /// <summary>
    /// A command on the voice bar; two commands with the same semantic value are the same command.
    /// As a button's command it runs its target command.
    /// </summary>
    public class VuiCommand : ICommand
    {
        public VuiCommand()
        {
            this.IsEnabled = true;
        }

        public event EventHandler CanExecuteChanged;

        public bool IsEnabled { get; set; }

        public bool IsDisambiguationEnabled { get; set; }

        public string SemanticValue { get; set; }

        public string DisplayText { get; set; }

        public VuiPersistence Persistence { get; set; }

        public ICommand TargetCommand { get; set; }

        public event EventHandler<VuiCommandExecutedEventArgs> Executed;

        public override bool Equals(object obj)
        {
            var other = obj as VuiCommand;
            return other != null && string.Equals(other.SemanticValue, this.SemanticValue, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return this.SemanticValue == null ? 0 : this.SemanticValue.ToUpperInvariant().GetHashCode();
        }

        public bool CanExecute(object parameter)
        {
            return this.IsEnabled;
        }

        public void Execute(object parameter)
        {
            if (this.Executed != null)
            {
                this.Executed(this, new VuiCommandExecutedEventArgs(this.SemanticValue));
            }

            if (this.TargetCommand != null && this.TargetCommand.CanExecute(parameter))
            {
                this.TargetCommand.Execute(parameter);
            }
        }

        internal void Execute()
        {
            this.Execute(null);
        }
    }

    /// <summary>
    /// The system's own commands, which it always recognizes.
    /// </summary>
    public static class VuiCommands
    {
        private static readonly VuiCommand goBack = new VuiCommand { SemanticValue = "Go back", DisplayText = "Go back" };
        private static readonly VuiCommand previous = new VuiCommand { SemanticValue = "Previous", DisplayText = "Previous" };
        private static readonly VuiCommand next = new VuiCommand { SemanticValue = "Next", DisplayText = "Next" };

        public static VuiCommand GoBack
        {
            get { return goBack; }
        }

        public static VuiCommand Previous
        {
            get { return previous; }
        }

        public static VuiCommand Next
        {
            get { return next; }
        }

        internal static IEnumerable<VuiCommand> All
        {
            get { return new[] { goBack, previous, next }; }
        }
    }

    /// <summary>
    /// Phrases and the semantic value each stands for.
    /// </summary>
    public class VuiGrammar
    {
        private static readonly string[] DigitWords = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
        private readonly Dictionary<string, string> phrases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void AddPhrase(string phrase, string semanticValue)
        {
            this.phrases[Spoken(phrase)] = semanticValue;
        }

        internal bool TryRecognize(string phrase, out string semanticValue)
        {
            return this.phrases.TryGetValue(Spoken(phrase), out semanticValue);
        }

        /// <summary>
        /// A phrase as it sounds: each digit is said as its word, so "Item 2" is "Item two".
        /// </summary>
        private static string Spoken(string phrase)
        {
            return Regex.Replace(phrase, "[0-9]", digit => DigitWords[digit.Value[0] - '0']);
        }
    }

    /// <summary>
    /// The voice bar that lists the commands the user can say.
    /// </summary>
    public class VuiBar : Control
    {
        private static readonly VuiBar current = new VuiBar();
        private readonly List<VuiGrammar> grammars = new List<VuiGrammar>();

        public VuiBar()
        {
            this.PrimaryCommands = new ObservableCollection<VuiCommand>();
            this.SecondaryCommands = new ObservableCollection<VuiCommand>();
        }

        public static VuiBar Current
        {
            get { return current; }
        }

        public ObservableCollection<VuiCommand> PrimaryCommands { get; private set; }

        public ObservableCollection<VuiCommand> SecondaryCommands { get; private set; }

        public bool IsRecognitionStarted { get; private set; }

        /// <summary>
        /// No listening session is ever open here.
        /// </summary>
        public bool IsActiveListening { get; private set; }

        public void LoadGrammar(VuiGrammar grammar)
        {
            this.grammars.Add(grammar);
        }

        public void UnloadGrammar(VuiGrammar grammar)
        {
            this.grammars.Remove(grammar);
        }

        public void StartRecognition()
        {
            this.IsRecognitionStarted = true;
        }

        public void StopRecognition()
        {
            this.IsRecognitionStarted = false;
        }

        /// <summary>
        /// While recognition runs on an enabled bar, a phrase of a loaded grammar (or of a system
        /// command) runs the command on the bar with its semantic value, unless it is disabled.
        /// </summary>
        internal void Hear(string phrase)
        {
            if (!this.IsRecognitionStarted || !this.IsEnabled)
            {
                return;
            }

            string semanticValue = null;
            if (!this.grammars.Any(g => g.TryRecognize(phrase, out semanticValue)))
            {
                var builtIn = VuiCommands.All.FirstOrDefault(c => string.Equals(phrase, c.SemanticValue, StringComparison.OrdinalIgnoreCase));
                semanticValue = builtIn == null ? null : builtIn.SemanticValue;
            }

            var command = this.PrimaryCommands.Concat(this.SecondaryCommands).FirstOrDefault(c => string.Equals(c.SemanticValue, semanticValue, StringComparison.OrdinalIgnoreCase));
            if (command != null)
            {
                if (command.IsEnabled)
                {
                    command.Execute();
                }
            }
            else if (semanticValue != null && Application.Current != null)
            {
                RunShown(Application.Current.RootVisual, semanticValue);
            }
        }

        /// <summary>
        /// Clicks the first shown, enabled button whose command has the value, or selects the
        /// first pivot item of a shown pivot that has it (its header shows while its page is
        /// hidden); true when one did.
        /// </summary>
        private static bool RunShown(UIElement element, string semanticValue)
        {
            var pivotItem = element as PivotItem;
            if (element == null || (element.Visibility != Visibility.Visible && pivotItem == null))
            {
                return false;
            }

            var button = element as Button;
            var command = button != null ? button.Command as VuiCommand : pivotItem != null ? pivotItem.VuiCommand : null;
            if (command != null && string.Equals(command.SemanticValue, semanticValue, StringComparison.Ordinal))
            {
                if (button != null && button.IsEnabled)
                {
                    button.RaiseClick();
                    return true;
                }

                var pivot = ItemsControl.ItemsControlFromItemContainer(pivotItem) as Pivot;
                if (pivot != null)
                {
                    pivot.SelectedIndex = pivot.ItemContainerGenerator.IndexFromContainer(pivotItem);
                    return true;
                }
            }

            return element.Visibility == Visibility.Visible && element.VisualChildren.ToArray().Any(child => RunShown(child, semanticValue));
        }
    }
}
