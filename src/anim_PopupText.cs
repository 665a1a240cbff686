/*
 * Animates a popup text each time it is enabled: it grows from zero to full scale, holds, shrinks
 * back to zero and then deactivates its own GameObject, so enabling it again replays the sequence.
 */
using UnityEngine;

public class anim_PopupText : MonoBehaviour
{
	private float delta;
	private bool bl_stay;
	private bool bl_down;
	private bool bl_up;

	public bool bl_bonus; 
	void Update () 
	{
		if (bl_up)
		{
			transform.localScale = Vector3.MoveTowards (transform.localScale, Vector3.one, Time.deltaTime * 2f);
			if (transform.localScale == Vector3.one)
			{
				bl_stay = true;
				bl_up = false;
			}
		}
		if (bl_stay)
		{
			delta += Time.deltaTime;
			// The hold lasts 1.25 s when bl_bonus is set and 0.75 s otherwise; delta is reset so
			// the next cycle starts from zero.
			float value = bl_bonus ? 1.25f : 0.75f;
			if (delta >= value)
			{
				bl_down = true;
				bl_stay = false;
				delta = 0f;
			}
		}
		if (bl_down)
		{
			transform.localScale = Vector3.MoveTowards (transform.localScale, Vector3.zero, Time.deltaTime * 8f);
			if (transform.localScale == Vector3.zero)
			{
				bl_down = false;
				this.gameObject.SetActive (false);
			}
		}
	}
	void OnEnable()
	{
		bl_up = true;
		bl_stay = false;
		bl_down = false;
		delta = 0f;
		transform.localScale = Vector3.zero;
	}
}
