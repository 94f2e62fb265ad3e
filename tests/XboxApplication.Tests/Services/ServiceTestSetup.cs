/*
 * Gives each service test a fresh simulated console, dispatcher, messenger and container. It also
 * supplies a request maker that records calls instead of sending them. Reset must run first, in a
 * test's constructor. It returns that recorder so a test can inspect requests, or answer fetches
 * by invoking their callbacks. Pump drains the dispatcher so that queued callbacks, dialogs and
 * near timers finish before the assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Common.Network;
using TalvaNor.Services.API;
using XboxPlatform;

namespace XboxApplication.Tests.Services
{
    /// <summary>
    /// A fresh console (no profiles, an empty data folder), dispatcher and container for each test.
    /// </summary>
    internal static class ServiceTestSetup
    {
        public static FakeRequestMaker Reset()
        {
            // The Application is created once and reused by every later reset.
            if (Application.Current == null)
            {
                new Application();
            }

            ConsoleShell.Reset();
            // Creates a new folder under the temp path on each reset, so files written by one test
            // are never read by another.
            ConsoleShell.DataFolder = Path.Combine(Path.GetTempPath(), "xboxapp-tests", Guid.NewGuid().ToString("N"));
            Deployment.Current.Dispatcher.AttachToCurrentThread();
            // The messenger and the container are cleared before anything is registered, so
            // handlers and registrations from an earlier test do not carry over.
            Messenger.Reset();
            IoC.Clear();
            var requests = new FakeRequestMaker();
            // This is the same recorder that Reset returns, so services resolved from the
            // container make their requests through it.
            IoC.Register<INetworkWebRequestMaker>(requests);
            IoC.Register<IMessenger>(Messenger.Default);
            // Reported exceptions are swallowed, so no error report is built or posted during
            // tests.
            IoC.Register<IExceptionLoggingService>(new IgnoredExceptions());
            IoC.Register<ITwitchVideoService>(new TwitchVideoService());
            // Marks the container ready after these registrations. Some tests still register more
            // services afterwards.
            IoC.DeclareReady();
            return requests;
        }

        /// <summary>
        /// Runs the dispatcher until nothing is queued and no timer is due within a second.
        /// </summary>
        public static void Pump()
        {
            var dispatcher = Deployment.Current.Dispatcher;
            // Gives up after 10 seconds even if timers keep rescheduling, so a test cannot hang
            // here.
            for (var deadline = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < deadline;)
            {
                if (!dispatcher.RunOne())
                {
                    // When the queue is empty, Pump returns unless a timer is due within a second.
                    // Otherwise it waits up to 50 ms and loops to run that timer. For example, a
                    // 300 ms delay is waited out, but a 5 s delay is not.
                    if (!dispatcher.HasTimerDueWithin(TimeSpan.FromSeconds(1)))
                    {
                        return;
                    }

                    dispatcher.WaitForWork(TimeSpan.FromMilliseconds(50));
                }
            }
        }

        private sealed class IgnoredExceptions : IExceptionLoggingService
        {
            public void LogExceptionToAirbrake(Exception exception, string extraMessage)
            {
            }
        }
    }

    /// <summary>
    /// Records the requests made and lets the test answer them; nothing leaves the machine.
    /// </summary>
    internal sealed class FakeRequestMaker : INetworkWebRequestMaker
    {
        /// <summary>
        /// Holds each fetched URL with its success callback, so a test answers a fetch by calling
        /// the callback with response text. Error callbacks are not kept.
        /// </summary>
        public readonly List<KeyValuePair<Uri, Action<string>>> Fetched = new List<KeyValuePair<Uri, Action<string>>>();

        public readonly List<Tuple<string, Uri, HttpWebRequest>> Sent = new List<Tuple<string, Uri, HttpWebRequest>>();

        public void FetchUrl(Uri url, Action<string> onResult, bool navigateToErrorPageOnWebException)
        {
            this.Fetched.Add(new KeyValuePair<Uri, Action<string>>(url, onResult));
        }

        public void FetchUrl(Uri url, Action<string> onSuccess, Action<Exception> onError)
        {
            this.Fetched.Add(new KeyValuePair<Uri, Action<string>>(url, onSuccess));
        }

        /// <summary>
        /// Creates a real request object only so the setup callback can set its method and content
        /// type for inspection. The request is never sent, and neither callback is invoked.
        /// </summary>
        public void HandleWebRequest(string content, Uri url, Action<HttpWebRequest> setup, Action<bool, string> onSuccess, Action<Exception> onError)
        {
            var request = WebRequest.CreateHttp(url);
            setup(request);
            this.Sent.Add(Tuple.Create(content, url, request));
        }

        /// <summary>
        /// The methods these tests do not use throw NotSupportedException, which fails any test
        /// that reaches them.
        /// </summary>
        public void FetchUrlAndDeserializeTo<T>(Uri url, Action<string, T> onResult) where T : class => throw new NotSupportedException();

        public void FetchUrlAndDeserializeTo<T>(Uri url, Action<string, T> onResult, Action<Exception> onError, bool navigate) where T : class => throw new NotSupportedException();

        public void FetchUrlAndDeserializeTo<T>(Uri url, string authHeader, Action<string, T> onResult) where T : class => throw new NotSupportedException();

        public void FetchUrlAndDeserializeTo<T>(Uri url, string authHeader, Action<string, T> onResult, bool navigate) where T : class => throw new NotSupportedException();

        public void FetchUrlAndDeserializeTo<T>(Uri url, string authHeader, Action<string, T> onResult, Action<Exception> onError, bool navigate) where T : class => throw new NotSupportedException();

        public void FetchImageStream(Uri imageUri, Action<Stream> onResult, bool navigate) => throw new NotSupportedException();

        public void PutContentToUrl(string content, Uri url, Action<bool, string> onResult) => throw new NotSupportedException();

        public void PutContentToUrl(string content, Uri url, string authHeader, Action<bool, string> onResult) => throw new NotSupportedException();
    }
}
