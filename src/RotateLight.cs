using UnityEngine;

/// <summary>
/// Turns its object (a light) slowly around the vertical axis while enabled.
/// </summary>
public class RotateLight : MonoBehaviour
{
	public float degreesPerSecond = 20f;

	void Update()
	{
		transform.localRotation = Quaternion.AngleAxis(degreesPerSecond * Time.deltaTime, Vector3.up) * transform.localRotation;
	}
}
