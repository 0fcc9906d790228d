using UnityEngine;

/// <summary>
/// Turns the element to the camera's euler angles.
/// </summary>
public class UIController : MonoBehaviour
{
	public GameObject cam;

	Transform tr;
	Transform ptr;
	// Use this for initialization
	void Start ()
	{
		tr = GetComponent<Transform> ();
		ptr = cam.GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		tr.eulerAngles = ptr.eulerAngles;
	}
}
