using UnityEngine;

/// <summary>
/// First-person view on a child of the player. The mouse turns the player and tilts the camera,
/// except while detected.
/// </summary>
public class CameraController : MonoBehaviour
{
	public bool detected;
	public float sensitivity;

	private Transform tr;
	private Transform ptr;

	// Use this for initialization
	void Start ()
	{
		tr = GetComponent<Transform> ();
		ptr = tr.parent;
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!detected)
		{
			ptr.Rotate (new Vector3 (0f, Input.GetAxis ("Mouse X") * sensitivity, 0f));
			tr.Rotate (new Vector3 (-Input.GetAxis ("Mouse Y") * sensitivity, 0f, 0f));
		}
	}
}
