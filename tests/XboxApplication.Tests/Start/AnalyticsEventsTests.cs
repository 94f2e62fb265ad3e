/*
 * Checks the analytics lines the app writes through its API during scripted runs. The born event
 * is sent once for the first owner, and a minute-watched event is sent for each minute of playing
 * until the player is left. Received subscribes before the run and returns a list that keeps
 * filling as matching lines arrive.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Xunit;

namespace XboxApplication.Tests.Start
{
    public class AnalyticsEventsTests
    {
        [Fact]
        public void TheFirstOwnerSendsTheBornEventOnce()
        {
            using (var app = new AppSession())
            {
                var born = Received(app, "\"$born\"");
                // Bob signs in after Alice, so a second sign-in must not produce a second born
                // event.
                app.Run("signin Alice", "a", "signin Bob");

                var bornEvent = Assert.Single(born);
                Assert.Matches("\"distinct_id\":\"[0-9a-f]{64}\"", bornEvent);
                Assert.Contains("\"context\":\"app_open\",\"promotional\":\"false\"", bornEvent);
            }
        }

        [Fact]
        public void EachMinuteOfPlayingSendsOneMinuteWatchedUntilThePlayerIsLeft()
        {
            using (var app = new AppSession("Alice"))
            {
                var minutes = Received(app, "\"minute-watched\"");
                app.Run("a", "down", "a", "a");
                // Moves the dispatcher clock forward one minute, and "wait 1" then lets the app
                // handle what fell due.
                Deployment.Current.Dispatcher.Advance(TimeSpan.FromMinutes(1));
                app.Run("wait 1");

                var minute = Assert.Single(minutes);
                Assert.Contains("\"channel\":\"emberwyrm\",\"game\":\"Dragon Realms\",\"promotional\":\"true\"", minute);

                // After "b" leaves the player, another minute passes and the count must stay at
                // one.
                app.Run("b");
                Deployment.Current.Dispatcher.Advance(TimeSpan.FromMinutes(1));
                app.Run("wait 1");
                Assert.Single(minutes);
            }
        }

        /// <summary>
        /// Subscribe before the actions run; a line is kept when it contains the quoted event name,
        /// such as "\"$born\"".
        /// </summary>
        private static List<string> Received(AppSession app, string eventName)
        {
            var lines = new List<string>();
            app.Api.LineWritten += line =>
            {
                if (line.Contains(eventName))
                {
                    // The lock keeps overlapping raises of LineWritten from corrupting the shared
                    // list.
                    lock (lines)
                    {
                        lines.Add(line);
                    }
                }
            };
            return lines;
        }
    }
}
