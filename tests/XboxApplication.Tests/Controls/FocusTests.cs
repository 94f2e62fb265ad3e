using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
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
            Assert.Equal("two", Ui.Focused);
            Ui.Press(GamePadButton.Down);
            Assert.Equal("three", Ui.Focused);
            Ui.Press(GamePadButton.Up);
            Assert.Equal("three", Ui.Focused);
            second.Focus();
            Ui.Press(GamePadButton.Up);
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

            Assert.True(GamePadFocusManager.FocusOn(view));
            Assert.Equal("one", Ui.Focused);
            second.Focus();
            Messenger.Default.Send(new NavigatingMessage());
            first.Focus();
            Assert.True(GamePadFocusManager.FocusOn(view));
            Assert.Equal("two", Ui.Focused);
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
            Ui.Show(new StackPanel { Children = { button, list, grid } });
            onList.IsContinuousListVuiEnabled = true;

            Assert.Equal("Start", GamePadFocusManager.GetStartFocusControlName(button));
            Assert.Equal("Down", GamePadFocusManager.GetGamePadDownControlName(button));
            Assert.Equal("Right", GamePadFocusManager.GetGamePadRightControlName(button));
            Assert.True(GamePadFocusManager.GetHasFocusRetention(button));
            Assert.True(button.IsMagnetic);
            Assert.Equal("play", VuiManager.GetVuiValue(button));
            Assert.True(VuiManager.GetIsContinuousListVuiEnabled(list));
            Assert.True(GridFocusHelper.GetIsFocusTarget(grid));
        }
    }
}
