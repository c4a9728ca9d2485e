/*
 * Registers with a DBGameEvent while enabled and invokes its UnityEvent response each time that
 * event is raised.
 */
using UnityEngine;
using UnityEngine.Events;

public class DBGameEventListener : MonoBehaviour
{
    [SerializeField]
    DBGameEvent gameEvent;

    [SerializeField]
    UnityEvent response;

    void OnEnable() {
        gameEvent.RegisterListener(this);
    }

    void OnDisable() {
        gameEvent.UnregisterListener(this);
    }

    public void OnEventRaised() {
        response.Invoke();
    }
}
