/*
 * Drives a landing-page header control that holds a title, a subtitle and four gamer slots, each
 * with a picture and, for slot 0 only, a gamertag. On load the bar registers with the default MVVM
 * Light messenger for sign-in, sign-out and authentication messages. Each of these messages, and
 * the load itself outside the designer, rebuilds every slot from the injected signed-in gamers
 * provider. For each gamer signed in to Live, a profile is requested asynchronously, and a
 * GamerAsyncState carries the slot index to the completion callback, which queues the picture onto
 * the dispatcher. Unused slots are cleared, and the registrations are removed on unload.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.MasterPage
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
    using Microsoft.Xbox.Samples.Video.Controls.NuiBack;
    using Microsoft.Xbox.Samples.Video.Services.Messages;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
    using GalaSoft.MvvmLight.Messaging;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Internal storage class use
    /// </summary>
    internal class GamerAsyncState
    {
        /// <summary>
        /// Private so that an instance always carries the slot index and gamer passed in by
        /// UpdateSignedInGamer.
        /// </summary>
        private GamerAsyncState()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GamerAsyncState class.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="gamer">Gamer.</param>
        internal GamerAsyncState(int index, ISignedInGamer gamer)
        {
            // GamerProfileIsReady reads Index to pick the slot for the picture, and Gamer to call
            // EndGetProfile on the same gamer that began the request.
            Index = index;
            Gamer = gamer;
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        internal int Index { get; private set; }

        /// <summary>
        /// Gets the gamer.
        /// </summary>
        internal ISignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// This class implements the top application bar control for all landing pages.
    /// It includes the title, the sub-title and the sign-in tag.
    /// </summary>
    [TemplatePart(Name = "NuiBack", Type = typeof(NuiBackButton))]
    public class AppLandingTopMasterPageBar : Control
    {
        /// <summary>
        /// Wires load, unload and focus handlers, then picks the default style and either
        /// design-time placeholder content or runtime injection.
        /// </summary>
        public AppLandingTopMasterPageBar()
        {
            Loaded += AppLandingTopMasterPageBarLoaded;
            Unloaded += AppLandingTopMasterPageBarUnloaded;
            GotFocus += AppLandingTopMasterPageBarGotFocus;

            // Keys the default style lookup to this type, so the control takes the template
            // defined for AppLandingTopMasterPageBar.
            DefaultStyleKey = typeof(AppLandingTopMasterPageBar);
            if (DesignerProperties.IsInDesignTool)
            {
                // do designer time initialization
                this.InitializeDesignTimeIcons();
            }
            else
            {
                // Runtime instances go through IoC.Buildup; SignedInGamersProvider, marked
                // [Inject], is read by GamerUpdateHelper and is set nowhere else in this class.
                IoC.Buildup(this);
            }
        }

        protected void AppLandingTopMasterPageBarUnloaded(object sender, RoutedEventArgs e)
        {
            // Messenger.Default outlives the control, so without these calls an unloaded bar would
            // keep receiving sign-in messages and updating its slots.
            MessengerInstance.Unregister<XboxLiveUserSignedInMessage>(this, GamerSignInSignOutHandler);
            MessengerInstance.Unregister<XboxLiveUserSignedOutMessage>(this, GamerSignInSignOutHandler);
            MessengerInstance.Unregister<UserAuthenticatedMessage>(this, OnUserAuthenticated);
        }

        protected void AppLandingTopMasterPageBarLoaded(object sender, RoutedEventArgs e)
        {
            // The true argument also delivers messages derived from these types; both sign-in and
            // sign-out go to the same handler, which ignores the message and rebuilds all slots.
            MessengerInstance.Register<XboxLiveUserSignedInMessage>(this, true, this.GamerSignInSignOutHandler);
            MessengerInstance.Register<XboxLiveUserSignedOutMessage>(this, true, GamerSignInSignOutHandler);
            MessengerInstance.Register<UserAuthenticatedMessage>(this, OnUserAuthenticated);

            // Display Gamer Tags on Load
            if (!DesignerProperties.IsInDesignTool)
            {
                // Fills the slots at once, since sign-in messages sent before this bar loaded were
                // never received; null is fine because the handler does not read its argument. The
                // designer is skipped because injection did not run there.
                GamerSignInSignOutHandler(null);
            }
        }

        /// <summary>
        /// Always the shared default messenger, so Loaded and Unloaded register and unregister on
        /// the same instance.
        /// </summary>
        public IMessenger MessengerInstance
        {
            get
            {
                return Messenger.Default;
            }
        }

        private void InitializeDesignTimeIcons()
        {
            // Relative resource URI into the controls assembly; gives slot 0 a placeholder picture
            // at design time.
            SetGamerImage(0, new BitmapImage(new System.Uri(@"/Microsoft.Xbox.Sample.Controls;component/MasterPage/user.jpg", System.UriKind.Relative)));
        }

        /// <summary>
        /// Register for Message for change in state of login
        /// </summary>
        /// <param name="msg">Message</param>
        private void GamerSignInSignOutHandler(GalaSoft.MvvmLight.Messaging.MessageBase msg)
        {
            // current sample app only uses the first gamer and we need fill other boxes with empty to clear the state
            // if other boxes say they are signed in when this event fired.
            GamerUpdateHelper();
        }

        /// <summary>
        /// Walks the provider's gamers in order and assigns them to slots 0, 1, 2 and so on, then
        /// clears what is left. With one gamer, slot 0 is filled and slots 1 to 3 are cleared; with
        /// a null list, all four are cleared.
        /// </summary>
        private void GamerUpdateHelper()
        {
            // current sample app only uses the first gamer and we need fill other boxes with empty to clear the state
            // if other boxes say they are signed in when this event fired.
            int index = 0;
            var onlineGamers = this.SignedInGamersProvider.SignedInGamersAppOwnerFirst;
            if (onlineGamers != null)
            {
                foreach (var xboxLiveGamer in onlineGamers)
                {
                    // A listed gamer who is not signed in to Live still takes its slot index, and
                    // UpdateSignedInGamer clears that slot.
                    UpdateSignedInGamer(index, xboxLiveGamer);
                    ++index;
                }
            }

            // Pads up to MaxProfileCount so slots left over from an earlier, larger list are
            // emptied. If more than four gamers were listed, index already exceeds the limit and
            // nothing is padded.
            while (index < MaxProfileCount)
            {
                UpdateSignedInGamer(index, null);
                ++index;
            }
        }

        /// <summary>
        /// Sets the tag right away and fetches the picture later. Both updates are queued through
        /// the Dispatcher so that dependency properties are changed on the UI thread.
        /// </summary>
        private void UpdateSignedInGamer(int index, ISignedInGamer gamer)
        {
            if (gamer != null && gamer.IsSignedInToLive)
            {
                // The state object is how the callback learns which slot this request belongs to.
                gamer.BeginGetProfile(GamerProfileIsReady, new GamerAsyncState(index, gamer));

                Dispatcher.BeginInvoke(() =>
                {
                    // The lambda captures index and gamer, so the queued call uses the values from
                    // this invocation.
                    SetGamerTag(index, gamer.Gamertag);
                });
            }
            else
            {
                Dispatcher.BeginInvoke(() =>
                {
                    // Clearing both tag and image also resets slot visibility for slots 1 to 3
                    // through SetGamerImage.
                    SetGamerTag(index, string.Empty);
                    SetGamerImage(index, null);
                });
            }
        }

        /// <summary>
        /// Completion callback for BeginGetProfile. State that is missing or of another type makes
        /// the `as` cast yield null, and the result is then ignored.
        /// </summary>
        private void GamerProfileIsReady(IAsyncResult ar)
        {
            GamerAsyncState state = ar.AsyncState as GamerAsyncState;
            
            if (state != null)
            {
                ISignedInGamer gamer = state.Gamer;

                if (gamer != null)
                {
                    // The picture stream is read later on the UI thread by the queued callback, so
                    // the profile is disposed there, once the image has read it.
                    GamerProfile gamerProfile = gamer.EndGetProfile(ar);
                    // The picture stream is taken here, in the callback, and is captured by the
                    // queued lambda, which reads it later.
                    Stream gamerPicStream = gamerProfile.GetGamerPicture();
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        using (gamerProfile)
                        {
                            BitmapImage image = new BitmapImage();
                            // Asks for the bitmap to be created in the background rather than
                            // blocking the UI thread while it decodes.
                            image.CreateOptions = BitmapCreateOptions.BackgroundCreation;
                            image.SetSource(gamerPicStream);
                            // state.Index decides the slot, so pictures that arrive out of order
                            // still land in the right place.
                            SetGamerImage(state.Index, image);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Only slot 0 has a tag property, so tags for any other index are dropped.
        /// </summary>
        private void SetGamerTag(int index, string gamerTag)
        {
            if (index == 0)
            {
                this.GamerTag0 = gamerTag;
            }
        }

        /// <summary>
        /// Slot 0 has no visibility property. Slots 1 to 3 collapse when their image is null and
        /// show when it is set. Indexes outside 0 to 3 match no case and change nothing.
        /// </summary>
        private void SetGamerImage(int index, BitmapImage image)
        {
            switch (index)
            {
                case 0:
                    GamerImage0 = image;
                    break;
                case 1:
                    GamerImage1 = image;
                    this.GamerImage1Visibility = (this.GamerImage1 == null) ? Visibility.Collapsed : Visibility.Visible;
                    break;
                case 2:
                    GamerImage2 = image;
                    this.GamerImage2Visibility = (this.GamerImage2 == null) ? Visibility.Collapsed : Visibility.Visible;
                    break;
                case 3:
                    GamerImage3 = image;
                    this.GamerImage3Visibility = (this.GamerImage3 == null) ? Visibility.Collapsed : Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Authentication triggers the same full rebuild as sign-in and sign-out.
        /// </summary>
        private void OnUserAuthenticated(UserAuthenticatedMessage msg)
        {
            GamerUpdateHelper();
        }

        /// <summary>
        /// GotFocus also fires for focus moving to child elements, so the check that the bar itself
        /// holds focus keeps focus from being pulled back to the back button when a child is
        /// focused.
        /// </summary>
        private void AppLandingTopMasterPageBarGotFocus(object sender, RoutedEventArgs e)
        {
            // Set the back button to be focused when the app bar itself receives focus.
            if (nuiBack != null && FocusManager.GetFocusedElement() == this)
            {
                nuiBack.Focus();
            }
        }

        #region Template parts
        /// <summary>
        /// Null until OnApplyTemplate runs, and stays null if the template has no NuiBackButton
        /// named NuiBack, which is why the focus handler checks it.
        /// </summary>
        private NuiBackButton nuiBack;
        #endregion

        #region DependencyProperties

        #region Title
        /// <summary>
        /// Each property below stores one display value of the bar with a null default; the
        /// accessors further down read and write them through GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region Subtitle
        public static readonly DependencyProperty SubtitleProperty = DependencyProperty.Register(
            "Subtitle",
            typeof(string),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerTag0
        public static readonly DependencyProperty GamerTag0Property = DependencyProperty.Register(
            "GamerTag0",
            typeof(string),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerImage0
        public static readonly DependencyProperty GamerImage0Property = DependencyProperty.Register(
            "GamerImage0",
            typeof(BitmapImage),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerImage1
        public static readonly DependencyProperty GamerImage1Property = DependencyProperty.Register(
            "GamerImage1",
            typeof(BitmapImage),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerImage2
        public static readonly DependencyProperty GamerImage2Property = DependencyProperty.Register(
            "GamerImage2",
            typeof(BitmapImage),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerImage3
        public static readonly DependencyProperty GamerImage3Property = DependencyProperty.Register(
            "GamerImage3",
            typeof(BitmapImage),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerImage2Visibility
        /// <summary>
        /// Set only by SetGamerImage, so each visibility follows whether its slot has an image.
        /// </summary>
        public static readonly DependencyProperty GamerImage2VisibilityProperty = DependencyProperty.Register(
            "GamerImage2Visibility",
            typeof(Visibility),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerImage3Visibility
        public static readonly DependencyProperty GamerImage3VisibilityProperty = DependencyProperty.Register(
            "GamerImage3Visibility",
            typeof(Visibility),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #region GamerImage1Visibility
        public static readonly DependencyProperty GamerImage1VisibilityProperty = DependencyProperty.Register(
            "GamerImage1Visibility",
            typeof(Visibility),
            typeof(AppLandingTopMasterPageBar),
            new PropertyMetadata(null));
        #endregion

        #endregion

        #region Accessors for DependencyProperties

        #region Title
        public string Title
        {
            get
            {
                // The `as` cast returns null rather than throwing if the stored value is not a
                // string.
                return GetValue(TitleProperty) as string;
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }
        #endregion

        #region Subtitle
        public string Subtitle
        {
            get
            {
                return GetValue(SubtitleProperty) as string;
            }
            set
            {
                SetValue(SubtitleProperty, value);
            }
        }
        #endregion

        #region GamerTag0
        public string GamerTag0
        {
            get
            {
                return GetValue(GamerTag0Property) as string;
            }
            set
            {
                SetValue(GamerTag0Property, value);
            }
        }
        #endregion

        #region GamerImage0
        public BitmapImage GamerImage0
        {
            get
            {
                return GetValue(GamerImage0Property) as BitmapImage;
            }
            set
            {
                SetValue(GamerImage0Property, value);
            }
        }
        #endregion

        #region GamerImage1
        public BitmapImage GamerImage1
        {
            get
            {
                return GetValue(GamerImage1Property) as BitmapImage;
            }
            set
            {
                SetValue(GamerImage1Property, value);
            }
        }
        #endregion

        #region GamerImage2
        public BitmapImage GamerImage2
        {
            get
            {
                return GetValue(GamerImage2Property) as BitmapImage;
            }
            set
            {
                SetValue(GamerImage2Property, value);
            }
        }
        #endregion

        #region GamerImage3
        public BitmapImage GamerImage3
        {
            get
            {
                return GetValue(GamerImage3Property) as BitmapImage;
            }
            set
            {
                SetValue(GamerImage3Property, value);
            }
        }
        #endregion

        #region GamerImage2Visibility
        public Visibility GamerImage2Visibility
        {
            get
            {
                // Unboxes the stored value into a Visibility.
                return (Visibility)GetValue(GamerImage2VisibilityProperty);
            }
            // The private setter keeps callers from changing visibility separately from the slot
            // image.
            private set
            {
                SetValue(GamerImage2VisibilityProperty, value);
            }
        }
        #endregion

        #region GamerImage3Visibility
        public Visibility GamerImage3Visibility
        {
            get
            {
                return (Visibility)GetValue(GamerImage3VisibilityProperty);
            }
            private set
            {
                SetValue(GamerImage3VisibilityProperty, value);
            }
        }
        #endregion

        #region GamerImage1Visibility
        public Visibility GamerImage1Visibility
        {
            get
            {
                return (Visibility)GetValue(GamerImage1VisibilityProperty);
            }
            private set
            {
                SetValue(GamerImage1VisibilityProperty, value);
            }
        }
        #endregion

        #endregion

        #region Properties with Dependency Injection

        /// <summary>
        /// Filled by IoC.Buildup in the constructor; GamerUpdateHelper reads it on every rebuild.
        /// </summary>
        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        #endregion

        /// <summary>
        /// Matches the four image slots, 0 to 3, that SetGamerImage handles.
        /// </summary>
        private const int MaxProfileCount = 4;

        public override void OnApplyTemplate()
        {
            // Looked up after the template is applied; a missing or differently typed part gives
            // null instead of an exception.
            this.nuiBack = this.GetTemplateChild("NuiBack") as NuiBackButton;
            base.OnApplyTemplate();
        }
    }
}
