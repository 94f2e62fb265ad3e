/*
 * Public exception whose constructor ignores both arguments, so only the default Exception state
 * remains.
 */
using System;
using Microsoft.Xbox.Controls;

namespace Microsoft.Xbox.Media.Mpeg
{
    public class MpegStreamsNotInitializedException : Exception
    {
        public MpegStreamsNotInitializedException(int value, SwipeActivationZone zone)
        {
        }
    }
}
