// Stand-in for the (project-modified) Unity Standard Assets FirstPersonController: walks the avatar through its
// CharacterController from the movement axes or the WASD/arrow keys at its walk speed (ChangeSpeed sets it), turns
// with the mouse while mouse mode is on; with the "IM" controls the sideways keys turn instead of strafing.
using UnityEngine;

public enum controlMode { Classic, IM }

namespace UnityStandardAssets.Characters.FirstPerson
{
	[RequireComponent(typeof(CharacterController))]
	public class FirstPersonController : MonoBehaviour
	{
		public bool mouseModeActive;
		public controlMode ctrlMode = controlMode.Classic;
		public float m_WalkSpeed = 5f;
		public MouseLook m_MouseLook = new MouseLook();

		public CharacterController m_CharacterController => GetComponent<CharacterController>();
		public Camera Camera => GetComponentInChildren<Camera>();

		public void ChangeSpeed(float speed) => m_WalkSpeed = speed;

		void Update()
		{
			if (mouseModeActive)
				m_MouseLook.LookRotation(transform, Camera ? Camera.transform : null);
			float side = Axis("Horizontal", KeyCode.D, KeyCode.A, KeyCode.RightArrow, KeyCode.LeftArrow);
			float ahead = Axis("Vertical", KeyCode.W, KeyCode.S, KeyCode.UpArrow, KeyCode.DownArrow);
			if (ctrlMode == controlMode.IM)
			{
				transform.Rotate(0f, side * 90f * Time.deltaTime, 0f);
				side = 0f;
			}
			var move = (transform.forward * ahead + transform.right * side) * m_WalkSpeed * Time.deltaTime;
			if (move != Vector3.zero && m_CharacterController.enabled)
				m_CharacterController.Move(new Vector3(move.x, 0f, move.z));
		}

		static float Axis(string name, KeyCode plus, KeyCode minus, KeyCode plus2, KeyCode minus2) =>
			Mathf.Clamp(Input.GetAxis(name) + (Input.GetKey(plus) || Input.GetKey(plus2) ? 1f : 0f) - (Input.GetKey(minus) || Input.GetKey(minus2) ? 1f : 0f), -1f, 1f);
	}

	[System.Serializable]
	public class MouseLook
	{
		public float XSensitivity = 2f;
		public float YSensitivity = 2f;
		public bool lockCursor;

		// Locks and hides the cursor while looking around, as mouse mode does.
		public void SetCursorLock(bool value)
		{
			lockCursor = value;
			Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
			Cursor.visible = !value;
		}

		public void LookRotation(Transform character, Transform camera)
		{
			character.Rotate(0f, Input.GetAxis("Mouse X") * XSensitivity, 0f);
			if (camera != null)
				camera.Rotate(-Input.GetAxis("Mouse Y") * YSensitivity, 0f, 0f);
		}
	}
}
