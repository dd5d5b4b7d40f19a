/*
 * Drives the runner. While isRunning, it moves forward every physics step, dribbles a held ball
 * and drains stamina outside the tutorial, and drops to tiredSpeedModifier once stamina is spent.
 * Holding input starts running; releasing it kicks the ball forward and stops the runner. The
 * static currentPlayer points at the most recently awakened instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
	public Image staminaIndicator;
	public Transform ballPosition;
	public float staminaMax;
	public float staminaDecay;
	[HideInInspector]
	public float staminaCur;
	public float tiredSpeedModifier;
	public bool isRunning = true;
	public float runSpeed;
	public float kickForce;
	private float activeSpeedModifier = 1;

	private Ball ball;

	public bool isDribbling {
		get;
		private set;
	}

	public bool isTapped {
		get;
		private set;
	}

	public static Player currentPlayer {
		get;
		private set;
	}

	void Awake() {
		currentPlayer = this;
		// Subscribed here and removed in OnDestroy so the static events stop calling a destroyed
		// player.
		InputController.OnHoldEnd += this.OnHoldEnd;
		InputController.OnHoldStart += this.OnHoldStart;
	}

	void Start() {
		staminaCur = staminaMax;
	}

	void FixedUpdate() {
		//Forward Movement
		if (isRunning) {
			transform.position += transform.forward * runSpeed * activeSpeedModifier * Time.fixedDeltaTime;

			if (hasBall()) { //Dribble logic
				ball.Dribble(transform.forward, runSpeed);
				if(!FieldManager.inTutorial()) {
					staminaCur -= staminaDecay * Time.fixedDeltaTime; 
					staminaIndicator.fillAmount = staminaCur / staminaMax;
				}
			}

			// activeSpeedModifier is never set back to 1 in this class, so once tired the slowdown
			// lasts for the rest of the run.
			if (staminaCur <= 0)
			{
				activeSpeedModifier = tiredSpeedModifier;
			}
		}
	}

	void OnDestroy() {
		InputController.OnHoldEnd -= this.OnHoldEnd;
		InputController.OnHoldStart -= this.OnHoldStart;
	}

	public bool hasBall() {
		return (ball != null);
	}

	public void TakeBall(Ball ball) {
		//Sticky
		this.ball = ball;
		this.ball.TakeControl();
		this.ball.transform.SetParent(this.ballPosition);
		this.ball.transform.localPosition = Vector3.zero;

		// Each catch raises the persisted passCount, which UIManager reads for the game-over
		// panel.
		int passCount = PlayerPrefs.GetInt("passCount", 0);
		passCount++;
		PlayerPrefs.SetInt("passCount", passCount);
	}

	public void ShootBall() {
		if (hasBall()) {
			ball.transform.SetParent(null);
			ball.Kick(transform.forward, kickForce);
			ball = null;
			InputController.OnHoldStart -= this.OnHoldStart;
			isRunning = false;
		}
	}

	public void releaseBall() {
		ball.transform.SetParent(null);
		ball.GetComponent<SphereCollider>().enabled = false;
		ball = null;
	}

	void OnHoldStart (object sender, EventArgs e) {
		isDribbling = true;
		isTapped = true;
		if (!isRunning) {
			isRunning = true;
		}
	}

	void OnHoldEnd (object sender, EventArgs e) {
		isDribbling = false;
		ShootBall();
	}
}
