using UnityEngine;

/// <summary>
/// Sets the euler angles from the raw quaternion components, which are values in [-1,1] and not
/// degrees.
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
		tr.eulerAngles = new Vector3 (ptr.rotation.x, ptr.rotation.y, ptr.rotation.z);
	}
}
