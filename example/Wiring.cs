// The host's part: what a Unity scene wires in the inspector besides Button.onClick (EventTrigger entries and
// the like). A typed tap or drag on the object calls the handlers named here.
using UnityEngine;
using UnityEngine.Events;

public class Wiring : MonoBehaviour {
	public UnityEvent click = new UnityEvent();
	public UnityEvent down = new UnityEvent();
	public UnityEvent up = new UnityEvent();
	public UnityEvent enter = new UnityEvent();
	public UnityEvent exit = new UnityEvent();

	public static Wiring On(GameObject go) {
		Wiring w = go.GetComponent<Wiring>();
		return w != null ? w : go.AddComponent<Wiring>();
	}
}
