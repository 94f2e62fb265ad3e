/*
 * Declares HTTP helpers that return nothing and hand their results to callbacks. They fetch a URL
 * and deserialize it to a reference type T, fetch raw text or an image stream, PUT content, or run
 * a request whose HttpWebRequest properties the caller sets. Overloads add an auth header, a
 * failure callback, and a flag for whether a web exception should navigate to an error page.
 */
using System;
using System.IO;
using System.Net;

namespace Microsoft.Xbox.Samples.Video.Common.Network
{
    public interface INetworkWebRequestMaker
    {
        /// <summary>
        /// Simplest deserializing form, with no auth header, failure callback or navigation flag;
        /// the success callback gets a string along with the T instance.
        /// </summary>
        void FetchUrlAndDeserializeTo<T>(
            Uri url, 
            Action<string, T> actionToInvokeWhenResultIsAvailable) where T : class;

        /// <summary>
        /// Adds a failure callback and a flag choosing whether a web exception navigates to the
        /// error page.
        /// </summary>
        void FetchUrlAndDeserializeTo<T>(
            Uri url,
            Action<string, T> actionToInvokeWhenResultIsAvailable,
            Action<Exception> actionToInvokeWhenFetchFails,
            bool navigateToErrorPageOnWebException) where T : class;

        /// <summary>
        /// Sends the given auth header with the request; success callback only.
        /// </summary>
        void FetchUrlAndDeserializeTo<T>(
            Uri url,
            string authHeader,
            Action<string, T> actionToInvokeWhenResultIsAvailable) where T : class;

        void FetchUrlAndDeserializeTo<T>(
            Uri url,
            string authHeader,
            Action<string, T> actionToInvokeWhenResultIsAvailable,
            bool navigateToErrorPageOnWebException) where T : class;

        /// <summary>
        /// Fullest deserializing form: it combines the auth header, the failure callback and the
        /// navigation flag.
        /// </summary>
        void FetchUrlAndDeserializeTo<T>(
            Uri url,
            string authHeader,
            Action<string, T> actionToInvokeWhenResultIsAvailable,
            Action<Exception> actionToInvokeWhenFetchFails,
            bool navigateToErrorPageOnWebException) where T : class;

        /// <summary>
        /// Only member that delivers a Stream; it has no auth header and no failure callback.
        /// </summary>
        void FetchImageStream(
            Uri imageIri,
            Action<Stream> actionToInvokeWhenResultIsAvailable,
            bool navigateToErrorPageOnWebException);
        void FetchUrl(
            Uri url,
            Action<string> actionToInvokeWhenResultIsAvailable,
            bool navigateToErrorPageOnWebException);

        /// <summary>
        /// Splits the outcome into onSuccess with the text and onError with the exception; it has
        /// no navigation flag.
        /// </summary>
        void FetchUrl(
            Uri url, 
            Action<string> onSuccess, 
            Action<Exception> onError);

        /// <summary>
        /// Reports the outcome to one callback as a bool and a string, with no separate error
        /// callback.
        /// </summary>
        void PutContentToUrl(
            string content,
            Uri url,
            Action<bool, string> actionToInvokeWhenResultIsAvailable);

        void PutContentToUrl(
            string content,
            Uri url,
            string authHeader,
            Action<bool, string> actionToInvokeWhenResultIsAvailable);

        /// <summary>
        /// Most general form: setupWebRequestPropertiesAction lets the caller set request
        /// properties, in place of fixed url and auth header parameters.
        /// </summary>
        void HandleWebRequest(
            string content,
            Uri url,
            Action<HttpWebRequest> setupWebRequestPropertiesAction,
            Action<bool, string> onSuccess,
            Action<Exception> onError);
    }
}
