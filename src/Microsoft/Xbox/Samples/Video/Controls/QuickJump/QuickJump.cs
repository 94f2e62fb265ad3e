/*
 * QuickJump lays a list of items, either DateTime values or anything else shown through ToString,
 * along the time axis of a QuickJumpSlider, giving each item a fixed number of seconds. Scrub
 * positions are divided back into item indices, and the selected index is multiplied out again to
 * place the thumb. SelectedItem, SelectedIndex and SelectedValue are kept in step through their
 * change callbacks, with a one-shot guard flag stopping them from feeding back into each other.
 * The duration, markers, range labels, first selection and thumb are rebuilt when the template is
 * applied, on Loaded, and when ItemsSource or a marker index list is replaced, but only once the
 * slider part exists. IsOpen drives the Open and Closed states and turns input on or off, and
 * slider scrubbing drives the zoom states and the jumping events.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    using Microsoft.Xbox.Controls;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// OnApplyTemplate throws if the slider or the close button part cannot be found as the
    /// declared type.
    /// </summary>
    [TemplatePart(Name = PART_QuickJumpSlider, Type = typeof(QuickJumpSlider))]
    [TemplatePart(Name = PART_CloseButton, Type = typeof(Button))]
    [TemplatePart(Name = PART_ToggleContent, Type = typeof(ContentControl))]
    [TemplateVisualState(Name = STATE_Open, GroupName = STATES_OpenClosedStates)]
    [TemplateVisualState(Name = STATE_Closed, GroupName = STATES_OpenClosedStates)]
    [TemplateVisualState(Name = STATE_ZoomedIn, GroupName = STATES_ZoomStates)]
    [TemplateVisualState(Name = STATE_ZoomedOut, GroupName = STATES_ZoomStates)]
    public class QuickJump : Control
    {
        #region Consts

        private const string PART_QuickJumpSlider = "PART_QuickJumpSlider";
        private const string PART_CloseButton = "PART_CloseButton";
        private const string PART_ToggleContent = "PART_ToggleContent";
        private const string STATES_OpenClosedStates = "OpenClosedStates";
        private const string STATE_Open = "Open";
        private const string STATE_Closed = "Closed";
        private const string STATES_ZoomStates = "ZoomStates";
        private const string STATE_ZoomedIn = "ZoomedIn";
        private const string STATE_ZoomedOut = "ZoomedOut";

        #endregion

        #region Fields

        private QuickJumpSlider _quickJumpSlider;
        private Button _closeButton;
        /// <summary>
        /// Seconds of slider time given to one item, set by SetDurationValues and used to convert
        /// between an index and a slider position.
        /// </summary>
        private int _itemDuration;
        /// <summary>
        /// One-shot guard that breaks the SelectedItem/SelectedIndex feedback loop. Whichever
        /// setter syncs the other property sets it first, and the next callback of either property
        /// consumes it and returns early. The setter clears it afterwards in case no callback ran.
        /// </summary>
        private bool _isPropertyChangeDisabled;

        #endregion

        #region Constructor

        /// <summary>
        /// Setting DefaultStyleKey makes the control pick up the default style and template keyed
        /// to QuickJump.
        /// </summary>
        public QuickJump()
        {
            DefaultStyleKey = typeof(QuickJump);
            Loaded += QuickJump_Loaded;
        }

        /// <summary>
        /// ApplyTemplate runs OnApplyTemplate only if the template has not been applied yet, so the
        /// parts exist before the layout is built here.
        /// </summary>
        void QuickJump_Loaded(object sender, RoutedEventArgs e)
        {
            ApplyTemplate();
            UpdateQuickJumpLayout();
        }

        #endregion

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Parts are looked up and wired only while the fields are null, so applying the
            // template again keeps the first instances and does not attach handlers twice.
            if (_quickJumpSlider == null)
            {
                _quickJumpSlider = GetTemplateChild(PART_QuickJumpSlider) as QuickJumpSlider;
                if (_quickJumpSlider == null)
                {
                    throw new ArgumentNullException(string.Format("{0} is not found!", PART_QuickJumpSlider));
                }

                // IsJumping takes its value from this one-way binding to the slider's IsScrubbing;
                // nothing else in the class assigns it.
                SetBinding(IsJumpingProperty, new Binding()
                {
                    Path = new PropertyPath("IsScrubbing"),
                    Source = _quickJumpSlider,
                    Mode = BindingMode.OneWay
                });

                _quickJumpSlider.Scrubbing += _quickJumpSlider_Scrubbing;
                _quickJumpSlider.ScrubbingStarted += _quickJumpSlider_ScrubbingStarted;
                _quickJumpSlider.ScrubbingCompleted += _quickJumpSlider_ScrubbingCompleted;
            }

            if (_closeButton == null)
            {
                _closeButton = GetTemplateChild(PART_CloseButton) as Button;
                if (_closeButton == null)
                {
                    throw new ArgumentNullException(string.Format("{0} is not found!", PART_CloseButton));
                }

                // The close button only clears IsOpen; the IsOpen callback then moves to the
                // Closed state and disables the control.
                _closeButton.Click += (s, e) => IsOpen = false;
            }

            // Enters a visual state named by the string form of
            // QuickJumpHelper.GetCurrentAspectRatio, without transitions.
            VisualStateManager.GoToState(this, QuickJumpHelper.GetCurrentAspectRatio.ToString(), false);
            UpdateQuickJumpLayout();
            // Transitions are off so the initial open or closed and zoom states show at once.
            UpdateVisualState(false);
        }

        #endregion

        #region Eventt Method

        /// <summary>
        /// Keeps the selection following the drag; UpdateThumbState leaves the thumb position alone
        /// while the slider is scrubbing, so only the label changes.
        /// </summary>
        private void _quickJumpSlider_Scrubbing(object sender, ScrubbingEventArgs e)
        {
            SetSelectedItemBasedOnRelativePosition(e.Position);
        }

        /// <summary>
        /// If the slider already reports IsScrubbing here, the thumb label switches to date and
        /// time and the zoom state to ZoomedIn before JumpingStarted is raised.
        /// </summary>
        private void _quickJumpSlider_ScrubbingStarted(object sender, ScrubbingEventArgs e)
        {
            UpdateThumbState();
            UpdateVisualState(true);
            OnJumpingStarted(new EventArgs());
        }

        /// <summary>
        /// The release position picks the final item, and once the slider no longer scrubs the
        /// thumb snaps to that item's slot: with 12 seconds per item, a release at 30 s selects
        /// index 2 and moves the thumb to 24 s.
        /// </summary>
        private void _quickJumpSlider_ScrubbingCompleted(object sender, ScrubbingCompletedEventArgs e)
        {
            SetSelectedItemBasedOnRelativePosition(e.Position);
            UpdateThumbState();
            UpdateVisualState(true);
            OnJumpingCompleted(new EventArgs());
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The default list is one instance shared by every QuickJump left at the default, and the
        /// callback fires only when a new list is assigned, not when items are added to the current
        /// one.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IList<object>), typeof(QuickJump), new PropertyMetadata(new List<object>(), OnItemsSourcePropertyChanged));

        public IList<object> ItemsSource
        {
            get { return (IList<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJump quickJump = o as QuickJump;
            if (quickJump != null)
            {
                quickJump.UpdateQuickJumpLayout();
            }
        }

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(QuickJump), new PropertyMetadata(null, OnSelectedItemPropertyChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private static void OnSelectedItemPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJump quickJump = o as QuickJump;
            if (quickJump != null)
            {
                quickJump.DoSelectedItemPropertyChange(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// With items [a, b, c], setting SelectedItem to c gives index 2, sets SelectedIndex under
        /// the guard, copies c to SelectedValue and raises SelectedItemChanged. With a null or
        /// empty ItemsSource the change is kept but nothing is synced and no event is raised.
        /// </summary>
        private void DoSelectedItemPropertyChange(object oldValue, object newValue)
        {
            if (_isPropertyChangeDisabled)
            {
                _isPropertyChangeDisabled = false;
                return;
            }

            if (ItemsSource != null && ItemsSource.Count > 0)
            {
                int index = 0;
                // A null item maps to index 0, while SelectedItem and SelectedValue stay null.
                if (newValue != null)
                {
                    index = ItemsSource.IndexOf(newValue);
                    if (index == -1)
                    {
                        // Restoring the old item re-enters this method through the callback and
                        // resyncs the index for the old item before the exception; in design mode
                        // the code goes on with index -1.
                        SelectedItem = oldValue;
                        if (!QuickJumpHelper.IsDesignMode())
                        {
                            throw new ArgumentNullException();
                        }
                    }
                }
                // Setting SelectedIndex below fires its callback, which sees this flag, clears it
                // and skips syncing back to SelectedItem. An unchanged index fires no callback, so
                // the flag is cleared here as well.
                _isPropertyChangeDisabled = true;
                SelectedIndex = index;
                _isPropertyChangeDisabled = false;
                // SelectedValue is set last, so its callback, which moves the thumb, sees both
                // SelectedItem and SelectedIndex already current.
                SelectedValue = SelectedItem;
                OnSelectedItemChanged(new RoutedPropertyChangedEventArgs<object>(oldValue, newValue));
            }
        }

        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(QuickJump), new PropertyMetadata(0, OnSelectedIndexPropertyChanged));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        private static void OnSelectedIndexPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJump quickJump = o as QuickJump;
            if (quickJump != null)
            {
                quickJump.DoSelectedIndexPropertyChange((int)e.OldValue, (int)e.NewValue);
            }
        }

        /// <summary>
        /// Setting SelectedIndex raises SelectedIndexChanged and SelectedValueChanged, but not
        /// SelectedItemChanged, because the guard stops the SelectedItem callback.
        /// </summary>
        private void DoSelectedIndexPropertyChange(int oldValue, int newValue)
        {
            if (_isPropertyChangeDisabled)
            {
                _isPropertyChangeDisabled = false;
                return;
            }

            if (ItemsSource != null && ItemsSource.Count > 0)
            {
                // Valid indices run from 0 to Count - 1; with five items, 5 or -1 throws outside
                // design mode.
                if (newValue < 0 || newValue > ItemsSource.Count - 1)
                {
                    if (!QuickJumpHelper.IsDesignMode())
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                }
                // Suppresses the SelectedItem callback so it does not recompute the index it was
                // given. An unchanged item fires no callback, so the flag is cleared here as well.
                _isPropertyChangeDisabled = true;
                SelectedItem = ItemsSource[newValue];
                _isPropertyChangeDisabled = false;
                SelectedValue = SelectedItem;
                OnSelectedIndexChanged(new RoutedPropertyChangedEventArgs<int>(oldValue, newValue));
            }
        }

        /// <summary>
        /// SelectedValue can only be set inside the class, and each assignment here copies
        /// SelectedItem; its callback moves the thumb and raises SelectedValueChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue", typeof(object), typeof(QuickJump), new PropertyMetadata(null, OnSelectedValuePropertyChanged));

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            private set { SetValue(SelectedValueProperty, value); }
        }

        private static void OnSelectedValuePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJump quickJump = o as QuickJump;
            if (quickJump != null)
            {
                quickJump.UpdateThumbState();
                quickJump.OnSelectedValueChanged(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue));
            }
        }

        /// <summary>
        /// Each index becomes a segment marker and a text marker at index times the item duration;
        /// indices are used directly on ItemsSource, so they must lie within it.
        /// </summary>
        public static readonly DependencyProperty SegmentMarkerItemsIndiciesProperty = DependencyProperty.Register("SegmentMarkerItemsIndicies", typeof(IList<int>), typeof(QuickJump), new PropertyMetadata(null, OnSegmentMarkerItemsIndiciesPropertyChanged));

        public IList<int> SegmentMarkerItemsIndicies
        {
            get { return (IList<int>)GetValue(SegmentMarkerItemsIndiciesProperty); }
            set { SetValue(SegmentMarkerItemsIndiciesProperty, value); }
        }

        private static void OnSegmentMarkerItemsIndiciesPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJump quickJump = o as QuickJump;
            if (quickJump != null)
            {
                quickJump.UpdateQuickJumpLayout();
            }
        }

        /// <summary>
        /// The aggregation compares each favorite index with the next one, so it expects ascending
        /// order; a smaller following index gives a negative distance and is always grouped.
        /// </summary>
        public static readonly DependencyProperty FavoriteMarkerItemsIndiciesProperty = DependencyProperty.Register("FavoriteMarkerItemsIndicies", typeof(IList<int>), typeof(QuickJump), new PropertyMetadata(null, OnFavoriteMarkerItemsIndiciesPropertyChanged));

        public IList<int> FavoriteMarkerItemsIndicies
        {
            get { return (IList<int>)GetValue(FavoriteMarkerItemsIndiciesProperty); }
            set { SetValue(FavoriteMarkerItemsIndiciesProperty, value); }
        }

        private static void OnFavoriteMarkerItemsIndiciesPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJump quickJump = o as QuickJump;
            if (quickJump != null)
            {
                quickJump.UpdateQuickJumpLayout();
            }
        }

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(QuickJump), new PropertyMetadata(false, OnIsOpenPropertyChanged));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void OnIsOpenPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJump quickJump = o as QuickJump;
            if (quickJump != null)
            {
                quickJump.OnIsOpenPropertyChanged(e);
            }
        }

        /// <summary>
        /// Updates the visual state with transitions first, then passes the raw property change to
        /// IsOpenedChanged handlers.
        /// </summary>
        private void OnIsOpenPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateVisualState(true);
            if (this.IsOpenedChanged != null)
            {
                this.IsOpenedChanged(this, e);
            }
        }

        public static readonly DependencyProperty IsJumpingProperty = DependencyProperty.Register("IsJumping", typeof(bool), typeof(QuickJump), new PropertyMetadata(false));

        public bool IsJumping
        {
            get { return (bool)GetValue(IsJumpingProperty); }
            private set { SetValue(IsJumpingProperty, value); }
        }

        public static readonly DependencyProperty ToggleContentProperty = DependencyProperty.Register("ToggleContent", typeof(object), typeof(QuickJump), new PropertyMetadata(null));

        public object ToggleContent
        {
            get { return GetValue(ToggleContentProperty); }
            set { SetValue(ToggleContentProperty, value); }
        }

        /// <summary>
        /// When this stays null, GetTimeLabel falls back to DateTime.ToShortTimeString, which uses
        /// the current culture.
        /// </summary>
        public static readonly DependencyProperty ShortTimeValueConverterProperty = DependencyProperty.Register("ShortTimeValueConverter", typeof(IValueConverter), typeof(QuickJump), new PropertyMetadata(null));

        public IValueConverter ShortTimeValueConverter
        {
            get { return (IValueConverter)GetValue(ShortTimeValueConverterProperty); }
            set { SetValue(ShortTimeValueConverterProperty, value); }
        }

        /// <summary>
        /// GetDateLabel calls this converter and the day-of-week converter without a null check, so
        /// both must stay set whenever items are DateTime values.
        /// </summary>
        public static readonly DependencyProperty ShortDateValueConverterProperty = DependencyProperty.Register("ShortDateValueConverter", typeof(IValueConverter), typeof(QuickJump), new PropertyMetadata(new ShortDateValueConverter()));

        public IValueConverter ShortDateValueConverter
        {
            get { return (IValueConverter)GetValue(ShortDateValueConverterProperty); }
            set { SetValue(ShortDateValueConverterProperty, value); }
        }

        public static readonly DependencyProperty AbbreviatedDayOfWeekValueConverterProperty = DependencyProperty.Register("AbbreviatedDayOfWeekValueConverter", typeof(IValueConverter), typeof(QuickJump), new PropertyMetadata(new AbbreviatedDayOfWeekValueConverter()));

        public IValueConverter AbbreviatedDayOfWeekValueConverter
        {
            get { return (IValueConverter)GetValue(AbbreviatedDayOfWeekValueConverterProperty); }
            set { SetValue(AbbreviatedDayOfWeekValueConverterProperty, value); }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Raised only from DoSelectedItemPropertyChange, meaning direct SelectedItem changes while
        /// ItemsSource has items, never for changes made by syncing from SelectedIndex or by the
        /// first-selection step in UpdateQuickJumpLayout.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        protected virtual void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.SelectedItemChanged != null)
            {
                this.SelectedItemChanged(this, e);
            }
        }

        public event RoutedPropertyChangedEventHandler<int> SelectedIndexChanged;

        protected virtual void OnSelectedIndexChanged(RoutedPropertyChangedEventArgs<int> e)
        {
            if (this.SelectedIndexChanged != null)
            {
                this.SelectedIndexChanged(this, e);
            }
        }

        /// <summary>
        /// Raised from the SelectedValue callback for any change of value, including the one made
        /// when the first item is selected during layout.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedValueChanged;

        protected virtual void OnSelectedValueChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.SelectedValueChanged != null)
            {
                this.SelectedValueChanged(this, e);
            }
        }

        public event DependencyPropertyChangedEventHandler IsOpenedChanged;

        #endregion

        #region Public Methods

        public event EventHandler<EventArgs> JumpingStarted;

        /// <summary>
        /// Raised after the thumb and zoom state have been updated for the start of the scrub.
        /// </summary>
        protected virtual void OnJumpingStarted(EventArgs e)
        {
            if (this.JumpingStarted != null)
            {
                this.JumpingStarted(this, e);
            }
        }

        public event EventHandler<EventArgs> JumpingCompleted;

        protected virtual void OnJumpingCompleted(EventArgs e)
        {
            if (this.JumpingCompleted != null)
            {
                this.JumpingCompleted(this, e);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Order matters: the duration must be set first because markers, aggregation and thumb
        /// position all use the item duration. If SelectedIndex is set to 3 before items arrive,
        /// its callback does nothing and the value stays 3; when ItemsSource arrives, item 3
        /// becomes SelectedItem here.
        /// </summary>
        private void UpdateQuickJumpLayout()
        {
            if (_quickJumpSlider != null)
            {
                if (ItemsSource != null && ItemsSource.Count > 0)
                {
                    SetDurationValues();
                    GenerateSegmentAndTextMarkers();
                    GenerateFavoriteMarkers();
                    SetRangeLabels();
                    if (SelectedItem == null)
                    {
                        // The flag is consumed by the SelectedItem callback, so SelectedIndex is
                        // kept as it is and no SelectedItemChanged is raised for this first
                        // selection.
                        _isPropertyChangeDisabled = true;
                        SelectedItem = this.ItemsSource[SelectedIndex > 0 ? SelectedIndex : 0];
                        SelectedValue = SelectedItem;
                    }
                    UpdateThumbState();
                }
                UpdateLayout();
            }
        }

        /// <summary>
        /// The item type is judged by the first item only. 200 date items: 200 x 21 = 4200 is not
        /// below 3600, so 21 s each and 4200 s in total. 100 time items: 1200 is below 3600, so
        /// 3600 / 100 = 36 s each. With 7 items the integer division gives 514, so the total is
        /// 3598 s.
        /// </summary>
        private void SetDurationValues()
        {
            int DurationThreshold = 3600; //3600seconds in one hour
            _itemDuration = ItemsSource[0] is DateTime ? 21 : 12; // Each date is 21 seconds apart, each time is 12 seconds apart 
            if ((ItemsSource.Count * _itemDuration) < DurationThreshold)
            {
                _itemDuration = (int)Math.Ceiling((double)(DurationThreshold / ItemsSource.Count));
            }

            _quickJumpSlider.Duration = TimeSpan.FromSeconds(ItemsSource.Count * _itemDuration);
        }

        /// <summary>
        /// Floors position over item duration: at 36 s per item, 100 s gives 2.77 and so index 2. A
        /// position equal to the full duration gives index Count, which is skipped, so the previous
        /// item stays selected.
        /// </summary>
        private void SetSelectedItemBasedOnRelativePosition(TimeSpan position)
        {
            int index = (int)Math.Floor(position.TotalSeconds / _itemDuration);
            if (index >= 0 && index < ItemsSource.Count)
            {
                object tempItem = ItemsSource[index];
                if (tempItem.Equals(SelectedItem) == false)
                {
                    // Setting SelectedItem syncs SelectedIndex and SelectedValue through the
                    // callbacks and raises the change events.
                    SelectedItem = tempItem;
                    UpdateThumbState();
                }
            }
        }

        /// <summary>
        /// During a scrub the drag owns the thumb position, so only the label is refreshed; outside
        /// a scrub the thumb is placed from the selection as well.
        /// </summary>
        private void UpdateThumbState()
        {
            if (_quickJumpSlider == null)
            {
                return;
            }
            if (_quickJumpSlider.IsScrubbing == false)
            {
                SetAbsolutePositionBasedOnSelectedItem();
            }
            SetThumbLabel();
        }

        /// <summary>
        /// The first and last indices are pinned to the slider ends. With 100 items at 36 s, index
        /// 99 goes to 3600 s, not 3564 s, while index 10 goes to 360 s. The position comes from
        /// SelectedIndex, not SelectedItem.
        /// </summary>
        private void SetAbsolutePositionBasedOnSelectedItem()
        {
            if (SelectedIndex == 0)
            {
                _quickJumpSlider.Position = TimeSpan.Zero;
            }
            else if (SelectedIndex == ItemsSource.Count - 1)
            {
                _quickJumpSlider.Position = _quickJumpSlider.Duration;
            }
            else
            {
                _quickJumpSlider.Position = TimeSpan.FromSeconds(SelectedIndex * _itemDuration);
            }
        }

        /// <summary>
        /// Shows date and time while scrubbing and time only at rest. Non-DateTime items use
        /// ToString, and no item (a null SelectedItem, or an empty ItemsSource) shows no label.
        /// </summary>
        private void SetThumbLabel()
        {
            if (SelectedItem is DateTime)
            {
                _quickJumpSlider.ThumbLabel = _quickJumpSlider.IsScrubbing ? GetDateTimeLabel((DateTime)SelectedItem) : GetTimeLabel((DateTime)SelectedItem);
            }
            else
            {
                _quickJumpSlider.ThumbLabel = SelectedItem == null ? string.Empty : SelectedItem.ToString();
            }
        }

        /// <summary>
        /// When the first item is a DateTime, the last item is cast to DateTime as well, so the
        /// list must not mix types.
        /// </summary>
        private void SetRangeLabels()
        {
            if (ItemsSource[0] is DateTime)
            {
                _quickJumpSlider.RangeLabelStart = GetDateLabel((DateTime)ItemsSource[0]);
                _quickJumpSlider.RangeLabelEnd = GetDateLabel((DateTime)ItemsSource[ItemsSource.Count - 1]);
            }
            else
            {
                _quickJumpSlider.RangeLabelStart = ItemsSource[0].ToString();
                _quickJumpSlider.RangeLabelEnd = ItemsSource[ItemsSource.Count - 1].ToString();
            }
        }

        /// <summary>
        /// ToString is called first, even for DateTime input, whose label is then replaced by the
        /// day-and-date label.
        /// </summary>
        private string GetTextMarkerLabel(object input)
        {
            string output = input.ToString();
            if (input is DateTime)
            {
                output = GetDateLabel((DateTime)input);
            }
            return output;
        }

        /// <summary>
        /// New collections replace the old markers on each rebuild. Unlike the thumb, the last
        /// index is not pinned to the end: index 10 at 36 s per item puts both markers at 360 s.
        /// </summary>
        private void GenerateSegmentAndTextMarkers()
        {
            ObservableCollection<NuiTimelineMarker> segmentMarkers = new ObservableCollection<NuiTimelineMarker>();
            ObservableCollection<NuiTimelineMarker> textMarkers = new ObservableCollection<NuiTimelineMarker>();
            if (SegmentMarkerItemsIndicies != null)
            {
                foreach (int index in SegmentMarkerItemsIndicies)
                {
                    TimeSpan duration = TimeSpan.FromSeconds(index * _itemDuration);
                    segmentMarkers.Add(new QuickJumpSliderSegmentMarker() { Time = duration });
                    textMarkers.Add(new QuickJumpSliderTextMarker() { Time = duration, Text = GetTextMarkerLabel(ItemsSource[index]) });
                }
            }
            _quickJumpSlider.SegmentMarkers = segmentMarkers;
            _quickJumpSlider.TextMarkers = textMarkers;
            _quickJumpSlider.UpdateLayout();
        }

        /// <summary>
        /// Each favorite gets a ChapterMarker at index times item duration; the aggregated markers
        /// may fall between items, because group averages can be fractional.
        /// </summary>
        private void GenerateFavoriteMarkers()
        {
            ObservableCollection<NuiTimelineMarker> favoriteMarkers = new ObservableCollection<NuiTimelineMarker>();
            ObservableCollection<NuiTimelineMarker> aggregateFavoriteMarkers = new ObservableCollection<NuiTimelineMarker>();
            if (FavoriteMarkerItemsIndicies != null)
            {
                for (int i = 0; i < FavoriteMarkerItemsIndicies.Count; i++)
                {
                    favoriteMarkers.Add(new ChapterMarker() { Time = TimeSpan.FromSeconds(FavoriteMarkerItemsIndicies[i] * _itemDuration) });
                }

                List<double> temp = GetAggregateFavoriteMarkerItems();
                for (int i = 0; i < temp.Count; i++)
                {
                    aggregateFavoriteMarkers.Add(new ChapterMarker() { Time = TimeSpan.FromSeconds(temp[i] * _itemDuration) });
                }
            }
            _quickJumpSlider.FavoriteMarkers = favoriteMarkers;
            _quickJumpSlider.AggregateFavoriteMarkers = aggregateFavoriteMarkers;
            _quickJumpSlider.UpdateLayout();
        }

        /// <summary>
        /// Walks consecutive favorite pairs; the anchor is the current index or the mean of the
        /// open group, and a next index whose distance times BaseWidth / Count is under 30 joins
        /// the group. With BaseWidth 1000, 100 items (10 per item) and favorites [10, 12, 50, 90],
        /// 10 and 12 group into 11, then 50 and 90 stay apart, giving [11, 50, 90]. Fewer than two
        /// favorites give an empty result.
        /// </summary>
        private List<double> GetAggregateFavoriteMarkerItems()
        {
            int minimumDistance = 30;
            List<double> index = new List<double>();
            List<int> tempQueue = new List<int>();
            double markerWidth = _quickJumpSlider.BaseWidth / ItemsSource.Count;
            for (int i = 0; i < FavoriteMarkerItemsIndicies.Count - 1; i++)
            {
                double tempIndex = 0;
                if (tempQueue.Count == 0)
                {
                    tempIndex = FavoriteMarkerItemsIndicies[i];
                }
                else
                {
                    for (int j = 0; j < tempQueue.Count; j++)
                    {
                        tempIndex += tempQueue[j];
                    }
                    tempIndex = tempIndex / tempQueue.Count;
                }
                int tempIndex2 = FavoriteMarkerItemsIndicies[i + 1];
                if ((tempIndex2 - tempIndex) * markerWidth < minimumDistance)
                {
                    // An open group already holds this index, so only a new group starts with it.
                    if (tempQueue.Count == 0)
                    {
                        tempQueue.Add(FavoriteMarkerItemsIndicies[i]);
                    }
                    tempQueue.Add(tempIndex2);
                    // The last pair closes any open group by adding its mean, since the loop ends
                    // without another chance to flush it.
                    if (i >= FavoriteMarkerItemsIndicies.Count - 2)
                    {
                        tempIndex = 0;
                        for (int j = 0; j < tempQueue.Count; j++)
                        {
                            tempIndex += tempQueue[j];
                        }
                        tempIndex = tempIndex / tempQueue.Count;
                        index.Add(tempIndex);
                    }
                    continue;
                }
                else if (i >= FavoriteMarkerItemsIndicies.Count - 2)
                {
                    index.Add(tempIndex);
                    index.Add(tempIndex2);
                    continue;
                }
                else
                {
                    // The anchor is added and the group dropped, so the next pass starts fresh
                    // from the following index.
                    index.Add(tempIndex);
                    tempQueue.Clear();
                }
            }
            return index;
        }

        private string GetDateTimeLabel(DateTime dateTime) 
        {
            // Joins the date label and the time label with a space; this is the label shown while
            // scrubbing.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", GetDateLabel(dateTime), GetTimeLabel(dateTime));
        }

        private string GetDateLabel(DateTime dateTime)
        {
            // Day-of-week text comes first, then the short date, both from the converters with
            // InvariantCulture passed as their culture.
            return string.Format("{0} {1}",
                this.AbbreviatedDayOfWeekValueConverter.Convert(dateTime, typeof(string), null, CultureInfo.InvariantCulture),
                this.ShortDateValueConverter.Convert(dateTime, typeof(string), null, CultureInfo.InvariantCulture));
        }

        private string GetTimeLabel(DateTime dateTime)
        {
            if (this.ShortTimeValueConverter != null)
            {
                return this.ShortTimeValueConverter.Convert(dateTime, typeof(string), null, CultureInfo.InvariantCulture).ToString();
            }
            return dateTime.ToShortTimeString();
        }

        /// <summary>
        /// The zoom group follows IsScrubbing, and the open group follows IsOpen. When closed, hit
        /// testing and IsEnabled are turned off so the control takes no input. Before the template
        /// is applied this returns early, and OnApplyTemplate sets the states later.
        /// </summary>
        private void UpdateVisualState(bool useTransitions)
        {
            if (_quickJumpSlider == null)
            {
                return;
            }

            VisualStateManager.GoToState(this, _quickJumpSlider.IsScrubbing ? STATE_ZoomedIn : STATE_ZoomedOut, useTransitions);

            if (this.IsOpen)
            {
                VisualStateManager.GoToState(this, STATE_Open, useTransitions);
                IsHitTestVisible = true;
                IsEnabled = true;
            }
            else
            {
                VisualStateManager.GoToState(this, STATE_Closed, useTransitions);
                IsHitTestVisible = false;
                IsEnabled = false;
            }
        }

        #endregion
    }
}
