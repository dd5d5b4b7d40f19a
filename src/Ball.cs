using UnityEngine;

public class Ball : MonoBehaviour {
	/// <summary>
	/// Slows a loose ball: each physics step keeps (1 - drag * fixedDeltaTime) of its velocity.
	/// </summary>
	public float drag;
	private Vector3 velocity;
	private bool cameToRest;

	public static Ball currentBall {
		get;
		private set;
	}

	void Awake() {
		currentBall = this;
	}

	/// <summary>
	/// A run starts with the ball at the player's feet.
	/// </summary>
	void Start() {
		Player.currentPlayer.TakeBall(this);
	}

	public void TakeControl() {
		velocity = Vector3.zero;
	}

	public void Dribble(Vector3 dir, float speed) {
		velocity = dir * speed;
	}

	public void Kick(Vector3 dir, float force) {
		velocity = dir * force;
	}

	/// <summary>
	/// A carried ball moves with its parent. A loose one rolls until it comes to rest, which ends
	/// the game, once.
	/// </summary>
	void FixedUpdate() {
		if (transform.parent != null || cameToRest) {
			return;
		}
		transform.position += velocity * Time.fixedDeltaTime;
		velocity = velocity * (1 - drag * Time.fixedDeltaTime);
		if (velocity.magnitude < 0.1f) {
			cameToRest = true;
			UIManager._instance.OnGameOver(false);
		}
	}
}
