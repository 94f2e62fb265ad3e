using System;
using System.Collections.Generic;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using System.Windows;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Exceptions;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.DeepLinking;
using TalvaNor.Models;
using TalvaNor.Services.API;
using TalvaNor.Services.Logging;

namespace TalvaNor.Services.DeepLinking
{
    /// <summary>
    /// Takes a game or channel deep link from the launch parameters and opens it once a user is
    /// authenticated, showing an error screen for links it cannot use.
    /// </summary>
    public class DeepLinkLaunchService : IDeepLinkLaunchService, IAppService
    {
        [Inject]
        public ITwitchService TwitchService { get; set; }

        [Inject]
        public IMessenger Messenger { get; set; }

        [Inject]
        public IMixpanelEventFactory MixpanelEventFactory { get; set; }

        [Inject]
        public IAuthenticatedUserRepository AuthenticatedUserRepository { get; set; }

        /// <summary>
        /// Set for any non-empty launch data, even data that turns out to be invalid, so the user
        /// still sees an error screen.
        /// </summary>
        public bool IsApplicationLaunchedDeepLinked { get; private set; }

        private bool IsDeepLinkInputParameterValid
        {
            get
            {
                return DeepLinkValue == null ? false : DeepLinkValue.IsValid;
            }
        }

        private DeepLinkValue DeepLinkValue { get; set; }

        /// <summary>
        /// Attempts to parse the <paramref name="inputParameters"/> as a DeepLink xml element with "key" and "value"
        /// child elements. The deep link target is only kept when the key/value pair is valid.
        /// </summary>
        /// <param name="inputParameters">Input element to parse</param>
        public void SetDeepLinkTargetParameters(string inputParameters)
        {
            // Cancel any previous deep linking targets
            DeepLinkValue = null;

            try
            {
                if (string.IsNullOrEmpty(inputParameters))
                {
                    return;
                }

                // Set before parsing so that malformed XML still counts as a deep-linked launch.
                IsApplicationLaunchedDeepLinked = true;

                XElement deepLinkElement = XElement.Parse(inputParameters);

                // The key and value are a pair of elements
                var key = deepLinkElement.ReadElementValue("key");
                var value = deepLinkElement.ReadElementValue("value");

                // Only a valid key and value pair replaces the target; otherwise the target stays
                // null.
                var newValue = new DeepLinkValue(key, value);
                if (newValue.IsValid)
                {
                    DeepLinkValue = newValue;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e, "invalid deep linking input parameters.");
            }
        }

        /// <summary>
        /// Handle messages that cancel deep linking (signout, etc.)
        /// </summary>
        /// <param name="msg">Empty Message</param>
        void CancelDeepLinkMessageHandler(DeepLinkCanceledMessage msg)
        {
            CancelDeepLink();
        }

        /// <summary>
        /// Opens the game or channel named by the DeepLink, if available.  If the link is invalid or the target
        /// cannot be found, navigates to an error dialog informing the user
        /// </summary>
        public void LaunchDeepLink()
        {
            // If the application was not launched with Deep Linking
            if (!IsApplicationLaunchedDeepLinked)
            {
                return;
            }

            // Exit early if the user is not authenticated
            if (AuthenticatedUserRepository.AuthenticatedUser == null)
            {
                return;
            }

            if (!IsDeepLinkInputParameterValid)
            {
                NavigateToDeepLinkErrorScreen();
                return;
            }

            MixpanelEventFactory.SendDiscovery(DiscoveryLocations.DeepLink);

            // Keys are matched exactly and are case-sensitive; any key other than "game" or
            // "channel" shows the error screen.
            if (DeepLinkValue.Key == "game")
            {
                TwitchService.GetGameByName(DeepLinkValue.Value, topGame =>
                {
                    if (topGame == null)
                    {
                        NavigateToDeepLinkErrorScreen();
                    }
                    else
                    {
                        topGame.NavigateToChannelsView();
                    }
                }, OnWebException);
            }
            else if (DeepLinkValue.Key == "channel")
            {
                TwitchService.GetStreamByChannelName(DeepLinkValue.Value, stream =>
                {
                    if (stream == null)
                    {
                        NavigateToDeepLinkErrorScreen();
                    }
                    else
                    {
                        // A deep-linked stream is not a promoted placement.
                        stream.Play(false);
                    }
                }, OnWebException);
            }
            else
            {
                NavigateToDeepLinkErrorScreen();
            }
        }

        private void OnWebException(Exception exception)
        {
            NavigateToDeepLinkErrorScreen();
        }

        private void NavigateToDeepLinkErrorScreen()
        {
            Messenger.Send(new NavigateToErrorMessage(new ErrorData()
            {
                Message = Localize.ErrorDeepLinkedProgramNotFoundMessage,
                ErrorOptionsProvided = ErrorOptions.HomeOrExitButton,
            }));
        }

        /// <summary>
        /// Reads the launch data, then watches for new launch parameters while the application is
        /// already running.
        /// </summary>
        void ApplicationStartupMessageHandler(ApplicationStartupMessage msg)
        {
            TrySetDeepLinkTarget(msg.InitializationParameters);
            Application.Current.InitParamsChanged += OnInitParamsChanged;
        }

        private void OnInitParamsChanged(object sender, StartupEventArgs e)
        {
            InitParamsChanged(e.InitParams);
        }

        //This method is declared internal for testing, if you are changing the access modifier, please update the test accessors.
        internal void InitParamsChanged(IDictionary<string, string> dict)
        {
            TrySetDeepLinkTarget(dict);
            if(IsApplicationLaunchedDeepLinked)
            {
                LaunchDeepLink();
            }
            IsApplicationLaunchedDeepLinked = false;
        }

        private void TrySetDeepLinkTarget(IDictionary<string, string> dict)
        {
            string launchData;
            // Missing launch data leaves the current target as it is.
            if(dict.TryGetValue("XboxLaunchData", out launchData))
            {
                SetDeepLinkTargetParameters(launchData);
            }
        }

        /// <summary>
        /// Messages are registered with weak references, so handlers end when this service is
        /// collected.
        /// </summary>
        public void StartService()
        {
            Messenger.Register<DeepLinkCanceledMessage>(this, true, CancelDeepLinkMessageHandler);
            Messenger.Register<ApplicationStartupMessage>(this, true, ApplicationStartupMessageHandler);
        }

        public void StopService()
        {
            Messenger.Unregister<DeepLinkCanceledMessage>(this, CancelDeepLinkMessageHandler);
            Messenger.Unregister<ApplicationStartupMessage>(this, ApplicationStartupMessageHandler);
        }

        /// <summary>
        /// The target is kept, but LaunchDeepLink returns early until new launch data arrives.
        /// </summary>
        public void CancelDeepLink()
        {
            IsApplicationLaunchedDeepLinked = false;
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Returns null when the element or the named child is missing, instead of throwing.
        /// </summary>
        public static string ReadElementValue(this XElement element, string name)
        {
            if (element == null)
            {
                return null;
            }
            var target = element.Element(name);
            if (target == null)
            {
                return null;
            }
            return target.Value;
        }
    }
}
