// The control library's example: shows each of its sample pages as the root of the shell
// stand-in, lets the page settle (its sample data arrives on a timer) and prints the screen.
//   dotnet run --project stubs/ControlSamples
using System;
using System.Windows;
using Microsoft.Xbox.Samples.Video.Controls;
using Microsoft.Xbox.Samples.Video.Controls.Samples;
using XboxHost;

namespace ControlSamples
{
    public static class Program
    {
        public static void Main()
        {
            using (var shell = new Shell())
            {
                Deployment.Current.Dispatcher.AttachToCurrentThread();
                var application = new Application();
                var pages = new Func<UIElement>[] { () => new MasterPageSamples(), () => new ParentalRatingSamples(), () => new QuickJumpSamples(), () => new TenGridSamples() };
                foreach (var page in pages)
                {
                    application.RootVisual = page();
                    shell.WaitIdle();
                    Console.WriteLine(shell.Screen());
                    Console.WriteLine();
                }
            }
        }
    }
}
