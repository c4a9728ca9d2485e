/*
 * Event asset that keeps its registered listeners and calls OnEventRaised on each of them when
 * raised.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Game Event", menuName = "Game Event", order = 52)]
public class DBGameEvent : ScriptableObject {

    private readonly List<DBGameEventListener> listeners = new List<DBGameEventListener>();

    public void Raise()
    {
        // Walks backwards so a listener that unregisters itself during its callback doesn't shift
        // the entries still to be visited.
        for (int i = listeners.Count -1; i >= 0; i--)
            listeners[i].OnEventRaised();
    }

    public void RegisterListener(DBGameEventListener listener)
    {
        listeners.Add(listener);
    }

    public void UnregisterListener(DBGameEventListener listener)
    {
        listeners.Remove(listener);
    }
}
