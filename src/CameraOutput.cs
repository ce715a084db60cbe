/*
 * Moves and turns the object from the keyboard and writes its local position and rotation as
 * quoted text every frame. Arrows and PageUp/PageDown move along the object's own axes at 1 unit
 * per second, keypad keys turn it at 80 degrees per second, and LeftControl quarters both speeds.
 */
using UnityEngine;

public class CameraOutput : MonoBehaviour
{
	public string	text_pos = string.Empty;
	public string	text_rot = string.Empty;

	private void Update()
	{
		Vector3 pos = transform.localPosition;
		// "#.00" drops a zero integer part: position (1.5, 0, -2) becomes "v,1.50,.00,-2.00".
		text_pos = "\"v," + pos.x.ToString("#.00") + "," + pos.y.ToString("#.00") + "," + pos.z.ToString("#.00") + "\"";

		float angle;
		Vector3 axis;
		transform.localRotation.ToAngleAxis(out angle, out axis);
		// Axis components come first, then the angle in degrees.
		text_rot = "\"q,"
			+ axis.x.ToString("#.00") + ","
			+ axis.y.ToString("#.00") + ","
			+ axis.z.ToString("#.00") + ","
			+ angle.ToString("#.00") + "\"";

		float spdLin = Time.deltaTime;
		float spdAngle = Time.deltaTime * 80.0f;
		
		if (Input.GetKey(KeyCode.LeftControl)) {
			spdLin *= 0.25f;
			spdAngle *= 0.25f;
		}
		if (Input.GetKey(KeyCode.UpArrow)) {
			// Rotating the step by localRotation moves along the object's own facing.
			transform.localPosition += transform.localRotation * (Vector3.up * spdLin);
		}
		if (Input.GetKey(KeyCode.DownArrow)) {
			transform.localPosition += transform.localRotation * (Vector3.down * spdLin);
		}
		if (Input.GetKey(KeyCode.LeftArrow)) {
			transform.localPosition += transform.localRotation * (Vector3.left * spdLin);
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			transform.localPosition += transform.localRotation * (Vector3.right * spdLin);
		}
		if (Input.GetKey(KeyCode.PageUp)) {
			transform.localPosition += transform.localRotation * (Vector3.forward * spdLin);
		}
		if (Input.GetKey(KeyCode.PageDown)) {
			transform.localPosition += transform.localRotation * (Vector3.back * spdLin);
		}
		
		if (Input.GetKey(KeyCode.Keypad4)) {
			// Right-multiplying turns about the object's local axes, not the parent's.
			transform.localRotation *= Quaternion.AngleAxis(spdAngle, Vector3.down);
		}
		if (Input.GetKey(KeyCode.Keypad6)) {
			transform.localRotation *= Quaternion.AngleAxis(spdAngle, Vector3.up);
		}
		if (Input.GetKey(KeyCode.Keypad8)) {
			transform.localRotation *= Quaternion.AngleAxis(spdAngle, Vector3.left);
		}
		if (Input.GetKey(KeyCode.Keypad2)) {
			transform.localRotation *= Quaternion.AngleAxis(spdAngle, Vector3.right);
		}
		if (Input.GetKey(KeyCode.Keypad1)) {
			transform.localRotation *= Quaternion.AngleAxis(spdAngle, Vector3.forward);
		}
		if (Input.GetKey(KeyCode.Keypad3)) {
			transform.localRotation *= Quaternion.AngleAxis(spdAngle, Vector3.back);
		}
	}
}
