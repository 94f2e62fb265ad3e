using System;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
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
            IoC.Clear();
            Messenger.Reset();
            this.Shell = new Shell { DataFolder = this.dataFolder };
            foreach (var gamer in gamers)
            {
                this.Shell.Gamers.Add(gamer);
            }

            this.Shell.Start();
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
