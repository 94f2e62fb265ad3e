/*
 * Internal exception whose constructor discards both arguments, leaving the message and other
 * state at Exception defaults.
 */
using System;
using Microsoft.Xbox.Controls;

namespace Microsoft.Xbox.Services
{
    internal class MediaDiscoveryParserException : Exception
    {
        internal MediaDiscoveryParserException(int value, SwipeActivationZone zone)
        {
        }
    }
}
