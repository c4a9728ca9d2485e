/*
 * Wraps a RenmerelMessageHelper for one id and records every subscriber it creates, so that one
 * Dispose call tears everything down. The factory methods pass this id and the caller's ref target
 * to the subscriber constructors and store the result. Message subscriptions and actions are
 * forwarded straight to the message helper. Dispose releases the helper first and then each stored
 * subscriber in creation order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JigHelper
{
    string id;
    RenmerelMessageHelper messageHelper;
    /// <summary>
    /// Filled only by the four factory methods; Dispose walks it but leaves it as it is.
    /// </summary>
    List<IRenmerelMessageSubscriber> subscribers;

    public JigHelper(string id)
    {
        this.id = id;
        messageHelper = new RenmerelMessageHelper(id);
        subscribers = new List<IRenmerelMessageSubscriber>();
    }

    public RenmerelMessageSubscriber<T> CreateSubscriber<T>(string objName, ref T target, bool autoSave = true)
    {
        var subscriber = new RenmerelMessageSubscriber<T>(id, objName, ref target, autoSave);
        subscribers.Add(subscriber);
        return subscriber;
    }

    public RenmerelMessageSubscriber<T1, T2> CreateSubscriber<T1, T2>(string objName, ref T2 target, bool autoSave = true)
    {
        var subscriber = new RenmerelMessageSubscriber<T1, T2>(id, objName, ref target, autoSave);
        subscribers.Add(subscriber);
        return subscriber;
    }

    public RenmerelSOMessageSubscriber<T> CreateSOSubscriber<T>(string objName, ref T target, bool autoSave = true)
        where T : ScriptableObject
    {
        var subscriber = new RenmerelSOMessageSubscriber<T>(id, objName, ref target, autoSave);
        subscribers.Add(subscriber);
        return subscriber;
    }

    public RenmerelSOMessageSubscriber<T1, T2> CreateSOSubscriber<T1, T2>(string objName, ref T2 target, bool autoSave = true)
        where T1: ScriptableObject
    {
        var subscriber = new RenmerelSOMessageSubscriber<T1, T2>(id, objName, ref target, autoSave);
        subscribers.Add(subscriber);
        return subscriber;
    }

    public void SubscribeMessage<T>(string eventName, Action<T> messageHandler)
    {
        messageHelper.SubscribeMessage<T>(eventName, messageHandler);
    }

    public void SendAction<T>(string actionName, T data)
    {
        messageHelper.SendAction(actionName, data);
    }

    /// <summary>
    /// When the argument's static type is object, this overload and SendAction&lt;T&gt; match
    /// equally and C# picks this non-generic one; for any other argument type, SendAction&lt;T&gt;
    /// binds.
    /// </summary>
    public void SendAction(string actionName, object data)
    {
        messageHelper.SendAction(actionName, data);
    }

    public void SendAction(string actionName)
    {
        messageHelper.SendAction(actionName);
    }

    public void Dispose()
    {
        messageHelper.Dispose();
        foreach (IRenmerelMessageSubscriber subscriber in subscribers)
        {
            subscriber.Dispose();
        }
    }
}
