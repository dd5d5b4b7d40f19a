using System;
using UnityEngine;

/// <summary>
/// Follows the ball over the pitch, which starts at this object's position and runs along +z.
/// </summary>
public class FieldManager : MonoBehaviour {
	public static event Action<int> OnEnterFieldEvent;

	/// <summary>
	/// In the order the ball reaches them.
	/// </summary>
	public Field[] fields;
	public float pitchWidth;
	public float pitchLength;

	private int nextField;
	private float furthestZ;

	void Start() {
		furthestZ = Ball.currentBall.transform.position.z;
	}

	/// <summary>
	/// Until the game has ended: raises OnEnterFieldEvent once per field the ball reaches, scores
	/// each whole metre the ball gains past its furthest z, and ends the game when the ball leaves
	/// the pitch.
	/// </summary>
	void Update() {
		if (UIManager._instance.didGameEnd) {
			return;
		}
		Vector3 ball = Ball.currentBall.transform.position;
		while (nextField < fields.Length && ball.z >= fields[nextField].transform.position.z) {
			OnEnterFieldEvent?.Invoke(fields[nextField++].fieldId);
		}

		int metres = (int)(ball.z - furthestZ);
		if (metres > 0) {
			furthestZ += metres;
			UIManager._instance.AddScore(metres);
		}

		Vector3 start = transform.position;
		if (Math.Abs(ball.x - start.x) > pitchWidth / 2 || ball.z < start.z || ball.z > start.z + pitchLength) {
			UIManager._instance.OnGameOver(true);
		}
	}

	/// <summary>
	/// The first run is the tutorial: no finished game is saved yet.
	/// </summary>
	public static bool inTutorial() {
		return PlayerPrefs.GetInt("game_index", 0) == 0;
	}
}
