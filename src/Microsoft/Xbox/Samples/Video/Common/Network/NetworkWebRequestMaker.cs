using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Exceptions;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Microsoft.Xbox.Samples.Video.Common.Network
{
    /// <summary>
    /// An object that handles various kinds of web requests.
    /// </summary>
    public class NetworkWebRequestMaker : INetworkWebRequestMaker
    {
        /// <summary>
        /// Gets or sets the serialization used for responses.
        /// </summary>
        /// <value>The serialization used for responses.</value>
        /// <remarks>Dependency injection.</remarks>
        [Inject]
        public ISerialization XmlSerialization { get; set; }

        /// <summary>
        /// Gets or sets the authenticated user repository.
        /// </summary>
        /// <value>The authenticated user repository.</value>
        /// <remarks>Dependency injection.</remarks>
        [Inject]
        public IAuthenticatedUserRepository AuthenticatedUserRepository { get; set; }

        /// <summary>
        /// Fetches the URL and deserializes the XML to a certain type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="url">The URL to request.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        public void FetchUrlAndDeserializeTo<T>(Uri url, Action<string, T> actionToInvokeWhenResultIsAvailable) where T : class
        {
            // Uses the signed-in user's app token; this throws a NullReferenceException if there
            // is no authenticated user, so use an overload with an explicit authHeader in that
            // case.
            this.FetchUrlAndDeserializeToImpl(url, this.AuthenticatedUserRepository.AuthenticatedUser.AppToken,
                actionToInvokeWhenResultIsAvailable, null, true);
        }

        /// <summary>
        /// Fetches the URL and deserializes the XML to a certain type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="url">The URL to request.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        public void FetchUrlAndDeserializeTo<T>(Uri url, Action<string, T> actionToInvokeWhenResultIsAvailable, Action<Exception> actionToInvokeWhenFetchFails, bool navigateToErrorPageOnWebException) where T : class
        {
            this.FetchUrlAndDeserializeToImpl(url, this.AuthenticatedUserRepository.AuthenticatedUser.AppToken,
                actionToInvokeWhenResultIsAvailable, actionToInvokeWhenFetchFails, navigateToErrorPageOnWebException);
        }

        /// <summary>
        /// Fetches the URL and deserializes the XML to a certain type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="url">The URL to request.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        public void FetchUrlAndDeserializeTo<T>(Uri url, string authHeader, Action<string, T> actionToInvokeWhenResultIsAvailable) where T : class
        {
            // With these defaults a failure has no callback and always navigates to the error
            // page.
            this.FetchUrlAndDeserializeToImpl(url, authHeader, actionToInvokeWhenResultIsAvailable, null, true);
        }

        /// <summary>
        /// Fetches the URL and deserializes the XML to a certain type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="url">The URL to request.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        public void FetchUrlAndDeserializeTo<T>(Uri url, string authHeader, Action<string, T> actionToInvokeWhenResultIsAvailable, bool navigateToErrorPageOnWebException) where T : class
        {
            this.FetchUrlAndDeserializeToImpl(url, authHeader, actionToInvokeWhenResultIsAvailable, null, navigateToErrorPageOnWebException);
        }

        /// <summary>
        /// Fetches the URL and deserializes the XML to a certain type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="url">The URL to request.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        public void FetchUrlAndDeserializeTo<T>(Uri url, string authHeader, Action<string, T> actionToInvokeWhenResultIsAvailable, Action<Exception> actionToInvokeWhenFetchFails, bool navigateToErrorPageOnWebException) where T : class
        {
            this.FetchUrlAndDeserializeToImpl(url, authHeader, actionToInvokeWhenResultIsAvailable, actionToInvokeWhenFetchFails, navigateToErrorPageOnWebException);
        }

        /// <summary>
        /// Fetches the URL and deserializes the XML to a certain type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize to.</typeparam>
        /// <param name="url">The URL to request.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        private void FetchUrlAndDeserializeToImpl<T>(Uri url, string authHeader, Action<string, T> actionToInvokeWhenResultIsAvailable, Action<Exception> onError, bool navigateToErrorPageOnWebException)
            where T : class
        {
            // URL is already escaped.
            if (Settings.DataProviderImplementation.Equals(DataProviderImplementation.Cms) && !url.UserEscaped)
            {
                // Only for the Cms data provider, and only when the Uri was not built as already
                // escaped, so a pre-escaped Uri is not escaped twice.
                url = new Uri(Uri.EscapeUriString(url.OriginalString));
            }

            var webRequest = WebRequest.CreateHttp(Settings.ToServiceUri(url));
            // Sent as given; a null header here sets the Authorization header to null.
            webRequest.Headers[HttpRequestHeader.Authorization] = authHeader;

            // The response is read on a new background thread, so the result and error callbacks
            // never run on the UI thread and must dispatch any UI work themselves.
            webRequest.BeginGetResponse(asyncResult =>
                                            ThreadHelper.CreateBackgroundThread(() =>
                                        {
                                            try
                                            {
                                                using (var response = webRequest.EndGetResponse(asyncResult))
                                                using (var stream = response.GetResponseStream())
                                                {
                                                    string resultString = stream.ReadString();

                                                    // A deserialization failure, and an exception thrown
                                                    // by the result callback itself, land in the same
                                                    // catch as network errors.
                                                    var result = this.XmlSerialization.Deserialize<T>(resultString);
                                                    actionToInvokeWhenResultIsAvailable(resultString, result);
                                                } 
                                        }
                                            catch (Exception exception)
                                            {
                                                // Logs, calls onError when given, then sends the
                                                // error-page message if asked; with the defaults
                                                // that means a failed fetch always navigates.
                                                StandardErrorHandler(true, url, exception, onError, navigateToErrorPageOnWebException);
                                            }

                                        }),
                                        null);

        }

        /// <summary>
        /// Fetches the image IRI as a stream.
        /// </summary>
        /// <param name="imageIri">The image IRI.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        public void FetchImageStream(Uri imageIri, Action<Stream> actionToInvokeWhenResultIsAvailable, bool navigateToErrorPageOnWebException)
        {
            // imageIri URL is already escaped.
            if (Settings.DataProviderImplementation.Equals(DataProviderImplementation.Cms) && !imageIri.UserEscaped)
            {
                imageIri = new Uri(Uri.EscapeUriString(imageIri.OriginalString));
            }

            // No Authorization header is set for images.
            var webRequest = WebRequest.CreateHttp(Settings.ToServiceUri(imageIri));

            webRequest.BeginGetResponse(asyncResult =>
                                            ThreadHelper.CreateBackgroundThread(() =>
                                        {
                                            try
                                            {
                                                using (var response = webRequest.EndGetResponse(asyncResult))
                                                using (var webResponseStream = response.GetResponseStream())
                                                {
                                                    var outputStream = new MemoryStream();
                                                    var outputBinaryReader = new BinaryReader(webResponseStream);

                                                    var outputBinaryWriter = new BinaryWriter(outputStream);

                                                    // Copies one byte at a time until the reader hits
                                                    // the end of the response, which ends the loop
                                                    // through EndOfStreamException.
                                                    while (true)
                                                    {
                                                        // The end of the file is reached.
                                                        try
                                                        {
                                                            outputBinaryWriter.Write(outputBinaryReader.ReadByte());
                                                        }
                                                        catch (EndOfStreamException)
                                                        {
                                                            break;
                                                        }
                                                    }

                                                    webResponseStream.Close();
                                                    outputBinaryReader.Close();
                                                    outputStream.Position = 0;

                                                    actionToInvokeWhenResultIsAvailable(outputStream);
                                                }
                                            }
                                            catch (Exception exception)
                                            {
                                                // Image failures have no caller callback; the only
                                                // outcome besides the log is the optional error
                                                // page.
                                                StandardErrorHandler(true, imageIri, exception, null, navigateToErrorPageOnWebException);
                                            }

                                        }),
                                        null);

        }

        /// <summary>
        /// Fetches the URL as a string.
        /// </summary>
        /// <param name="url">The URL to request.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action to perform with the result.</param>
        public void FetchUrl(Uri url, Action<string> actionToInvokeWhenResultIsAvailable, bool navigateToErrorPageOnWebException)
        {
            // logError is false because the overload below already logs before calling onError, so
            // each failure is logged once.
            this.FetchUrl(url, actionToInvokeWhenResultIsAvailable, (ex) => StandardErrorHandler(false, url, ex, null, navigateToErrorPageOnWebException));
        }

        /// <summary>
        /// Fetches the URL as a string.
        /// </summary>
        /// <param name="url">The URL to request.</param>
        /// <param name="onSuccess">Gives the string content of the web request</param>
        public void FetchUrl(Uri url, Action<string> onSuccess, Action<Exception> onError)
        {
            // URL is already escaped.
            if (Settings.DataProviderImplementation.Equals(DataProviderImplementation.Cms) && !url.UserEscaped)
            {
                // Same escaping rule as the other request methods: Cms provider and not already
                // escaped.
                url = new Uri(Uri.EscapeUriString(url.OriginalString));
            }

            var webRequest = WebRequest.CreateHttp(Settings.ToServiceUri(url));

            // Requests to this host ask for a specific versioned JSON media type through Accept.
            if (url.OriginalString.StartsWith("https://api.twitch.tv"))
            {
                webRequest.Accept = "application/vnd.talvanor.v2+json";
            }
            // some Url calls, eg image, don't have an authenticated user
            if (this.AuthenticatedUserRepository.AuthenticatedUser != null)
            {
                // The header is added only when someone is signed in; anonymous calls go out
                // without Authorization.
                webRequest.Headers[HttpRequestHeader.Authorization] = this.AuthenticatedUserRepository.AuthenticatedUser.AppToken;
            }

            webRequest.BeginGetResponse(asyncResult =>
                                            ThreadHelper.CreateBackgroundThread(() =>
                                        {
                                            try
                                            {
                                                using (var response = webRequest.EndGetResponse(asyncResult))
                                                using (var stream = response.GetResponseStream())
                                                {
                                                    string resultString = stream.ReadString();

                                                    onSuccess(resultString);
                                                }
                                            }
                                            catch (Exception exception)
                                            {
                                                // Every failure is logged here, before onError,
                                                // which must not be null or this catch throws on the
                                                // background thread.
                                                LogException(url, exception);
                                                onError(exception);
                                            }
                                        }),
                                        null);

        }

        /// <summary>
        /// Puts the content to a url.
        /// </summary>
        /// <param name="content">The content to put.</param>
        /// <param name="url">The url to put to.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action taking a bool that's true when successfully accepted.</param>
        public void PutContentToUrl(string content, Uri url, Action<bool, string> actionToInvokeWhenResultIsAvailable)
        {
            // User might be null for the Publish web call with no authenticated user, ie vanilla gameclip uploads.
            var authHeader = this.AuthenticatedUserRepository.AuthenticatedUser != null 
                                        ? this.AuthenticatedUserRepository.AuthenticatedUser.AppToken
                                        : null;

            // A null header means PutContentToUrlImpl sends no Authorization header at all.
            this.PutContentToUrlImpl(content, url, authHeader, actionToInvokeWhenResultIsAvailable);
        }

        /// <summary>
        /// Puts the content to a url.
        /// </summary>
        /// <param name="content">The content to put.</param>
        /// <param name="url">The url to put to.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action taking a bool that's true when successfully accepted.</param>
        public void PutContentToUrl(string content, Uri url, string authHeader, Action<bool, string> actionToInvokeWhenResultIsAvailable)
        {
            this.PutContentToUrlImpl(content, url, authHeader, actionToInvokeWhenResultIsAvailable);
        }

        /// <summary>
        /// Puts the content to a url.
        /// </summary>
        /// <param name="content">The content to put.</param>
        /// <param name="url">The url to put to.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">The action taking a bool that's true when successfully accepted.</param>
        private void PutContentToUrlImpl(string content, Uri url, string authHeader, Action<bool, string> actionToInvokeWhenResultIsAvailable)
        {
            // URL is already escaped.
            if (Settings.DataProviderImplementation.Equals(DataProviderImplementation.Cms) && !url.UserEscaped)
            {
                url = new Uri(Uri.EscapeUriString(url.OriginalString));
            }

            Action<HttpWebRequest> setupRequestPropertiesAction = webRequest =>
            {
                webRequest.Method = "PUT";

                if (authHeader != null)
                {
                    webRequest.Headers[HttpRequestHeader.Authorization] = authHeader;
                }

                webRequest.ContentType = "text/plain";

            };

            // PUT failures are logged but never navigate to the error page and have no caller
            // error callback.
            this.HandleWebRequest(content, url, setupRequestPropertiesAction, actionToInvokeWhenResultIsAvailable, (ex) => StandardErrorHandler(true, url, ex, null, false));
        }


        /// <summary>
        /// Generic method for handling a web request with a response.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="url">The URL.</param>
        /// <param name="setupWebRequestPropertiesAction">The action to perform to setup the web request.</param>
        /// <param name="onSuccess">The action to perform when the web request is a success.</param>
        /// <param name="onError">The action to perform when there is an error.</param>
        public void HandleWebRequest(string content, Uri url, Action<HttpWebRequest> setupWebRequestPropertiesAction, Action<bool, string> onSuccess, Action<Exception> onError)
        {
            // Validate
            if (content == null)
            {
                // Argument checks happen before any request is created, so these throw
                // synchronously to the caller, not through onError.
                throw new ArgumentNullException("content");
            }
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            if (setupWebRequestPropertiesAction == null)
            {
                throw new ArgumentNullException("setupWebRequestPropertiesAction");
            }

            // Create the initial request.
            var webRequest = WebRequest.CreateHttp(Settings.ToServiceUri(url));

            // Prepare the request with the given action.
            setupWebRequestPropertiesAction(webRequest);

            // Start the requeswt.
            webRequest.BeginGetRequestStream(requestResult =>
            {
                try
                {
                    using (var stream = webRequest.EndGetRequestStream(requestResult))
                    {
                        // The body is always UTF-8 encoded.
                        var bytes = Encoding.UTF8.GetBytes(content);
                        stream.Write(bytes, 0, bytes.Length);
                    }

                    // get response
                    webRequest.BeginGetResponse(responseResult =>
                        ThreadHelper.CreateBackgroundThread(() =>
                   {
                       try
                       {
                           // HttpWebRequest throws a WebException for error statuses such as 404
                           // or 500, so those reach onError; onSuccess gets false only for other
                           // statuses, e.g. 201 Created.
                           using (var response = webRequest.EndGetResponse(responseResult) as HttpWebResponse)
                           using (var responseStream = response.GetResponseStream())
                           using (var reader = new StreamReader(responseStream))
                           {
                               var text = reader.ReadToEnd();
                               bool statusOk = response.StatusCode == HttpStatusCode.OK;
                               onSuccess(statusOk, text);
                           }
                       }
                       catch (Exception exception)
                       {
                           // onError is optional here; with null, failures are dropped silently.
                           if (onError != null)
                           {
                               onError(exception);
                           }
                       }
                   }), null);
                }
                catch (Exception exception)
                {
                    if (onError != null)
                    {
                        onError(exception);
                    }
                }

            }, null);
        }

        /// <summary>
        /// Standards the error handler.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="ex">The ex.</param>
        public static void StandardErrorHandler(Uri url, Exception ex, Action<Exception> onError = null)
        {
            // Public entry that always logs and always navigates to the error page.
            StandardErrorHandler(true, url, ex, onError, true);
        }

        /// <summary>
        /// Standards the error handler.
        /// </summary>
        /// <param name="logError">If set to <c>true</c> [log error].</param>
        /// <param name="url">The URL.</param>
        /// <param name="ex">The ex.</param>
        private static void StandardErrorHandler(bool logError, Uri url, Exception ex, Action<Exception> onError, bool navigateToErrorPageOnWebException)
        {
            if (logError)
            {
                LogException(url, ex);
            }

            // The caller's callback runs before the error-page message, on the same thread as the
            // failure.
            if (onError != null)
            {
                onError(ex);
            }

            if(navigateToErrorPageOnWebException)
            {
                // The same generic server-error title, message and retry/home/exit options are
                // sent whatever the exception was.
                var networkErrorMessage = new NavigateToErrorMessage(new ErrorData
                {
                    Title = Localize.ErrorPromptServerErrorTitle,
                    Message = Localize.ErrorPromptServerErrorMessage,
                    ErrorOptionsProvided = ErrorOptions.RetryHomeOrExitButton
                });
                // Sent through the default Messenger; nothing happens unless some listener has
                // registered for this message type.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(networkErrorMessage);
            }
        }

        /// <summary>
        /// Logs the exception.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="ex">The ex.</param>
        private static void LogException(Uri url, Exception ex)
        {
            // Logs the full Uri, including any query string, together with the exception.
            Logger.Log(ex, string.Format("Error with request to: {0}", url));
        }
    }
}
