/*
 * Turns an exception into a notice and sends it: LogExceptionToAirbrake serializes what
 * CreateNotice builds through the injected serializer and hands the XML to the injected web
 * request maker. Both injected properties must be set before logging. CreateNotice is static and
 * reads only the Settings.Airbrake values, so a notice can be built without an instance.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Common.Network;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using SharpBrake;
using SharpBrake.Serialization;

namespace TalvaNor.Services.Logging
{
    /// <summary>
    /// Reports each exception that the Logger hands over as an error-report notice, posted as XML
    /// to the error-report endpoint. The answer and any failure are ignored, so reporting never
    /// reports itself.
    /// </summary>
    public class AirbrakeExceptionLoggingService : IExceptionLoggingService
    {
        [Inject]
        public INetworkWebRequestMaker NetworkWebRequestMaker { get; set; }

        [Inject]
        public ISerialization Serialization { get; set; }

        public void LogExceptionToAirbrake(Exception exception, string extraMessage)
        {
            // The exception must not be null, because CreateNotice reads its members directly.
            var xml = Serialization.Serialize(CreateNotice(exception, extraMessage));
            NetworkWebRequestMaker.HandleWebRequest(
                xml,
                Settings.Airbrake.LoggingUrl,
                request =>
                {
                    // The request is set up as an XML POST in this callback, before the request
                    // maker uses it.
                    request.Method = "POST";
                    request.ContentType = "text/xml";
                },
                (success, response) => { },
                error => { });
        }

        /// <summary>
        /// Builds the notice: the project key, the error with its class, message and stack lines,
        /// the throwing method and the extra message, and the environment with the app version.
        /// </summary>
        public static AirbrakeNotice CreateNotice(Exception exception, string extraMessage)
        {
            var configuration = new AirbrakeConfiguration(Settings.Airbrake.ProjectApiKey, Settings.Airbrake.Environment, Settings.Airbrake.AppVersion);

            var error = Activator.CreateInstance<AirbrakeError>();
            // TargetSite is null for an exception that was never thrown; the request below then
            // leaves its controller and action null.
            error.CatchingMethod = exception.TargetSite;
            error.Class = exception.GetType().FullName;
            // For example, an InvalidOperationException with the message "Bad state" gives
            // "InvalidOperationException: Bad state".
            error.Message = exception.GetType().Name + ": " + exception.Message;
            // GetFrames can return null, so an empty array takes its place. Frames with no method
            // are dropped because their method names are read below. Without a file name, the
            // declaring type's full name fills the file field, and the line number is 0.
            error.Backtrace = (new StackTrace(exception, true).GetFrames() ?? new StackFrame[0])
                .Where(frame => frame.GetMethod() != null)
                .Select(frame => new AirbrakeTraceLine(frame.GetFileName() ?? frame.GetMethod().DeclaringType.FullName, frame.GetFileLineNumber())
                {
                    Method = frame.GetMethod().DeclaringType.FullName + "." + frame.GetMethod().Name
                })
                .ToArray();

            // Params stays null when there is no extra message, so no variable is added.
            var request = new AirbrakeRequest((string)null, error.CatchingMethod == null ? null : error.CatchingMethod.DeclaringType.FullName)
            {
                Action = error.CatchingMethod == null ? null : error.CatchingMethod.Name,
                Params = extraMessage == null ? null : new[] { new AirbrakeVar("extraMessage", extraMessage) }
            };

            return new AirbrakeNotice("2.0")
            {
                ApiKey = configuration.ApiKey,
                Notifier = new AirbrakeNotifier { Name = "SharpBrake" },
                Error = error,
                Request = request,
                ServerEnvironment = new AirbrakeServerEnvironment
                {
                    EnvironmentName = configuration.EnvironmentName,
                    AppVersion = configuration.AppVersion
                }
            };
        }
    }
}
