/*
 * Checks game-pad focus wiring: a page's start control and its named up and down neighbours, focus
 * retention across a navigation, the voice commands a pivot keeps, and a voice value on a button
 * in a frame with no page. It also checks that XboxBehavior forwards each of its settings to the
 * attached properties of the focus, voice and grid helpers. Each test builds a small tree, shows
 * it and asserts on what ends up focused or set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Markup;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.Controls.Vui;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Xunit;

namespace XboxApplication.Tests.Controls
{
    public class FocusTests
    {
        public FocusTests()
        {
            Ui.Prepare();
        }

        [Fact]
        public void StartFocusThenTheNamedNeighbours()
        {
            var first = new Button { Name = "First", Content = "one" };
            var second = new Button { Name = "Second", Content = "two" };
            var third = new Button { Name = "Third", Content = "three" };
            var page = new Page { Content = new StackPanel { Children = { first, second, third } } };
            GamePadFocusManager.SetStartFocusControlName(page, "Second");
            GamePadFocusManager.SetIsTopLevelViewForFocus(page, true);
            GamePadFocusManager.SetGamePadDownControlName(second, "Third");
            GamePadFocusManager.SetGamePadUpControlName(second, "First");

            Ui.Show(page);
            // The top-level page puts focus on its start control, "Second", when it is shown.
            Assert.Equal("two", Ui.Focused);
            Ui.Press(GamePadButton.Down);
            Assert.Equal("three", Ui.Focused);
            Ui.Press(GamePadButton.Up);
            // Third has no up neighbour named, and pressing Up leaves focus on it.
            Assert.Equal("three", Ui.Focused);
            second.Focus();
            Ui.Press(GamePadButton.Up);
            // Up from Second follows its named neighbour to First.
            Assert.Equal("one", Ui.Focused);
        }

        [Fact]
        public void FocusRetentionRestoresTheChildFocusedBeforeNavigating()
        {
            var first = new Button { Name = "First", Content = "one" };
            var second = new Button { Content = "two" };
            var view = new UserControl { Content = new StackPanel { Children = { first, second } } };
            GamePadFocusManager.SetStartFocusControlName(view, "First");
            GamePadFocusManager.SetHasFocusRetention(view, true);
            Ui.Show(view);

            // The first FocusOn goes to the start control named on the view.
            Assert.True(GamePadFocusManager.FocusOn(view));
            Assert.Equal("one", Ui.Focused);
            second.Focus();
            // The navigating and navigated pair makes the view remember "two", which had focus
            // when navigation began.
            Messenger.Default.Send(new NavigatingMessage());
            Messenger.Default.Send(new NavigatedMessage(null));
            first.Focus();
            // With retention on, FocusOn returns to "two" rather than the start control, even
            // though "one" has focus now.
            Assert.True(GamePadFocusManager.FocusOn(view));
            Assert.Equal("two", Ui.Focused);
        }

        [Fact]
        public void APivotKeepsVoicePreviousAndNextWhenAListBeforeItLeaves()
        {
            var list = new ContinuousList();
            var pivot = new Pivot { Items = { new PivotItem { Header = "One" } } };
            VuiManager.SetIsContinuousListVuiEnabled(list, true);
            VuiManager.SetIsPivotVuiEnabled(pivot, true);
            var panel = Ui.Show(new StackPanel { Children = { list, pivot } });

            // Removing the list after both controls are loaded must not take away the pivot's
            // voice commands.
            panel.Children.Remove(list);
            Ui.Pump();
            Assert.Contains(VuiCommands.Next, VuiBar.Current.PrimaryCommands);
        }

        [Fact]
        public void AVoiceButtonInAFrameWithNoPageYetStaysSilent()
        {
            var frame = new XboxApplicationFrame { Template = (ControlTemplate)XamlReader.Load("<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'><Button Content='Help' /></ControlTemplate>") };
            Ui.Show(frame);

            var help = Ui.Find<Button>(frame);
            VuiManager.SetVuiValue(help, "Help");
            Ui.Pump();
            // No page is loaded in the frame, so setting a voice value gives the button no
            // command.
            Assert.Null(help.Command);
        }

        [Fact]
        public void XboxBehaviorHandsEachSettingToItsManager()
        {
            var button = new Button();
            var list = new ContinuousList();
            var grid = new Grid();
            Interaction.GetBehaviors(button).Add(new XboxBehavior
            {
                StartFocusControlName = "Start",
                GamePadDownControlName = "Down",
                GamePadRightControlName = "Right",
                HasFocusRetention = true,
                IsSmallButton = true,
                VuiValue = "play",
            });
            var onList = new XboxBehavior();
            Interaction.GetBehaviors(list).Add(onList);
            Interaction.GetBehaviors(grid).Add(new XboxBehavior { IsGridFocusHelperEnabled = true });
            var pivot = new Pivot();
            var onPivot = new XboxBehavior();
            Interaction.GetBehaviors(pivot).Add(onPivot);
            Ui.Show(new StackPanel { Children = { button, list, grid, pivot } });
            // These two are set after the tree is shown, so a change made after attaching must
            // still reach the manager.
            onList.IsContinuousListVuiEnabled = true;
            onPivot.IsPivotVuiEnabled = true;

            Assert.Equal("Start", GamePadFocusManager.GetStartFocusControlName(button));
            Assert.Equal("Down", GamePadFocusManager.GetGamePadDownControlName(button));
            Assert.Equal("Right", GamePadFocusManager.GetGamePadRightControlName(button));
            Assert.True(GamePadFocusManager.GetHasFocusRetention(button));
            // IsSmallButton is forwarded as the button's IsMagnetic property.
            Assert.True(button.IsMagnetic);
            Assert.Equal("play", VuiManager.GetVuiValue(button));
            Assert.True(VuiManager.GetIsContinuousListVuiEnabled(list));
            Assert.True(VuiManager.GetIsPivotVuiEnabled(pivot));
            // IsGridFocusHelperEnabled marks the grid as a GridFocusHelper focus target.
            Assert.True(GridFocusHelper.GetIsFocusTarget(grid));
        }
    }
}
