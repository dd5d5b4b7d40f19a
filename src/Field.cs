using UnityEngine;

/// <summary>
/// A stretch of the pitch; the friends on it are its children.
/// </summary>
public class Field : MonoBehaviour {
	public int fieldId;
}
