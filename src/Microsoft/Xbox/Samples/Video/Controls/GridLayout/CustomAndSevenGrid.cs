namespace Microsoft.Xbox.Samples.Video.Controls.GridLayout
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using Common.Helpers;
    using Common.Resources;
    using GamePad;
    using Services.Messages;

    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// A grid containing at most 8 items, one of which can be a custom user control supplied by the caller. This class
    /// associates the custom control with the first slot in the grid.
    /// </summary>
    [TemplateVisualState( GroupName = "Button1States", Name = "Button1Visible" )]
    [TemplateVisualState( GroupName = "Button2States", Name = "Button2Visible" )]
    [TemplateVisualState( GroupName = "Button0States", Name = "Button0NotVisible" )]
    [TemplateVisualState( GroupName = "Button3States", Name = "Button3Visible" )]
    [TemplateVisualState( GroupName = "Button3States", Name = "Button3NotVisible" )]
    [TemplateVisualState( GroupName = "Button4States", Name = "Button4Visible" )]
    [TemplateVisualState( GroupName = "Button4States", Name = "Button4NotVisible" )]
    [TemplateVisualState( GroupName = "Button5States", Name = "Button5Visible" )]
    [TemplateVisualState( GroupName = "Button5States", Name = "Button5NotVisible" )]
    [TemplateVisualState( GroupName = "Button6States", Name = "Button6Visible" )]
    [TemplateVisualState( GroupName = "Button6States", Name = "Button6NotVisible" )]
    [TemplateVisualState( GroupName = "Button7States", Name = "Button7Visible" )]
    [TemplateVisualState( GroupName = "Button7States", Name = "Button7NotVisible" )]
    [TemplatePart( Name = "btn0", Type = typeof( Control ) )]
    [TemplatePart( Name = "btn7", Type = typeof( Control ) )]
    [TemplatePart( Name = "btnMore", Type = typeof( Control ) )]
    [TemplateVisualState( GroupName = "MoreButtonStates", Name = "MoreButtonVisible" )]
    [TemplateVisualState( GroupName = "MoreButtonStates", Name = "MoreButtonNotVisible" )]
    [TemplateVisualState( GroupName = "Button2States", Name = "Button2NotVisible" )]
    [TemplateVisualState( GroupName = "Button1States", Name = "Button1NotVisible" )]
    [TemplateVisualState( GroupName = "Button0States", Name = "Button0Visible" )]
    public class CustomAndSevenGrid : Control
    {
        #region Constructor and Overrides

        private Control button0;
        private Control button7;
        private ButtonBase moreButton;

        /// <summary>
        /// Initializes a new instance of the CustomAndSevenGrid class.
        /// </summary>
        public CustomAndSevenGrid()
        {
            // The default template is looked up under this type.
            this.DefaultStyleKey = typeof( CustomAndSevenGrid );
            this.Loaded += this.CustomAndSevenGrid_Loaded;
            // GotFocus bubbles up from every child, which is why the handler checks where focus is
            // before moving it.
            this.GotFocus += this.CustomAndSeven_GotFocus;
        }

        /// <summary>
        /// Event handler for loaded event
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void CustomAndSevenGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered again on every Loaded and removed on the first NavigatingMessage, so
            // focus is saved once per stay on a page. The true flag also delivers messages of
            // types derived from NavigatingMessage.
            Messenger.Default.Register<NavigatingMessage>(this, true, OnNavigatingMessage);
        }

        /// <summary>
        /// Event handler for NavigatingMessage.
        /// </summary>
        /// <param name="navigatingMessage">Message data</param>
        private void OnNavigatingMessage(NavigatingMessage navigatingMessage)
        {
            // Unregister first, so a second navigating message before the next Loaded saves
            // nothing.
            Messenger.Default.Unregister<NavigatingMessage>(this, OnNavigatingMessage);
            this.SaveFocusIndex();
        }

        /// <summary>
        /// Event handler for the GotFocus event
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void CustomAndSeven_GotFocus( object sender, RoutedEventArgs e )
        {
            // If this grid is fresh loaded on a page, we want to put focus on proper child control.
            // In addition, there're many G1 child controls being part of this layout group, if one of them
            // has focus, we want to keep focus on it, rather than jump around.
            if ( FocusManager.GetFocusedElement() == this || !FocusHelper.ContainsFocus( this ) )
            {
                this.SetFocusOnChildControl();
            }
        }

        /// <summary>
        /// This method saves current focus index into this control's attached property.
        /// </summary>
        private void SaveFocusIndex()
        {
            // The stored index is a position in this list of ContentControl descendants.
            // SetFocusOnChildControl runs the same query to turn it back into a control, so both
            // queries must stay identical.
            List<ContentControl> contentControls = VisualTreeQueryHelper.FindChildrenOfType<ContentControl>( this ).ToList();
            for ( int i = 0; i < contentControls.Count; i++ )
            {
                // The first control in list order that holds focus wins. If none does, the
                // previously stored index is kept.
                if ( FocusHelper.ContainsFocus(contentControls[i]) )
                {
                    GamePadFocusManager.SetFocusIndex( this, i );
                    break;
                }
            }
        }

        /// <summary>
        /// This method makes sure this control and/or one of its child has focus.
        /// </summary>
        private void SetFocusOnChildControl()
        {
            // A negative stored index maps to 0. For example, -1 targets the first ContentControl.
            int focusIndex = System.Math.Max( 0, GamePadFocusManager.GetFocusIndex( this ) );

            // The list is taken now, but the deferred action below reads from it.
            List<ContentControl> contentControls = VisualTreeQueryHelper.FindChildrenOfType<ContentControl>( this ).ToList();

            // Deferred to the end of the UI queue so any focus change already queued runs first.
            DispatcherHelper.BeginInvokeAtEndOfUiQueue(
                () =>
                {
                    // Focus is moved only if it is still inside this grid when the action runs, so
                    // focus that has left meanwhile is not pulled back. A stored index past the
                    // controls there are now falls back to the first one.
                    if ( FocusHelper.ContainsFocus( this ) && contentControls.Any() )
                    {
                        GamePadFocusManager.FocusOn( contentControls[focusIndex < contentControls.Count ? focusIndex : 0] );
                    }
                } );
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Template parts are optional. Each missing part just skips its wiring.
            this.button0 = this.GetTemplateChild( "btn0" ) as Control;
            if ( this.button0 != null )
            {
                // If focus landed on the grid itself before the template existed, it is handed to
                // the first slot.
                if (FocusManager.GetFocusedElement() == this)
                {
                    this.button0.Focus();
                }
            }

            this.button7 = this.GetTemplateChild( "btn7" ) as Control;
            if ( this.button7 != null )
            {
                // Once there are more than seven items, this slot passes game-pad focus straight
                // on to the More button.
                this.button7.GotFocus += this.Button7GotFocus;
            }

            this.moreButton = this.GetTemplateChild( "btnMore" ) as ButtonBase;
            if ( this.moreButton != null )
            {
                this.moreButton.Click += this.MoreButtonClick;
            }

            // Property changes that arrive before the template exists have no visual states to
            // reach, so the grid is rebuilt once the parts are available.
            this.AttemptToBuildGridUi();
        }

        /// <summary>
        /// Input event that the more button has been clicked
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void MoreButtonClick( object sender, RoutedEventArgs e )
        {
            // The overflow page gets the whole ItemsSource, not only the seven items shown,
            // together with the current OverflowPageTitle.
            if ( this.ShouldMoreButtonBeVisible && this.moreButton != null )
            {
                Messenger.Default.Send( new NavigateToMessage( Pages.MoreOverflowPage, new MorePageData() { MoreOverflowTitle = OverflowPageTitle, List = this.ItemsSource } ) );
            }
        }

        /// <summary>
        /// Event handler for getting focus
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void Button7GotFocus( object sender, RoutedEventArgs e )
        {
            if ( this.ShouldMoreButtonBeVisible && this.moreButton != null )
            {
                this.moreButton.Focus();
            }
        }

        #endregion

        #region ItemsSource Dependency Property

        // Only assigning a different list rebuilds the grid. Adding to or removing from the same
        // list instance does not, because nothing here listens for collection changes.
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register( "ItemsSource", typeof( IList ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null, OnItemsSourcePropertyChanged ) );

        /// <summary>
        /// Gets or sets the items source.
        /// This needs to be a list of items and not one single item like ItemsControl. This type of grid has a fixed
        /// of slots, so the number of items in the source is meaningful and will be tracked.
        /// </summary>
        /// <value>The items source.</value>
        public IList ItemsSource
        {
            get { return GetValue( ItemsSourceProperty ) as IList; }
            set { SetValue( ItemsSourceProperty, value ); }
        }

        private static void OnItemsSourcePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            CustomAndSevenGrid grid = d as CustomAndSevenGrid;
            if ( grid != null )
            {
                grid.AttemptToBuildGridUi();
            }
        }

        #endregion

        #region ItemTemplate Dependency Property

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register( "ItemTemplate", typeof( DataTemplate ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null, OnItemTemplatePropertyChanged ) );

        /// <summary>
        /// Gets or sets the template each item will follow
        /// </summary>
        /// <value>The item template.</value>
        public DataTemplate ItemTemplate
        {
            get { return GetValue( ItemTemplateProperty ) as DataTemplate; }
            set { SetValue( ItemTemplateProperty, value ); }
        }

        private static void OnItemTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            CustomAndSevenGrid grid = d as CustomAndSevenGrid;
            if ( grid != null )
            {
                grid.AttemptToBuildGridUi();
            }
        }

        #endregion

        #region CustomItemSource Dependency Property

        public static readonly DependencyProperty CustomItemSourceProperty =
            DependencyProperty.Register(
                "CustomItemSource",
                typeof( object ),
                typeof( CustomAndSevenGrid ),
                new PropertyMetadata( null, OnCustomItemSourcePropertyChanged ) );

        /// <summary>
        /// Gets or sets the element to de displayed in the first slot
        /// </summary>
        /// <value>A media item or null.</value>
        public object CustomItemSource
        {
            get { return GetValue( CustomItemSourceProperty ); }
            set { SetValue( CustomItemSourceProperty, value ); }
        }

        private static void OnCustomItemSourcePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            CustomAndSevenGrid grid = d as CustomAndSevenGrid;
            if ( grid != null )
            {
                grid.AttemptToBuildGridUi();
                // Slot 0 depends only on whether CustomItemSource is null. CustomItemTemplate has
                // no effect on its visibility.
                VisualStateManager.GoToState( grid, grid.CustomItemSource == null ? "Button0NotVisible" : "Button0Visible", false );
            }
        }

        #endregion

        #region CustomItemTemplate Dependency Property

        public static readonly DependencyProperty CustomItemTemplateProperty =
            DependencyProperty.Register( "CustomItemTemplate", typeof( DataTemplate ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null, OnCustomItemTemplatePropertyChanged ) );

        /// <summary>
        /// Gets or sets the template of the element in the first slot
        /// </summary>
        /// <value>A data template.</value>
        public DataTemplate CustomItemTemplate
        {
            get { return GetValue( CustomItemTemplateProperty ) as DataTemplate; }
            set { SetValue( CustomItemTemplateProperty, value ); }
        }

        private static void OnCustomItemTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            CustomAndSevenGrid grid = d as CustomAndSevenGrid;
            if ( grid != null )
            {
                grid.AttemptToBuildGridUi();
            }
        }

        #endregion

        /// <summary>
        /// Displays the correct number of slots on screen according to the number of items provided.
        /// </summary>
        private void UpdateVisualState()
        {
            int visibleItems = 0;

            if ( this.ItemsSource != null )
            {
                // ItemsSource[0] drives Button1, and at most seven slots are shown. For example, 3
                // items make Button1–3 visible and Button4–7 hidden. 10 items make Button1–7
                // visible and show More.
                for ( int i = 0; i < this.ItemsSource.Count && i < 7; i++ )
                {
                    visibleItems = i + 1;
                    VisualStateManager.GoToState(
                        this,
                        string.Format( CultureInfo.InvariantCulture, "Button{0}Visible", ( i + 1 ) ),
                        false );
                }
            }

            // Starts where the loop above stopped, so each of Button1–7 gets a state on every
            // call. A null or empty source hides all seven.
            for ( int i = visibleItems; i < 7; i++ )
            {
                VisualStateManager.GoToState(
                    this,
                    string.Format( CultureInfo.InvariantCulture, "Button{0}NotVisible", ( i + 1 ) ),
                    false );
            }

            // The More button's state is set on every call, so it also hides again when the list
            // shrinks to seven or fewer.
            if ( this.ShouldMoreButtonBeVisible )
            {
                VisualStateManager.GoToState( this, "MoreButtonVisible", false );
            }
            else
            {
                VisualStateManager.GoToState( this, "MoreButtonNotVisible", false );
            }
        }

        /// <summary>
        /// Attempts to build the grid ui.
        /// </summary>
        private void AttemptToBuildGridUi()
        {
            // Runs on template apply and whenever ItemsSource, ItemTemplate, CustomItemSource or
            // CustomItemTemplate changes.
            this.UpdateVisualState();
            this.UpdateItemsSourceBindings();
        }

        /// <summary>
        /// Links the items in ItemSource to the various itemN property
        /// </summary>
        private void UpdateItemsSourceBindings()
        {
            // We are going to use propertyInfo to know whether ItemN needs updating
            int itemsSourceCount = this.ItemsSource == null ? 0 : this.ItemsSource.Count;
            // Item1–Item7 are found by name through reflection on the runtime type. Renaming those
            // properties breaks this loop without any compile error.
            System.Type t = this.GetType();

            // Item0 is never written here. It is left to whoever sets it.
            for ( int i = 0; i < 7; i++ )
            {
                string propName = "Item" + (i + 1);
                System.Reflection.PropertyInfo property = t.GetProperty(propName);
                object value = null;
                if ( itemsSourceCount > i )
                {
                    // ItemsSource[i] goes to Item(i+1). Slots past the end of the source are set
                    // to null.
                    value = this.ItemsSource[i];
                }

                object currentValue = this.GetProperty( property );
                // This is reference comparison on object, so a property is left untouched only
                // when it already holds the same instance.
                if ( currentValue != value )
                {
                    this.SetProperty( property, value );
                }
            }

            // Elements in the overflow page are the same as all the elements in the items source so we need the same binding
            this.ItemsCountText = itemsSourceCount.ToString( CultureInfo.InvariantCulture );
        }

        #region ItemsCountText Dependency Property

        public static readonly DependencyProperty ItemsCountTextProperty =
            DependencyProperty.Register( "ItemsCountText", typeof( string ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        /// <summary>
        /// Gets or sets the items count text.
        /// </summary>
        /// <value>The number of items in the items source.</value>
        public string ItemsCountText
        {
            get { return GetValue( ItemsCountTextProperty ) as string; }
            set { SetValue( ItemsCountTextProperty, value ); }
        }

        #endregion

        #region Item0Property Item7Property Dependency Properties

        public static readonly DependencyProperty Item0Property =
            DependencyProperty.Register( "Item0", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item0
        {
            get { return this.GetValue( Item0Property ); }
            set { this.SetValue( Item0Property, value ); }
        }

        public static readonly DependencyProperty Item1Property =
            DependencyProperty.Register( "Item1", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item1
        {
            get { return this.GetValue( Item1Property ); }
            set { this.SetValue( Item1Property, value ); }
        }

        public static readonly DependencyProperty Item2Property =
            DependencyProperty.Register( "Item2", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item2
        {
            get { return this.GetValue( Item2Property ); }
            set { this.SetValue( Item2Property, value ); }
        }

        public static readonly DependencyProperty Item3Property =
            DependencyProperty.Register( "Item3", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item3
        {
            get { return this.GetValue( Item3Property ); }
            set { this.SetValue( Item3Property, value ); }
        }

        public static readonly DependencyProperty Item4Property =
            DependencyProperty.Register( "Item4", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item4
        {
            get { return this.GetValue( Item4Property ); }
            set { this.SetValue( Item4Property, value ); }
        }

        public static readonly DependencyProperty Item5Property =
            DependencyProperty.Register( "Item5", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item5
        {
            get { return this.GetValue( Item5Property ); }
            set { this.SetValue( Item5Property, value ); }
        }

        public static readonly DependencyProperty Item6Property =
            DependencyProperty.Register( "Item6", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item6
        {
            get { return this.GetValue( Item6Property ); }
            set { this.SetValue( Item6Property, value ); }
        }

        public static readonly DependencyProperty Item7Property =
            DependencyProperty.Register( "Item7", typeof( object ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null ) );

        public object Item7
        {
            get { return this.GetValue( Item7Property ); }
            set { this.SetValue( Item7Property, value ); }
        }

        #endregion

        #region ShouldMoreButtonBeVisible Property

        /// <summary>
        /// Gets a value indicating whether [should more button be visible].
        /// </summary>
        /// <value><c>true</c> if [should more button be visible]; otherwise, <c>false</c>.</value>
        private bool ShouldMoreButtonBeVisible
        {
            get
            {
                if ( this.ItemsSource == null )
                {
                    return false;
                }

                // Strictly greater than seven. Exactly seven items fill every slot, and no More
                // button is shown.
                return this.ItemsSource.Count > 7;
            }
        }

        #endregion

        #region OverflowPageTitle Dependency Property

        public static readonly DependencyProperty OverflowPageTitleProperty =
            DependencyProperty.Register( "OverflowPageTitle", typeof( string ), typeof( CustomAndSevenGrid ), new PropertyMetadata( "Set overflow title" ) );

        /// <summary>
        /// Gets or sets the title to show at the top of the overflow page
        /// </summary>
        /// <value>The overflow page title.</value>
        public string OverflowPageTitle
        {
            get { return GetValue( OverflowPageTitleProperty ) as string; }
            set { SetValue( OverflowPageTitleProperty, value ); }
        }

        #endregion

        #region OverflowPageTitleKey Dependency Property

        public static readonly DependencyProperty OverflowPageTitleKeyProperty =
            DependencyProperty.Register( "OverflowPageTitleKey", typeof( string ), typeof( CustomAndSevenGrid ), new PropertyMetadata( null, OverflowPageTitleKeyPropertyChanged ) );

        /// <summary>
        /// Gets or sets the overflow page title key.
        /// </summary>
        /// <value>The overflow page title key.</value>
        public string OverflowPageTitleKey
        {
            get { return (string)this.GetValue( OverflowPageTitleKeyProperty ); }
            set { this.SetValue( OverflowPageTitleKeyProperty, value ); }
        }

        private static void OverflowPageTitleKeyPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            CustomAndSevenGrid customAndSevenGrid = d as CustomAndSevenGrid;
            if ( customAndSevenGrid != null )
            {
                // Setting the key overwrites OverflowPageTitle, so whichever of the two is set
                // last decides the title.
                customAndSevenGrid.OverflowPageTitle = Localization.GetByLocalizationKey( e.NewValue as string );
            }
        }

        #endregion
    }
}
