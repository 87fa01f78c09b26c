/*
 * A shared NotificationCenter, created on first request, maps notification names to lists of
 * observer components. AddObserver registers a component under a name. PostNotification wraps the
 * sender, name and data in a Notification and delivers it by SendMessage, so the receiver is a
 * method named like the notification.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named notifications delivered by SendMessage to each observer that is still alive.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter defaultCenter;

    /// <summary>
    /// A list can keep destroyed components until the next post of that name removes them.
    /// </summary>
    private readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter()
    {
        if (defaultCenter == null)
        {
            defaultCenter = new NotificationCenter();
        }
        return defaultCenter;
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
        {
            observers[name] = new List<Component>();
        }
        // Adding the same component twice under one name keeps a single entry.
        if (!observers[name].Contains(observer))
        {
            observers[name].Add(observer);
        }
    }

    public void PostNotification(Component sender, string name, object data = null)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
        {
            return;
        }

        // Destroyed observers are dropped; the rest get the message on their GameObject.
        list.RemoveAll(o => o == null);
        Notification notification = new Notification(sender, name, data);
        // A copy is walked so that a handler calling AddObserver for this name does not change the
        // list during the loop.
        foreach (Component observer in list.ToArray())
        {
            // An observer destroyed during delivery by an earlier handler is skipped.
            if (observer != null)
            {
                // SendMessage reaches every component on the observer's GameObject that has a
                // method of this name. Two observers registered on one GameObject therefore make
                // each such method run twice.
                observer.SendMessage(name, notification);
            }
        }
    }
}

public class Notification
{
    public Component sender;
    public string name;
    public object data;

    public Notification(Component sender, string name, object data = null)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}
