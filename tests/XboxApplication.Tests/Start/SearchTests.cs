/*
 * Drives the search pivot with scripted input and checks the results page, the discovery analytics
 * line, and that the query comes back from the history. A ConcurrentQueue collects API lines while
 * the app runs.
 */
using System.Collections.Concurrent;
using Xunit;

namespace XboxApplication.Tests.Start
{
    public class SearchTests
    {
        [Fact]
        public void SearchPivotSearchesStreamsAndKeepsTheQueryInTheHistory()
        {
            using (var app = new AppSession("Alice"))
            {
                var apiLines = new ConcurrentQueue<string>();
                app.Api.LineWritten += apiLines.Enqueue;

                // "a" passes the start page, "lb" and "down" reach the search entry, and "text
                // dragon" types the query.
                var screen = app.Run("a", "lb", "down", "a", "text dragon");
                Assert.Contains("page: /Microsoft/Xbox/Samples/Video/UI/Search/SearchView.xaml", screen);
                Assert.Contains("text: Results for \"dragon\"", screen);
                Assert.Contains("text: 3 items", screen);
                Assert.Contains("text: EmberWyrm", screen);
                Assert.Contains("text: 18423 viewers", screen);
                Assert.Contains(apiLines, line => line.Contains("\"event\":\"discovery\"") && line.Contains("\"action\":\"search\""));

                // "y" twice brings focus back to the text box still holding the query.
                screen = app.Run("down", "y", "y");
                Assert.Contains("focus: TextBox  \"dragon\"", screen);

                screen = app.Run("b", "down");
                Assert.Contains("focus: Button  \"dragon\"", screen);

                screen = app.Run("a");
                // Opening the query from the history adds a _state query string to the page
                // address.
                Assert.Contains("page: /Microsoft/Xbox/Samples/Video/UI/Search/SearchView.xaml?_state=", screen);
                Assert.Contains("text: Results for \"dragon\"", screen);
            }
        }
    }
}
