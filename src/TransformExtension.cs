using UnityEngine;

public static class TransformExtension
{
	// Component T of the child found by name or "a/b" path; null when the child is missing.
	public static T GetChild<T>(this Transform trans, string name) where T : Component
	{
		return Any.GetChild<T>(trans, name);
	}
}
