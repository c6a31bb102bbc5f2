// Stand-in for the UGuiLongPress plug-in component (only what src/ and the scenes use): onLongPress fires once
// the pointer has been held down on the object for longPressTime seconds, then again every repeatInterval
// seconds while it stays down when repeatInterval > 0. Pointer up, pointer exit and pressCancel() end the press.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UGuiLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public float longPressTime = 0.5f;
	public float repeatInterval = 0f;
	public UnityEvent onLongPress = new UnityEvent();

	bool pressing;
	float heldTime;

	public void OnPointerDown(PointerEventData eventData)
	{
		pressing = true;
		heldTime = 0f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressCancel();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		pressCancel();
	}

	public void pressCancel()
	{
		pressing = false;
		heldTime = 0f;
	}

	void Update()
	{
		if (!pressing) return;
		heldTime += Time.deltaTime;
		if (heldTime < longPressTime) return;
		if (repeatInterval > 0f) heldTime -= repeatInterval;
		else pressing = false;
		onLongPress.Invoke();
	}
}
