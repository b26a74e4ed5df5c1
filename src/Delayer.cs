/*
 * Run fires OnAction once after time seconds, and Invoke finds Action by name, so renaming that
 * method stops the event.
 */
using UnityEngine;
using UnityEngine.Events;

public class Delayer : MonoBehaviour
{
    [Header("Delay")]
    public float time;

    [Header("Event")]
    public UnityEvent OnAction;

    public void Run() {
        Invoke("Action", time);
    }

    void Action() {
        OnAction.Invoke();
    }
}
