using System;
using System.Reflection;
using GalaSoft.MvvmLight.Messaging;

public static class GlobalExtensions
{
    ///<summary>
    ///subscribes a method to a message type
    ///</summary>
    ///<typeparam name="TMessage">the type of message to subscribe for</typeparam>
    ///<param name="action">the method to pass the message to for processing</param>
    public static object Subscribe<TMessage>(this object recipient, Action<TMessage> action)
    {
        // Unregistering first means repeated Subscribe calls leave only one registration instead
        // of delivering each message several times.
        Messenger.Default.Unregister(recipient, action);
        Messenger.Default.Register(recipient, action);

        // The recipient is returned so calls can be chained.
        return recipient;
    }

    public static object UnSubscribe<TMessage>(this object recipient, Action<TMessage> action)
    {
        Messenger.Default.Unregister(recipient, action);

        return recipient;
    }

    /// <summary>
    /// Reflection helpers for non-indexed properties: the index argument is always null.
    /// </summary>
    public static void SetProperty(this object instance, PropertyInfo propertyInfo, object value)
    {
        propertyInfo.SetValue(instance, value, null);
    }

    public static object GetProperty(this object instance, PropertyInfo propertyInfo)
    {
        return propertyInfo.GetValue(instance, null);
    }
}
