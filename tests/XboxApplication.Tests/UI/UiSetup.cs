using System;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.UI;
using XboxPlatform;

namespace XboxApplication.Tests.UI
{
    /// <summary>
    /// The application with the view model locator as its "Locator" resource, a fresh console and
    /// dispatcher, and each of the app's interfaces registered with its one implementation.
    /// </summary>
    internal static class UiSetup
    {
        public static void Reset()
        {
            if (Application.Current == null)
            {
                new Application();
            }

            Application.Current.Resources["Locator"] = new ViewModelLocator();
            Localization.InitializeCultureInfo("en-us");
            ConsoleShell.Reset();
            Deployment.Current.Dispatcher.AttachToCurrentThread();
            Messenger.Reset();
            IoC.Clear();
            IoC.Register<IMessenger>(Messenger.Default);
            var types = typeof(CoreView).Assembly.GetTypes();
            foreach (var contract in types.Where(t => t.IsInterface))
            {
                var implementations = types.Where(t => t.IsClass && !t.IsAbstract && contract.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null).ToList();
                if (implementations.Count == 1)
                {
                    IoC.Register(contract, implementations[0]);
                }
            }

            IoC.DeclareReady();
        }
    }
}
