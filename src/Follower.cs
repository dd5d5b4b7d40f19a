using UnityEngine;

/// <summary>
/// The camera: keeps the offset from its target that it had at Start.
/// </summary>
public class Follower : MonoBehaviour {
	public Transform target;

	private Vector3 offset;

	void Start() {
		offset = transform.position - target.position;
	}

	void LateUpdate() {
		transform.position = target.position + offset;
	}
}
