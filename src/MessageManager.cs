/*
 * Keeps one multicast delegate per event in a dictionary, so an event carries either plain
 * listeners or listeners that take a GameMode. Subscribe and Unsubscribe combine or remove a
 * delegate and store the result. Publish casts the stored delegate to the type its overload
 * expects and calls it only when that cast succeeds.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events between dialogs and scenes. A listener may subscribe, unsubscribe or load a
/// scene while it is called, because Publish calls the listeners held when it started.
/// </summary>
public class MessageManager
{
    public static MessageManager instance = new MessageManager();

    public enum Event
    {
        MISSION_MODE_GO,
        MODE_UNLOCKED,
        MODE_FREE_TRAIL,
        PAUSE_HOME,
        PAUSE_LEVEL,
        BOX_UNLOCKDESC_GO,
        ADS_REMOVE,
        INTERVAL_REWARD_CLAIM
    }

    private Dictionary<Event, Delegate> listeners = new Dictionary<Event, Delegate>();

    public void Subscribe(Event e, Action listener)
    {
        // Combining with null gives the listener alone, so the first subscription needs no setup.
        listeners[e] = Delegate.Combine(get(e), listener);
    }

    public void Subscribe(Event e, Action<GameMode> listener)
    {
        // An event must keep one listener type: combining an Action<GameMode> with a stored Action
        // throws ArgumentException.
        listeners[e] = Delegate.Combine(get(e), listener);
    }

    public void Unsubscribe(Event e, Action listener)
    {
        // Removing the last listener stores null, which get and Publish treat as no listeners.
        listeners[e] = Delegate.Remove(get(e), listener);
    }

    public void Unsubscribe(Event e, Action<GameMode> listener)
    {
        listeners[e] = Delegate.Remove(get(e), listener);
    }

    public void Publish(Event e)
    {
        // The as cast yields null when the event holds the other listener type, so the other
        // overload calls nobody.
        Action action = get(e) as Action;
        if (action != null)
        {
            action();
        }
    }

    public void Publish(Event e, GameMode mode)
    {
        Action<GameMode> action = get(e) as Action<GameMode>;
        if (action != null)
        {
            action(mode);
        }
    }

    private Delegate get(Event e)
    {
        Delegate listener;
        listeners.TryGetValue(e, out listener);
        return listener;
    }
}
