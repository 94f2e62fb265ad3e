/*
 * Marker attribute with no members, allowed repeatedly on classes and properties and not
 * inherited.
 */
namespace TalvaNor.UI
{
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    sealed class TestShouldIgnorePropertyChangedAttribute : Attribute
    {
    }
}
