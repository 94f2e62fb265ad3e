/*
 * Checks the error notice built from a caught exception and how the logging service posts it. The
 * first test serializes the notice and reads back the api key, error class and message, backtrace,
 * request component and action, extra message and environment. The second test swaps in the
 * recording request maker and checks for one POST of XML to the configured logging URL.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using TalvaNor.Services.Logging;
using Xunit;

namespace XboxApplication.Tests.Services
{
    public class ErrorReportTests
    {
        [Fact]
        public void NoticeNamesTheErrorItsStackAndTheEnvironment()
        {
            // The notice is serialized and parsed again, so the assertions see the XML as it would
            // be posted rather than the object.
            var notice = XDocument.Parse(new XmlSerialization().Serialize(AirbrakeExceptionLoggingService.CreateNotice(Thrown(), "while loading"))).Root;

            Assert.Equal(new[] { "notice", "2.0", Settings.Airbrake.ProjectApiKey }, new[] { notice.Name.LocalName, (string)notice.Attribute("version"), (string)notice.Element("api-key") });
            var error = notice.Element("error");
            Assert.Equal("System.InvalidOperationException", (string)error.Element("class"));
            Assert.Equal("InvalidOperationException: boom", (string)error.Element("message"));
            // The exception was thrown and caught inside Thrown, so its stack trace holds that
            // frame, and at least one backtrace line must name it.
            Assert.Contains(error.Element("backtrace").Elements("line"), l => ((string)l.Attribute("method")).EndsWith("ErrorReportTests.Thrown"));
            var request = notice.Element("request");
            // The test expects component and action to come from the throwing method's declaring
            // type and name.
            Assert.Equal(new[] { typeof(ErrorReportTests).FullName, "Thrown" }, new[] { (string)request.Element("component"), (string)request.Element("action") });
            Assert.Equal("while loading", (string)request.Element("params").Elements("var").Single(v => (string)v.Attribute("key") == "extraMessage"));
            var environment = notice.Element("server-environment");
            Assert.Equal(new[] { Settings.Airbrake.Environment, Settings.Airbrake.AppVersion }, new[] { (string)environment.Element("environment-name"), (string)environment.Element("app-version") });
        }

        [Fact]
        public void ReportIsPostedAsXmlToTheErrorReportEndpoint()
        {
            var requests = ServiceTestSetup.Reset();
            var service = new AirbrakeExceptionLoggingService { NetworkWebRequestMaker = requests, Serialization = new XmlSerialization() };

            service.LogExceptionToAirbrake(Thrown(), null);

            var sent = requests.Sent.Single();
            Assert.Equal(Settings.Airbrake.LoggingUrl, sent.Item2);
            Assert.Equal(new[] { "POST", "text/xml" }, new[] { sent.Item3.Method, sent.Item3.ContentType });
            // A null extra message is expected to leave out the params element entirely.
            Assert.Null(XDocument.Parse(sent.Item1).Root.Element("request").Element("params"));
        }

        /// <summary>
        /// Throws and then catches so that the exception carries a real stack trace. An exception
        /// that is only constructed has none.
        /// </summary>
        private static Exception Thrown()
        {
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception exception)
            {
                return exception;
            }
        }
    }
}
