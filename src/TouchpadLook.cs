using UnityEngine;

// Turns the view by the rotation that the touchpad has gathered; the rotation is kept for saved games.
public class TouchpadLook : MonoBehaviour {
	private static float s_RotX;
	private static float s_RotY;

	public static void GetState (out float rotX, out float rotY)
	{
		rotX = s_RotX;
		rotY = s_RotY;
	}

	public static void SetState (float rotX, float rotY)
	{
		s_RotX = rotX;
		s_RotY = rotY;
	}

	void LateUpdate ()
	{
		transform.localRotation = Quaternion.Euler (-s_RotY, s_RotX, 0f);
	}
}
