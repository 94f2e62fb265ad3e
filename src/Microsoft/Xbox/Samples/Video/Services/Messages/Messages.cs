using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xna.Framework;
using System;
using System.Collections;

namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    /// <summary>
    /// Tells the PageNavigationService to open the MorePageView
    /// </summary>
    public class OpenMoreViewMessage : MessageBase
    {
        /// <summary>
        /// The private setter keeps the page data fixed once the message is built; receivers only
        /// read it.
        /// </summary>
        public OpenMoreViewMessage(MorePageData morePageData)
        {
            MorePageData = morePageData;
        }

        public MorePageData MorePageData { get; private set; }

    }

    /// <summary>
    /// Tells the PageNavigationManager to go to the specified page
    /// </summary>
    public class NavigateToMessage : MessageBase
    {
        public NavigateToMessage(Uri pageSourceUri)
        {
            PageSourceUri = pageSourceUri;
        }

        /// <summary>
        /// Data is handed to the target page; the one-argument constructor leaves it null.
        /// </summary>
        public NavigateToMessage(Uri pageSourceUri, object data)
        {
            PageSourceUri = pageSourceUri;
            Data = data;
        }

        public Uri PageSourceUri { get; set; }

        public object Data { get; set; }
    }

    public class XboxLiveUserSignedOutMessage : MessageBase
    {
        /// <summary>
        /// The player index travels with the gamer tag, so a receiver can tell which controller's
        /// user signed out.
        /// </summary>
        public XboxLiveUserSignedOutMessage(string gamerTag, PlayerIndex playerIndex)
        {
            GamerTag = gamerTag;
            PlayerIndex = playerIndex;
        }

        public string GamerTag { get; set; }
        public PlayerIndex PlayerIndex { get; set; }
    }

    public class XboxLiveUserSignedInMessage : MessageBase
    {
        public XboxLiveUserSignedInMessage(string gamerTag, PlayerIndex playerIndex)
        {
            GamerTag = gamerTag;
            PlayerIndex = playerIndex;
        }

        public string GamerTag { get; set; }
        public PlayerIndex PlayerIndex { get; set; }
    }

    /// <summary>
    /// Tells the navigation service to go back the given number of pages (one by default).
    /// </summary>
    public class NavigateBackMessage : MessageBase
    {
        public NavigateBackMessage()
        {
            Steps = 1;
        }

        public NavigateBackMessage(int steps)
        {
            Steps = steps;
        }

        public int Steps { get; set; }
    }

    /// <summary>
    /// Sent just before the frame leaves the current page.
    /// </summary>
    public class NavigatingMessage : MessageBase
    {
    }

    /// <summary>
    /// The title and the whole list that the more overflow page shows.
    /// </summary>
    public class MorePageData
    {
        public string MoreOverflowTitle { get; set; }

        public IList List { get; set; }
    }
}
