/*
 * Marker attribute: the injection kernel fills each public property that carries it.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.Common.DependencyInjection
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class InjectAttribute : Attribute { }
}
