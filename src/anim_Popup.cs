/*
 * Pops an object in each time it is enabled, scaling from zero up to 1.2 and then settling back to
 * 1 in Update.
 */
using UnityEngine;

public class anim_Popup : MonoBehaviour
{
	private Transform tr;
	private bool up;
	private bool down;
	void Awake () 
	{
		tr = transform;
	}
	void OnEnable()
	{
		transform.localScale = Vector3.zero;
		up = true;
	}
	void Update ()
	{
		if(up)
		{
			// MoveTowards limits each step by vector length: 0 to 1.2 on every axis spans about
			// 2.08, so growth takes about 0.28 s, and the settle of about 0.35 takes about 0.09 s,
			// starting in the frame the peak is reached. With Time.timeScale at 0 neither phase
			// advances.
			transform.localScale = Vector3.MoveTowards (tr.localScale, Vector3.one * 1.2f, Time.deltaTime * 7.5f);
			if (transform.localScale == Vector3.one * 1.2f)
			{
				up = false;	
				down = true;
			}
		}
		if (down) 
		{
			transform.localScale = Vector3.MoveTowards (tr.localScale, Vector3.one * 1f, Time.deltaTime * 3.75f);
			if (transform.localScale == Vector3.one)
				down = false;
		}
	}
}
