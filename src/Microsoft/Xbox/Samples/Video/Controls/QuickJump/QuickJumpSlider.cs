/*
 * Wraps a NuiTimeline template part in a templated control that a video page can bind to.
 * Duration, the segment markers and three further marker collections are pushed into the template
 * parts. BaseWidth and IsScrubbing flow back from the timeline through one-way bindings, and the
 * timeline's three scrubbing events are raised again from the slider. Nothing reaches the parts
 * until OnApplyTemplate has found the timeline; the Loaded handler forces template application and
 * a full push. Whenever IsScrubbing changes, the control switches between the ZoomedIn and
 * ZoomedOut visual states.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Microsoft.Xbox.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    /// <summary>
    /// Template contract: the timeline part is required and its absence throws, while the three
    /// ItemsControl parts are optional and are skipped when null.
    /// </summary>
    [TemplateVisualState(Name = STATE_ZoomedOut, GroupName = STATES_ZoomStates)]
    [TemplateVisualState(Name = STATE_ZoomedIn, GroupName = STATES_ZoomStates)]
    [TemplatePart(Name = PART_NuiTimeline, Type = typeof(NuiTimeline))]
    [TemplatePart(Name = PART_TextMarkers, Type = typeof(System.Windows.Controls.ItemsControl))]
    [TemplatePart(Name = PART_FavoriteMarkers, Type = typeof(System.Windows.Controls.ItemsControl))]
    [TemplatePart(Name = PART_AggregateFavoriteMarkers, Type = typeof(System.Windows.Controls.ItemsControl))]
    public class QuickJumpSlider : Control
    {
        #region Constants

        private const string PART_NuiTimeline = "PART_NuiTimeline";
        private const string PART_TextMarkers = "PART_TextMarkers";
        private const string PART_FavoriteMarkers = "PART_FavoriteMarkers";
        private const string PART_AggregateFavoriteMarkers = "PART_AggregateFavoriteMarkers";
        private const string STATES_ZoomStates = "ZoomStates";
        private const string STATE_ZoomedIn = "ZoomedIn";
        private const string STATE_ZoomedOut = "ZoomedOut";

        #endregion

        #region Fields

        /// <summary>
        /// All four fields stay null until OnApplyTemplate runs. The timeline is set once; the
        /// ItemsControls are looked up again on every template application.
        /// </summary>
        NuiTimeline _nuiTimeline;
        ItemsControl _textMarkers;
        ItemsControl _favoriteMarkers;
        ItemsControl _aggregateFavoriteMarkers;

        #endregion

        #region Properties
        public static readonly DependencyProperty RangeLabelStartProperty =
            DependencyProperty.Register("RangeLabelStart", typeof(Object), typeof(QuickJumpSlider), new PropertyMetadata(null));

        public static readonly DependencyProperty RangeLabelEndProperty =
            DependencyProperty.Register("RangeLabelEnd", typeof(Object), typeof(QuickJumpSlider), new PropertyMetadata(null));

        public static readonly DependencyProperty ThumbLabelProperty =
            DependencyProperty.Register("ThumbLabel", typeof(Object), typeof(QuickJumpSlider), new PropertyMetadata(null));

        /// <summary>
        /// Position has no change callback, so setting it does not touch the timeline from this
        /// class; only Duration is forwarded.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(TimeSpan), typeof(QuickJumpSlider), new PropertyMetadata(TimeSpan.Zero));

        /// <summary>
        /// Changes go straight to the timeline through the callback. Later full layout pushes send
        /// the value again.
        /// </summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(QuickJumpSlider),
            new PropertyMetadata(TimeSpan.Zero, OnDurationPropertyChanged));

        public Object RangeLabelStart
        {
            get
            {
                return GetValue(RangeLabelStartProperty);
            }
            set
            {
                SetValue(RangeLabelStartProperty, value);
            }
        }

        public Object RangeLabelEnd
        {
            get
            {
                return GetValue(RangeLabelEndProperty);
            }
            set
            {
                SetValue(RangeLabelEndProperty, value);
            }
        }

        public Object ThumbLabel
        {
            get
            {
                return GetValue(ThumbLabelProperty);
            }
            set
            {
                SetValue(ThumbLabelProperty, value);
            }
        }

        public TimeSpan Position
        {
            get
            {
                return (TimeSpan)GetValue(PositionProperty);
            }
            set
            {
                SetValue(PositionProperty, value);
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return (TimeSpan)GetValue(DurationProperty);
            }
            set
            {
                SetValue(DurationProperty, value);
            }
        }

        private static void OnDurationPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJumpSlider qjSlider = o as QuickJumpSlider;
            if (qjSlider != null)
            {
                qjSlider.DoDurationPropertyChange(e.OldValue, e.NewValue);
            }
        }

        /// <summary>
        /// Only the new value is used, unboxed as a TimeSpan. Before the template is applied this
        /// does nothing, and UpdateQuickJumpSliderLayout later copies Duration across.
        /// </summary>
        private void DoDurationPropertyChange(Object oldValue, Object newValue)
        {
            if (_nuiTimeline != null)
            {
                this._nuiTimeline.Duration = (TimeSpan)newValue;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// After the template is applied, this property is bound one-way to the timeline's
        /// TimelineBaseWidth. Setting it locally would replace that binding.
        /// </summary>
        public static readonly DependencyProperty BaseWidthProperty =
            DependencyProperty.Register("BaseWidth", typeof(double), typeof(QuickJumpSlider), new PropertyMetadata(0.00));

        public double BaseWidth
        {
            get
            {
                return (double)GetValue(BaseWidthProperty);
            }
            set
            {
                SetValue(BaseWidthProperty, value);
            }
        }

        public static readonly DependencyProperty IsScrubbingProperty =
            DependencyProperty.Register("IsScrubbing", typeof(bool), typeof(QuickJumpSlider),
            new PropertyMetadata(false, OnIsScrubbingChanged));

        /// <summary>
        /// The setter is private because the value comes from the one-way binding to the timeline's
        /// IsScrubbing. Each change triggers a visual state update with transitions.
        /// </summary>
        public bool IsScrubbing
        {
            get
            {
                return (bool)GetValue(IsScrubbingProperty);
            }
            private set
            {
                SetValue(IsScrubbingProperty, value);
            }
        }

        private static void OnIsScrubbingChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJumpSlider qjs = o as QuickJumpSlider;
            if (qjs != null)
            {
                qjs.UpdateVisualState(true);
            }
        }

        /// <summary>
        /// The default collection in the metadata is a single instance for every slider, so each
        /// slider sets its own in its constructor, and items added to one appear only in it.
        /// </summary>
        public static readonly DependencyProperty SegmentMarkersProperty =
            DependencyProperty.Register("SegmentMarkers", typeof(ObservableCollection<NuiTimelineMarker>), typeof(QuickJumpSlider),
            new PropertyMetadata(new ObservableCollection<NuiTimelineMarker>(), OnSegmentMarkersPropertyChanged));

        /// <summary>
        /// Only assigning a new collection runs OnSegmentMarkersPropertyChanged. Adding items to
        /// the current collection raises no callback here; the timeline holds the same collection
        /// reference.
        /// </summary>
        public ObservableCollection<NuiTimelineMarker> SegmentMarkers
        {
            get
            {
                return (ObservableCollection<NuiTimelineMarker>)GetValue(SegmentMarkersProperty);
            }
            set
            {
                SetValue(SegmentMarkersProperty, value);
            }
        }

        /// <summary>
        /// Every marker callback reruns the full layout push. That push reassigns Duration and all
        /// four collections, not only the one that changed.
        /// </summary>
        static void OnSegmentMarkersPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJumpSlider qjs = o as QuickJumpSlider;
            if (qjs != null)
            {
                qjs.UpdateQuickJumpSliderLayout();
            }
        }


        /// <summary>
        /// The three ItemsControl collections default to null, so their parts show no items until a
        /// collection is assigned.
        /// </summary>
        public static readonly DependencyProperty TextMarkersProperty =
            DependencyProperty.Register("TextMarkers", typeof(ObservableCollection<NuiTimelineMarker>), typeof(QuickJumpSlider),
            new PropertyMetadata(null, OnTextMarkersChanged));

        public ObservableCollection<NuiTimelineMarker> TextMarkers
        {
            get
            {
                return (ObservableCollection<NuiTimelineMarker>)GetValue(TextMarkersProperty);
            }
            set
            {
                SetValue(TextMarkersProperty, value);
            }
        }

        static void OnTextMarkersChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJumpSlider qjs = o as QuickJumpSlider;
            if (qjs != null)
            {
                qjs.UpdateQuickJumpSliderLayout();
            }
        }

        public static readonly DependencyProperty FavoriteMarkersProperty =
            DependencyProperty.Register("FavoriteMarkers", typeof(ObservableCollection<NuiTimelineMarker>), typeof(QuickJumpSlider),
            new PropertyMetadata(null, OnFavoriteMarkersChanged));

        public ObservableCollection<NuiTimelineMarker> FavoriteMarkers
        {
            get
            {
                return (ObservableCollection<NuiTimelineMarker>)GetValue(FavoriteMarkersProperty);
            }
            set
            {
                SetValue(FavoriteMarkersProperty, value);
            }
        }

        static void OnFavoriteMarkersChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJumpSlider qjs = o as QuickJumpSlider;
            if (qjs != null)
            {
                qjs.UpdateQuickJumpSliderLayout();
            }
        }

        public static readonly DependencyProperty AggregateFavoriteMarkersProperty =
            DependencyProperty.Register("AggregateFavoriteMarkers", typeof(ObservableCollection<NuiTimelineMarker>), typeof(QuickJumpSlider),
            new PropertyMetadata(null, OnAggregateFavoriteMarkersChanged));

        public ObservableCollection<NuiTimelineMarker> AggregateFavoriteMarkers
        {
            get
            {
                return (ObservableCollection<NuiTimelineMarker>)GetValue(AggregateFavoriteMarkersProperty);
            }
            set
            {
                SetValue(AggregateFavoriteMarkersProperty, value);
            }
        }

        static void OnAggregateFavoriteMarkersChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            QuickJumpSlider qjs = o as QuickJumpSlider;
            if (qjs != null)
            {
                qjs.UpdateQuickJumpSliderLayout();
            }
        }

        #endregion

        #region Events

        public event EventHandler<ScrubbingEventArgs> Scrubbing;
        /// <summary>
        /// The handler is copied to a local first, so it cannot become null between the check and
        /// the call if the last subscriber leaves in between.
        /// </summary>
        protected virtual void OnScrubbing(ScrubbingEventArgs e)
        {
            EventHandler<ScrubbingEventArgs> handler = Scrubbing;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<ScrubbingEventArgs> ScrubbingStarted;
        protected virtual void OnScrubbingStarted(ScrubbingEventArgs e)
        {
            EventHandler<ScrubbingEventArgs> handler = ScrubbingStarted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<ScrubbingCompletedEventArgs> ScrubbingCompleted;
        protected virtual void OnScrubbingCompleted(ScrubbingCompletedEventArgs e)
        {
            EventHandler<ScrubbingCompletedEventArgs> handler = ScrubbingCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registering for Loaded here means every slider pushes its current values into the
        /// template parts once it enters the visual tree, even if all properties were set earlier.
        /// </summary>
        public QuickJumpSlider()
        {
            this.DefaultStyleKey = typeof(QuickJumpSlider);
            this.SegmentMarkers = new ObservableCollection<NuiTimelineMarker>();
            this.Loaded += new RoutedEventHandler(QuickJumpSlider_Loaded);
        }

        /// <summary>
        /// ApplyTemplate does nothing if the template is already applied. The layout push that
        /// follows still refreshes the parts with values set before loading.
        /// </summary>
        void QuickJumpSlider_Loaded(object sender, RoutedEventArgs e)
        {
            this.ApplyTemplate();
            this.UpdateQuickJumpSliderLayout();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The lookup, the two bindings and the three event subscriptions happen only while no
            // timeline is held. Repeated OnApplyTemplate calls therefore add no duplicate handlers
            // or bindings.
            if (this._nuiTimeline == null)
            {
                this._nuiTimeline = this.GetTemplateChild(PART_NuiTimeline) as NuiTimeline;

                if (this._nuiTimeline == null)
                {
                    // A missing timeline part stops template application with an exception,
                    // because every other step depends on it.
                    throw new ArgumentNullException(PART_NuiTimeline + " is not found!");
                }

                // Both bindings are one-way from the timeline to the slider, so the slider only
                // reflects the width and scrubbing state and never drives them.
                this.SetBinding(BaseWidthProperty, new Binding() { Path = new PropertyPath("TimelineBaseWidth"), Source = this._nuiTimeline, Mode = BindingMode.OneWay });
                this.SetBinding(IsScrubbingProperty, new Binding() { Path = new PropertyPath("IsScrubbing"), Source = this._nuiTimeline, Mode = BindingMode.OneWay });

                this._nuiTimeline.Scrubbing += new EventHandler<ScrubbingEventArgs>(_nuiTimeline_Scrubbing);
                this._nuiTimeline.ScrubbingStarted += new EventHandler<ScrubbingEventArgs>(_nuiTimeline_ScrubbingStarted);
                this._nuiTimeline.ScrubbingCompleted += new EventHandler<ScrubbingCompletedEventArgs>(_nuiTimeline_ScrubbingCompleted);
            }

            // The ItemsControl parts are read fresh each time and may be null;
            // UpdateQuickJumpSliderLayout checks each one separately.
            this._textMarkers = this.GetTemplateChild(PART_TextMarkers) as ItemsControl;
            this._favoriteMarkers = this.GetTemplateChild(PART_FavoriteMarkers) as ItemsControl;
            this._aggregateFavoriteMarkers = this.GetTemplateChild(PART_AggregateFavoriteMarkers) as ItemsControl;

            this.UpdateQuickJumpSliderLayout();
            // Transitions are off here, so a freshly templated slider snaps to ZoomedIn or
            // ZoomedOut without animating.
            this.UpdateVisualState(false);
        }

        /// <summary>
        /// This method does nothing while the timeline is unknown, even if an ItemsControl part was
        /// found. Each property callback calls it, as do Loaded and OnApplyTemplate.
        /// </summary>
        private void UpdateQuickJumpSliderLayout()
        {
            if (this._nuiTimeline != null)
            {
                this._nuiTimeline.Duration = this.Duration;
                // The timeline receives the same collection instance rather than a copy of its
                // items.
                this._nuiTimeline.Markers = SegmentMarkers;

                if (this._textMarkers != null)
                {
                    this._textMarkers.ItemsSource = TextMarkers;
                }

                if (this._favoriteMarkers != null)
                {
                    this._favoriteMarkers.ItemsSource = FavoriteMarkers;
                }

                if (this._aggregateFavoriteMarkers != null)
                {
                    this._aggregateFavoriteMarkers.ItemsSource = AggregateFavoriteMarkers;
                }
            }
        }

        /// <summary>
        /// Each forwarding handler passes the timeline's own event args object on, but the sender
        /// seen by subscribers becomes this slider.
        /// </summary>
        void _nuiTimeline_Scrubbing(object sender, ScrubbingEventArgs e)
        {
            this.OnScrubbing(e);
        }

        void _nuiTimeline_ScrubbingStarted(object sender, ScrubbingEventArgs e)
        {
            this.OnScrubbingStarted(e);
        }

        void _nuiTimeline_ScrubbingCompleted(object sender, ScrubbingCompletedEventArgs e)
        {
            this.OnScrubbingCompleted(e);
        }

        /// <summary>
        /// IsScrubbing true selects ZoomedIn and false selects ZoomedOut. Both states are in the
        /// ZoomStates group, so entering one leaves the other.
        /// </summary>
        private void UpdateVisualState(bool useTransitions)
        {
            VisualStateManager.GoToState(this, IsScrubbing ? STATE_ZoomedIn : STATE_ZoomedOut, useTransitions);
        }

        #endregion

    }
}
