using System;
using UnityEngine;

public class InputController : MonoBehaviour {
	public static event EventHandler OnHoldStart;
	public static event EventHandler OnHoldEnd;

	public Transform target;
	/// <summary>
	/// How far the target turns per unit of horizontal pointer move.
	/// </summary>
	public float steering;

	private bool isHeld;
	private float pressX;

	/// <summary>
	/// A press raises OnHoldStart, a release OnHoldEnd; while held, the pointer's horizontal move
	/// since the press turns the target.
	/// </summary>
	void Update() {
		bool down = Input.GetMouseButton(0);
		if (down && !isHeld) {
			isHeld = true;
			pressX = Input.mousePosition.x;
			OnHoldStart?.Invoke(this, EventArgs.Empty);
		} else if (!down && isHeld) {
			isHeld = false;
			OnHoldEnd?.Invoke(this, EventArgs.Empty);
		}

		if (isHeld) {
			float dx = Input.mousePosition.x - pressX;
			target.forward = new Vector3(dx * steering, 0, 1).normalized;
		}
	}
}
