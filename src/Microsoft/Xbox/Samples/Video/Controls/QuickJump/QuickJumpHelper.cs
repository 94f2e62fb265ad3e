namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;

    public static class QuickJumpHelper
    {
        public static AspectRatio GetCurrentAspectRatio
        {
            get
            {
                // Return the current aspect ratio (16:9 vs 4:3) for computing user controls and item layouts.
                // Not completely reliable, as it uses hard-coded logic and therefore requires updating for future devices

                AspectRatio currentAspectRatio = AspectRatio.Unknown;
                var container = Application.Current.RootVisual as FrameworkElement;
                // Before layout the width and height are 0, and the result stays Unknown.
                if (container != null && container.ActualWidth > 0 && container.ActualHeight > 0)
                {
                    // Multiplying by 1000 to ensure effective rounding for the purposes of comparison.
                    int proportion = (int)Math.Floor((container.ActualWidth / container.ActualHeight) * 1000);

                    // 1920/1080 gives 1777.7, floored to 1777. A ratio that is off by even 0.001
                    // falls into Other.
                    if (proportion.Equals((int)Math.Floor(1777.7777777777777)))
                    {
                        // SixteenByNine
                        currentAspectRatio = AspectRatio.SixteenByNine;
                    }
                    else if (proportion.Equals((int)Math.Floor(1333.3333333333333)))
                    {
                        // FourByThree
                        currentAspectRatio = AspectRatio.FourByThree;
                    }
                    else
                    {
                        currentAspectRatio = AspectRatio.Other;
                    }
                }

                return currentAspectRatio;
            }
        }

        /// <summary>
        /// Determines whether the assembly is running under designtime
        /// </summary>
        /// <returns>
        /// true if design runtime, false otherwise
        /// </returns>
        public static bool IsDesignMode()
        {
            return Application.Current == null
                || Application.Current.GetType().Equals(typeof(Application))
                || DesignerProperties.IsInDesignTool;
        }

        public static List<object> GetDateTimeItemsList(DateTime startDateTime, TimeSpan duration)
        {
            List<object> items = new List<object>();

            // The start is truncated to the whole hour. Items run in 30-minute steps up to 23:30
            // on the day the duration ends. For example, a start at 22:45 with 2 h gives 22:00 up
            // to 23:30 the next day.
            DateTime dateTime = startDateTime.Date.AddHours(startDateTime.Hour);
            DateTime end = dateTime.Add(duration);
            DateTime maxDateTime = end.Date.AddHours(23).AddMinutes(30);
            while (dateTime <= maxDateTime)
            {
                items.Add(dateTime);

                dateTime = dateTime.Add(TimeSpan.FromMinutes(30));
            }

            return items;
        }

        public static List<int> GetSegmentMarkerItemsIndiciesForDateTimeItemsList(List<object> itemsList)
        {
            List<int> markerIndicies = new List<int>();

            // Inspect DateTime items to determine marker item indicies
            if (itemsList != null)
            {
                var listCount = itemsList.Count;
                for (int i = 0; i < listCount; i++)
                {
                    // Items that are not DateTime are skipped. A midnight item marks where a new
                    // day begins.
                    if (itemsList[i] is DateTime)
                    {
                        DateTime dt = (DateTime)itemsList[i];
                        if (dt.Hour == 0 && dt.Minute == 0)
                        {
                           // Item index of date box segment marker
                           markerIndicies.Add(i);
                        }
                    }
                }
            }

            return markerIndicies;
        }
    }
}
