/*
 * Exercises three helpers of the app's common library: a value holder with a lifetime, a
 * reflective merge of one object into another, and an image fetch from the local web API
 * replacement. The constructor makes sure an Application exists and attaches the deployment
 * dispatcher to the test thread, since the lifetime test advances that dispatcher's clock and runs
 * its queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.Merge;
using Microsoft.Xbox.Samples.Video.Common.Network;
using VideoApi;
using Xunit;

namespace XboxApplication.Tests.Common
{
    public class CommonHelperTests
    {
        public CommonHelperTests()
        {
            if (Application.Current == null)
            {
                new Application();
            }

            Deployment.Current.Dispatcher.AttachToCurrentThread();
        }

        [Fact]
        public void ExpirableDataKeepsDataForItsLifetimeFromTheSet()
        {
            var kept = new ExpirableData<string>();
            kept.Data = "forever";
            Assert.Equal("forever", kept.Data);

            // Set just before the lifetime counted from construction ends.
            var fresh = new ExpirableData<string>(TimeSpan.FromMinutes(1));
            fresh.Data = "fresh";
            Deployment.Current.Dispatcher.Advance(TimeSpan.FromMinutes(2));
            // RunOne is called until it returns false, so everything queued and due after the
            // two-minute advance has run before the value is read.
            while (Deployment.Current.Dispatcher.RunOne())
            {
            }

            Assert.Equal("fresh", fresh.Data);
        }

        public class Item
        {
            public object Value { get; set; }

            public List<string> Names { get; set; }
        }

        [Fact]
        public void MergeCopiesPlainValuesAndMergesListsInPlace()
        {
            var names = new List<string> { "a" };
            var old = new Item { Value = 1, Names = names };

            // Value is replaced even though its type changes from int to string, while Names keeps
            // the old list object and its content becomes exactly the incoming one, ["b"], not
            // ["a", "b"].
            old.Merge(new Item { Value = "two", Names = new List<string> { "b" } });

            Assert.Equal("two", old.Value);
            Assert.Same(names, old.Names);
            Assert.Equal(new[] { "b" }, names);
        }

        [Fact]
        public void FetchedImageReachesTheCallbackReadable()
        {
            using (var api = VideoApiServer.StartOnFreePort())
            using (var fetched = new ManualResetEventSlim())
            {
                api.Output = null;
                byte[] bytes = null;

                new NetworkWebRequestMaker().FetchImageStream(new Uri(api.BaseAddress, "logo.png"), stream =>
                {
                    // The callback reads at most eight bytes; an unreadable stream leaves bytes
                    // null, which fails the comparison below.
                    bytes = stream.CanRead ? new BinaryReader(stream).ReadBytes(8) : null;
                    fetched.Set();
                }, false);

                // The callback may run on another thread, so the test blocks on the event for up
                // to ten seconds before it checks bytes.
                Assert.True(fetched.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, bytes);
            }
        }
    }
}
