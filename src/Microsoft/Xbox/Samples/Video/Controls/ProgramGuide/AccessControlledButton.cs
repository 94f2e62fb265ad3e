using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Xbox.Samples.Video.Common.Helpers;

namespace Microsoft.Xbox.Samples.Video.Controls.ProgramGuide
{
    /// <summary>
    /// This button is controlled based on its IsBlocked value
    /// </summary>
    [TemplatePart(Type = typeof(Border), Name = "BlockedBackground")]
    [TemplatePart(Type = typeof(ContentControl), Name = "blockedContentPresenter")]
    [TemplateVisualState(Name = "BlockedState", GroupName = "ControlledStates")]
    [TemplateVisualState(Name = "UnblockedState", GroupName = "ControlledStates")]
    public class AccessControlledButton : Button
    {
        /// <summary>
        /// This value causes the button to be blocked based on the IsBlocked value. If
        /// IsBlocked is true, this button will display its BlockedContent. If
        /// IsBlocked is false, this button will display its content like a normal
        /// button.
        /// </summary>
        public static readonly DependencyProperty IsBlockedProperty =
            DependencyProperty.Register(
                "IsBlocked",
                typeof(bool),
                typeof(AccessControlledButton),
                new PropertyMetadata(false, OnIsBlockedPropertyPropertyChanged));

        /// <summary>
        /// Sets the blocked content
        /// </summary>
        public static readonly DependencyProperty BlockedContentProperty =
            DependencyProperty.Register("BlockedContent", typeof(object), typeof(AccessControlledButton), new PropertyMetadata(null));

        /// <summary>
        /// Sets the blocked background
        /// </summary>
        public static readonly DependencyProperty BlockedBackgroundProperty =
            DependencyProperty.Register("BlockedBackground", typeof(Brush), typeof(AccessControlledButton), new PropertyMetadata(null));

        /// <summary>
        /// Sets the blocked content template
        /// </summary>
        public static readonly DependencyProperty BlockedContentTemplateProperty =
            DependencyProperty.Register("BlockedContentTemplate", typeof(DataTemplate), typeof(AccessControlledButton), new PropertyMetadata(null));

        /// <summary>
        /// Initializes a new instance of the AccessControlledButton class.
        /// </summary>
        public AccessControlledButton()
        {
            this.DefaultStyleKey = typeof(AccessControlledButton);
        }

        /// <summary>
        /// Sets the state when the template arrives; the change is queued on the dispatcher, so it
        /// still runs after base.OnApplyTemplate completes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            SetState();
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Gets or sets a value indicating whether an item is blocked
        /// </summary>
        public bool IsBlocked
        {
            get { return (bool)GetValue(IsBlockedProperty); }
            set { SetValue(IsBlockedProperty, value); }
        }

        /// <summary>
        /// The boxed values are compared by reference, so this test is always true; every
        /// notification calls SetState.
        /// </summary>
        private static void OnIsBlockedPropertyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != e.OldValue)
            {
                ((AccessControlledButton)d).SetState();
            }
        }

        /// <summary>
        /// Deferred through the dispatcher so the visual state is applied after any template
        /// application in progress; IsBlocked is read when the callback runs, not when it was
        /// queued.
        /// </summary>
        private void SetState()
        {
            DispatcherHelper.BeginInvoke(() =>
            {
                VisualStateManager.GoToState(this, IsBlocked ? "BlockedState" : "UnblockedState", false);
            });
        }

        /// <summary>
        /// Sets the blocked content
        /// </summary>
        public object BlockedContent
        {
            get { return GetValue(BlockedContentProperty); }
            set { SetValue(BlockedContentProperty, value); }
        }

        /// <summary>
        /// Sets the blocked content background
        /// </summary>
        public Brush BlockedBackground
        {
            get { return (Brush)GetValue(BlockedBackgroundProperty); }
            set { SetValue(BlockedBackgroundProperty, value); }
        }

        /// <summary>
        /// Sets the blocked content template
        /// </summary>
        public DataTemplate BlockedContentTemplate
        {
            get { return (DataTemplate)GetValue(BlockedContentTemplateProperty); }
            set { SetValue(BlockedContentTemplateProperty, value); }
        }
    }
}
