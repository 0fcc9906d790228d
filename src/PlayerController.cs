using UnityEngine;

/// <summary>
/// Walks the player along its own facing by the movement axes. It stands still while detected:
/// once spotted, or while the pause menu is open.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public bool detected;
	public float speed;

	private Transform tr;

	// Use this for initialization
	void Start ()
	{
		tr = GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!detected)
		{
			tr.Translate (new Vector3 (Input.GetAxis ("Horizontal"), 0f, Input.GetAxis ("Vertical")) * speed * Time.deltaTime);
		}
	}
}
