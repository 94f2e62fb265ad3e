/*
 * Drives the app's custom controls with game-pad presses and focus changes, asserting shown text,
 * visual states, focus, z-order and messenger traffic. The constructor records every
 * back-navigation message, and the page URI of every navigate-to message, into one list. That way
 * a test can check both kinds and their order. Dispose removes that registration because the
 * default messenger outlives each test instance. Tests that change the console shell or the input
 * modality set them back before they end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Markup;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Controls;
using Microsoft.Xbox.Samples.Video.Controls.EllipsisTextBlock;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.Controls.MasterPage;
using Microsoft.Xbox.Samples.Video.Controls.NuiBack;
using Microsoft.Xbox.Samples.Video.Controls.ParentalRating;
using Microsoft.Xbox.Samples.Video.Controls.ProgramGuide;
using Microsoft.Xbox.Samples.Video.Controls.QuickJump;
using Microsoft.Xbox.Samples.Video.Controls.Rotator;
using Microsoft.Xbox.Samples.Video.Controls.VideoQuality;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using XboxPlatform;
using Xunit;

namespace XboxApplication.Tests.Controls
{
    public class ControlTests : IDisposable
    {
        /// <summary>
        /// Holds NavigateBackMessage objects and NavigateToMessage page URIs mixed together, in the
        /// order they were sent.
        /// </summary>
        private readonly List<object> sent = new List<object>();

        public ControlTests()
        {
            Ui.Prepare();
            Messenger.Default.Register<NavigateBackMessage>(this, m => this.sent.Add(m));
            Messenger.Default.Register<NavigateToMessage>(this, m => this.sent.Add(m.PageSourceUri));
        }

        public void Dispose()
        {
            Messenger.Default.Unregister(this);
        }

        [Fact]
        public void RotatorAdvancesWrapsAndStopsOnFocus()
        {
            var rotator = Ui.Show(new ItemsControlRotator { ItemTemplate = Ui.Template("<TextBlock Text='{Binding}' />"), ItemsSource = new[] { "a", "b", "c" } });
            Assert.Equal(new[] { "a" }, Ui.Texts(rotator));

            rotator.StartRotation();
            // RotationTimer is non-public, so it is read by reflection and fired directly instead
            // of waiting for its interval.
            var timer = (DispatcherTimer)typeof(ItemsControlRotator).GetProperty("RotationTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rotator);
            timer.Fire();
            Assert.Equal(new[] { "b" }, Ui.Texts(rotator));
            timer.Fire();
            timer.Fire();
            // Three fires from index 0 go to 1, then 2, then wrap back to 0, and the timer keeps
            // running.
            Assert.Equal(0, rotator.SelectedIndex);
            Assert.True(timer.IsEnabled);

            rotator.Focus();
            // Focus stops the rotation and moves the control to the CustomFocused state.
            Assert.False(timer.IsEnabled);
            Assert.Equal("CustomFocused", Ui.State(rotator, "CustomFocusStates"));
        }

        [Fact]
        public void RotatorShowsASourceGivenWhileFocusedOnceFocusLeaves()
        {
            var other = new Button { Content = "other" };
            var rotator = new ItemsControlRotator { ItemTemplate = Ui.Template("<TextBlock Text='{Binding}' />"), ItemsSource = new[] { "a", "b", "c" } };
            Ui.Show(new StackPanel { Children = { rotator, other } });
            rotator.Focus();

            // A source set while the rotator has focus is held back, and the old first item stays
            // shown until focus moves to the other button.
            rotator.ItemsSource = new[] { "x" };
            Assert.Equal(new[] { "a" }, Ui.Texts(rotator));
            other.Focus();
            Assert.Equal(new[] { "x" }, Ui.Texts(rotator));
            Assert.Single(rotator.AllStates);
        }

        [Fact]
        public void MasterPageBackAndHomeSendTheirMessagesUnlessHandled()
        {
            var page = Ui.Show(new MasterPage { Title = "Title", Content = "Body" });
            // The template's three buttons come before the title and the content.
            Assert.Equal(new[] { "Back", "Home", "Search", "Title", "Body" }, Ui.Texts(page));

            Ui.Find<Button>(page, b => b.Name == "BackButton").Focus();
            Ui.Press(GamePadButton.A);
            Ui.Find<Button>(page, b => b.Name == "HomeButton").Focus();
            Ui.Press(GamePadButton.A);
            Assert.IsType<NavigateBackMessage>(this.sent[0]);
            // Back sends a NavigateBackMessage and Home sends a navigate-to of the landing page,
            // in that order.
            Assert.Equal(new object[] { this.sent[0], Pages.LandingPage }, this.sent);

            page.BackButtonClick += (s, e) => e.Handled = true;
            page.HomeButtonClick += (s, e) => e.Handled = true;
            // Home still has focus; with both click events handled, neither press sends anything,
            // and the count stays at two.
            Ui.Press(GamePadButton.A);
            Ui.Find<Button>(page, b => b.Name == "BackButton").Focus();
            Ui.Press(GamePadButton.A);
            Assert.Equal(2, this.sent.Count);
        }

        [Fact]
        public void AppLandingBarShowsTheOwnersTagAndClearsTheOtherSlots()
        {
            // The console shell and IoC are static, so the shell is reset and one gamer is signed
            // in before the bar reads gamers through the registered provider.
            ConsoleShell.Reset();
            ConsoleShell.SignIn("Alpha");
            IoC.Clear();
            IoC.Register<ISignedInGamersProvider>(new SignedInGamersProvider { AuthenticatedUserRepository = new AuthenticatedUserRepository() });
            IoC.DeclareReady();
            var bar = Ui.Show(new AppLandingTopMasterPageBar { Title = "Home" });
            Assert.Equal(new[] { "Back", "Home", "Alpha" }, Ui.Texts(bar));
            Assert.NotNull(bar.GamerImage0);
            // With one gamer signed in, only the first image slot is used, and slots one to three
            // are collapsed.
            Assert.Equal(new[] { Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed }, new[] { bar.GamerImage1Visibility, bar.GamerImage2Visibility, bar.GamerImage3Visibility });
            // The reset leaves later tests with no signed-in gamer.
            ConsoleShell.Reset();
        }

        [Fact]
        public void NuiBackButtonRunsItsCommandOrGoesBack()
        {
            var back = Ui.Show(new NuiBackButton());
            Ui.Find<Button>(back).Focus();
            Ui.Press(GamePadButton.A);
            // With no command set, pressing A sends one back message.
            Assert.IsType<NavigateBackMessage>(Assert.Single(this.sent));

            var ran = false;
            back.OnClickCommand = new RelayCommand(() => ran = true);
            Ui.Press(GamePadButton.A);
            Assert.True(ran);
            // Once a command is set, A runs it instead, and no further message is sent.
            Assert.Single(this.sent);
        }

        [Fact]
        public void NuiBackButtonWithoutAnExitButtonHandsFocusToTheStartUnderKinect()
        {
            var first = new Button { Content = "one" };
            var panel = new StackPanel { Children = { first, new Button { Name = "Second", Content = "two" } } };
            var page = new Page { Content = panel };
            GamePadFocusManager.SetStartFocusControlName(page, "Second");
            Ui.Show(page);
            first.Focus();
            Kinect.CurrentInputModality = InputModality.Kinect;
            try
            {
                // This template has no button inside, so the back control has nothing to show or
                // focus.
                var back = new NuiBackButton { Template = (ControlTemplate)XamlReader.Load("<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'><Grid /></ControlTemplate>") };
                panel.Children.Add(back);
                Ui.Pump();
                Assert.Equal(Visibility.Collapsed, back.ButtonVisibility);
                // Under Kinect input, the hidden back control moves focus from "one" to the page's
                // start control, "Second".
                Assert.Equal("two", Ui.Focused);
            }
            finally
            {
                // Input modality is static, so it goes back to Controller even if an assertion
                // fails.
                Kinect.CurrentInputModality = InputModality.Controller;
            }
        }

        [Fact]
        public void QuickJumpMapsThePositionToAnItemAndKeepsItsSelectionsInStep()
        {
            // Four items with a single segment marker at index 2; once open, the first item is
            // selected.
            var jump = Ui.Show(new QuickJump { ItemsSource = new List<object> { "a", "b", "c", "d" }, SegmentMarkerItemsIndicies = new List<int> { 2 }, IsOpen = true });
            Assert.Equal("a", jump.SelectedItem);

            jump.SelectedIndex = 3;
            Assert.Equal(new object[] { "d", "d" }, new[] { jump.SelectedItem, jump.SelectedValue });
            jump.SelectedItem = "b";
            Assert.Equal(new object[] { 1, "b" }, new[] { jump.SelectedIndex, jump.SelectedValue });
            jump.SelectedIndex = 0;
            jump.SelectedItem = null;
            // Setting the item to null leaves the index at 0 but clears the value.
            Assert.Equal(new object[] { 0, null }, new[] { jump.SelectedIndex, jump.SelectedValue });
            jump.SelectedItem = "b";
            Assert.Equal(new object[] { 1, "b" }, new[] { jump.SelectedIndex, jump.SelectedValue });

            var completed = false;
            jump.JumpingCompleted += (s, e) => completed = true;
            Ui.Find<NuiTimeline>(jump).Focus();
            // From index 1, Right on the timeline starts a jump that lands on index 2, where the
            // marker is, and index, item and value move together.
            Ui.Press(GamePadButton.Right);
            Assert.True(jump.IsJumping);
            Assert.Equal(new object[] { 2, "c", "c" }, new[] { jump.SelectedIndex, jump.SelectedItem, jump.SelectedValue });
            // A ends the jump, raises JumpingCompleted and leaves "c" shown.
            Ui.Press(GamePadButton.A);
            Assert.True(completed);
            Assert.False(jump.IsJumping);
            Assert.Contains("c", Ui.Texts(jump));
        }

        [Fact]
        public void EachQuickJumpSliderKeepsItsOwnSegmentMarkers()
        {
            var first = new QuickJumpSlider();
            first.SegmentMarkers.Add(new QuickJumpSliderSegmentMarker());
            // A marker added to one slider does not appear in a new slider, so each instance has
            // its own collection.
            Assert.Empty(new QuickJumpSlider().SegmentMarkers);
        }

        [Fact]
        public void EllipsisTrimsTheTextToTheWidthGiven()
        {
            var text = Ui.Show(new TextBlock { Text = "abcdefghij" });
            var ellipsis = new EllipsisTextBlockBehavior { AvailableWidth = 33 };
            Interaction.GetBehaviors(text).Add(ellipsis);
            // At a width of 33, only three characters fit before the dots.
            Assert.Equal("abc...", text.Text);

            ellipsis.AvailableWidth = 100;
            // Widening brings back the full text, so the behavior keeps the original text rather
            // than trimming its own output.
            Assert.Equal("abcdefghij", text.Text);

            var word = Ui.Show(new TextBlock { Text = "a" });
            Interaction.GetBehaviors(word).Add(new EllipsisTextBlockBehavior { EllipsisType = EllipsisType.Word, AvailableWidth = 100 });
            // Word mode leaves a single short word that fits unchanged.
            Assert.Equal("a", word.Text);
        }

        [Fact]
        public void BadgesAndTheAccessControlledButtonGoToTheirStates()
        {
            var rating = new ParentalRatingIcon { Rating = "pg13" };
            var image = new ParentalControlledImage { IsBlocked = true };
            var quality = new VideoQualityIcon { IsHighDef = true };
            var button = new AccessControlledButton { Content = "watch", BlockedContent = "locked", IsBlocked = true };
            var indicator = new SelectedItemIndicator { IsSelected = true };
            Ui.Show(new StackPanel { Children = { rating, image, quality, button, indicator } });

            // The rating string "pg13" maps to the RatingMoviePG13 state.
            Assert.Equal("RatingMoviePG13", Ui.State(rating, "RatingStates"));
            Assert.Equal("ObfuscateState", Ui.State(image, "ObfuscationStates"));
            Assert.Equal("HighDef", Ui.State(quality, "QualityStates"));
            Assert.Equal("IndicatorOn", Ui.State(indicator, "IndicatorStates"));
            // A blocked button shows its BlockedContent; unblocking it switches its state and
            // shows Content instead.
            Assert.Equal(new[] { "locked" }, Ui.Texts(button));
            button.IsBlocked = false;
            Assert.Equal("UnblockedState", Ui.State(button, "ControlledStates"));
            Assert.Equal(new[] { "watch" }, Ui.Texts(button));
        }

        [Fact]
        public void ZIndexBehavioursRaiseTheFocusedElementAndRestoreIt()
        {
            var raised = new Button { Content = "one" };
            Canvas.SetZIndex(raised, 3);
            Interaction.GetBehaviors(raised).Add(new AdjustFocusedElementZIndexBehavior());
            var list = new ContinuousList { ItemTemplate = Ui.Template("<Button Content='{Binding}' />"), ItemsSource = new[] { "a", "b" } };
            Interaction.GetBehaviors(list).Add(new AdjustFocusedElementZIndexItemsControlFocusBehavior());
            Ui.Show(new StackPanel { Children = { raised, list } });
            var first = (UIElement)list.ItemContainerGenerator.ContainerFromIndex(0);

            raised.Focus();
            // The behavior lifts the focused element to 9999.
            Assert.Equal(9999, Canvas.GetZIndex(raised));
            Ui.Find<Button>(first).Focus();
            // When focus leaves, the button gets back the z-index it had before, 3.
            Assert.Equal(3, Canvas.GetZIndex(raised));
            // Inside the list, the focused item's container is lifted to 8000 instead.
            Assert.Equal(8000, Canvas.GetZIndex(first));
            Ui.Press(GamePadButton.Down);
            Assert.Equal("b", Ui.Focused);
            // Moving down gives focus to "b"; the first container drops to 0 and the second is
            // lifted to 8000.
            Assert.Equal(0, Canvas.GetZIndex(first));
            Assert.Equal(8000, Canvas.GetZIndex((UIElement)list.ItemContainerGenerator.ContainerFromIndex(1)));
        }
    }
}
