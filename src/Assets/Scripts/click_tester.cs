/*
 * Sets down when a pointer presses this object and clears it when the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class click_tester : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public bool down;

	public void OnPointerDown(PointerEventData data){
		down = true;
	}

	public void OnPointerUp(PointerEventData data){
		down = false;
	}
}
