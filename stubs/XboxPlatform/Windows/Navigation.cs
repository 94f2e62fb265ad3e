// Stands in for the console's XAML runtime: page navigation. A frame finds the page whose XAML
// path the URI names, fills its query string, keeps a back stack and caches pages that ask for it.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New,
        Back,
        Forward,
        Refresh
    }

    public enum NavigationCacheMode
    {
        Disabled,
        Required,
        Enabled
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            this.QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            this.Content = content;
            this.Uri = uri;
            this.NavigationMode = mode;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public sealed class NavigatingCancelEventArgs : EventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            this.Uri = uri;
            this.NavigationMode = mode;
        }

        public bool Cancel { get; set; }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }
}

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        public NavigationContext NavigationContext { get; internal set; }

        public NavigationCacheMode NavigationCacheMode { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        internal void RaiseNavigatedTo(NavigationEventArgs e)
        {
            this.OnNavigatedTo(e);
        }

        internal void RaiseNavigatedFrom(NavigationEventArgs e)
        {
            this.OnNavigatedFrom(e);
        }

        internal void RaiseNavigatingFrom(NavigatingCancelEventArgs e)
        {
            this.OnNavigatingFrom(e);
        }
    }

    public class Frame : ContentControl
    {
        private readonly Stack<Uri> backStack = new Stack<Uri>();
        private readonly Dictionary<string, Page> cache = new Dictionary<string, Page>();

        public Frame()
        {
            this.IsTabStop = false;
        }

        public Uri CurrentSource { get; private set; }

        public bool CanGoBack
        {
            get { return this.backStack.Count > 0; }
        }

        public event NavigatedEventHandler Navigated;

        public event NavigatingCancelEventHandler Navigating;

        /// <summary>
        /// Navigation completes on the dispatcher, after the caller returns.
        /// </summary>
        public bool Navigate(Uri source)
        {
            this.Dispatcher.BeginInvoke(new Action(() => this.NavigateCore(source, NavigationMode.New)));
            return true;
        }

        /// <summary>
        /// This stub navigates back at once, before GoBack returns, while the platform's frame
        /// completes back navigation later, as Navigate does here.
        /// </summary>
        public void GoBack()
        {
            if (!this.CanGoBack)
            {
                throw new InvalidOperationException("No entry in the back stack");
            }

            var source = this.backStack.Pop();
            this.NavigateCore(source, NavigationMode.Back);
        }

        private void NavigateCore(Uri source, NavigationMode mode)
        {
            var navigating = new NavigatingCancelEventArgs(source, mode);
            var current = this.Content as Page;
            if (current != null)
            {
                current.RaiseNavigatingFrom(navigating);
            }

            if (!navigating.Cancel && this.Navigating != null)
            {
                this.Navigating(this, navigating);
            }

            if (navigating.Cancel)
            {
                if (mode == NavigationMode.Back)
                {
                    this.backStack.Push(source);
                }

                return;
            }

            var page = this.GetPage(source);

            if (mode == NavigationMode.New && this.CurrentSource != null)
            {
                this.backStack.Push(this.CurrentSource);
            }

            var args = new NavigationEventArgs(page, source, mode);
            if (current != null)
            {
                current.RaiseNavigatedFrom(args);
            }

            this.CurrentSource = source;
            page.NavigationContext = new NavigationContext(ParseQuery(source));
            this.Content = page;
            page.RaiseNavigatedTo(args);
            if (this.Navigated != null)
            {
                this.Navigated(this, args);
            }
        }

        private Page GetPage(Uri source)
        {
            Page page;
            var key = source.OriginalString;
            if (this.cache.TryGetValue(key, out page))
            {
                return page;
            }

            var path = source.OriginalString.Split('?')[0];
            var type = XamlLoader.FindClassForXaml(path);
            if (type == null)
            {
                throw new InvalidOperationException("No page for " + source);
            }

            page = (Page)Activator.CreateInstance(type);
            // Required and Enabled are treated alike in this stub, so a cached page is kept for as
            // long as the frame lives; the platform may drop Enabled pages once its cache size is
            // exceeded, and it only keeps Required pages without limit.
            if (page.NavigationCacheMode != NavigationCacheMode.Disabled)
            {
                this.cache[key] = page;
            }

            return page;
        }

        private static IDictionary<string, string> ParseQuery(Uri source)
        {
            var result = new Dictionary<string, string>();
            var parts = source.OriginalString.Split(new[] { '?' }, 2);
            if (parts.Length < 2)
            {
                return result;
            }

            foreach (var pair in parts[1].Split('&').Where(p => p.Length > 0))
            {
                var keyValue = pair.Split(new[] { '=' }, 2);
                result[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : string.Empty;
            }

            return result;
        }
    }
}
