using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Controls.Vui;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using VideoApi;
using XboxHost;

namespace XboxApplication.Tests
{
    /// <summary>
    /// The app started through the shell stand-in, in this process, with the web API replacement
    /// on a free loopback port that the app's setting points at.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "xboxapp-tests-" + Guid.NewGuid().ToString("N"));

        public AppSession(params string[] gamers)
        {
            this.Api = VideoApiServer.StartOnFreePort();
            this.Api.Output = null;
            Environment.SetEnvironmentVariable("XBOXAPP_SERVICE_BASE", this.Api.BaseAddress.GetLeftPart(UriPartial.Authority));
            this.Start(gamers);
        }

        public VideoApiServer Api { get; private set; }

        public Shell Shell { get; private set; }

        public string Screen
        {
            get { return this.Shell.Screen(); }
        }

        /// <summary>
        /// Quits the app if it runs and starts it again on the same storage; returns the screen.
        /// </summary>
        public string Restart(params string[] gamers)
        {
            if (!this.Shell.Exited)
            {
                this.Shell.Execute("quit");
            }

            this.Shell.Dispose();
            this.Start(gamers);
            return this.Screen;
        }

        /// <summary>
        /// Runs the commands in turn and returns the last screen.
        /// </summary>
        public string Run(params string[] commands)
        {
            var screen = this.Shell.Screen();
            foreach (var command in commands)
            {
                screen = this.Shell.Execute(command);
            }

            return screen;
        }

        private void Start(string[] gamers)
        {
            // What was on the screen before leaves it, so what the control library keeps in statics
            // for the elements shown (their voice phrases) is released, as in a new process.
            if (Application.Current != null)
            {
                Application.Current.RootVisual = null;
            }

            IoC.Clear();
            Messenger.Reset();
            ForgetVoiceManagerRun();
            this.Shell = new Shell { DataFolder = this.dataFolder };
            foreach (var gamer in gamers)
            {
                this.Shell.Gamers.Add(gamer);
            }

            this.Shell.Start();
        }

        /// <summary>
        /// The control library's voice manager keeps its run in statics, and the voice bar is one
        /// for the process: a navigation that an earlier run (or test) left open, updates queued on
        /// a dispatcher since cleared, its elements, phrases and semantic values, the bar's
        /// commands, and its hold on the messenger that was reset. A new process starts without them.
        /// </summary>
        private static void ForgetVoiceManagerRun()
        {
            const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Static;
            var type = typeof(VuiManager);
            type.GetField("isNavigating", Statics).SetValue(null, false);
            type.GetField("isUpdatePending", Statics).SetValue(null, false);
            ((IDictionary)type.GetField("pendingUpdateElements", Statics).GetValue(null)).Clear();
            ((IDictionary)type.GetField("loadedGrammarsBySemantic", Statics).GetValue(null)).Clear();
            ((IDictionary)type.GetField("activeSemanticValues", Statics).GetValue(null)).Clear();
            type.GetField("currentPreviousNextOwner", Statics).SetValue(null, null);
            VuiBar.Current.PrimaryCommands.Clear();
            VuiBar.Current.SecondaryCommands.Clear();
            var token = type.GetField("activeUiElements", Statics).GetValue(null);
            ((IDictionary)token).Clear();
            Messenger.Default.Unregister(token);
            Messenger.Default.Register(token, true, (Action<NavigatingMessage>)type.GetMethod("OnNavigating", Statics).CreateDelegate(typeof(Action<NavigatingMessage>)));
            Messenger.Default.Register(token, true, (Action<NavigatedMessage>)type.GetMethod("OnNavigated", Statics).CreateDelegate(typeof(Action<NavigatedMessage>)));
        }

        public void Dispose()
        {
            if (!this.Shell.Exited)
            {
                this.Shell.Execute("quit");
            }

            this.Shell.Dispose();
            this.Api.Dispose();
            Environment.SetEnvironmentVariable("XBOXAPP_SERVICE_BASE", null);
            if (Directory.Exists(this.dataFolder))
            {
                Directory.Delete(this.dataFolder, true);
            }
        }
    }
}
