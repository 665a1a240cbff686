/*
 * Gives a button a press effect: it shrinks to 75% while held, returns to full scale on release
 * and then runs the methods set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class anim_button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler 
{
	public UnityEvent methods;
	public void OnPointerDown(PointerEventData eventData)
	{
		transform.localScale = Vector3.one * 0.75f;
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		transform.localScale = Vector3.one;
		methods.Invoke ();

	}
}
