/*
 * Moves a drone along a looping route written as a string of one-letter commands. Each command
 * lasts a counted number of physics steps. Movement letters translate along local axes for
 * segmentDuration steps. R and L turn one degree per step for rotDuration steps, and N holds
 * still. With autoReturn, Start appends the reversed route so the drone comes back along its path.
 * deactivate drops the drone and marks the Laser or flatten script on its first child as down.
 */
using UnityEngine;

public class DroneController : MonoBehaviour
{
	/// <summary>
	/// Entered in seconds and converted to physics steps in Start. For example, 1.5 becomes 150.
	/// </summary>
	public float segmentDuration;
	public int speed;
	public string path;
	public bool autoReturn;
	public bool isDown;
	/// <summary>
	/// Always overwritten to 44 in Start. Each R or L therefore turns about 45 degrees, counting
	/// the step on which the command begins.
	/// </summary>
	public int rotDuration;

	private GameObject drone;
	private bool spotted;
	private Transform tr;
	private int step;
	private int pathLength;
	/// <summary>
	/// Steps spent on the current command. Reset to 0 whenever step advances.
	/// </summary>
	private int i;
	private Rigidbody rb;
	
	// Use this for initialization
	void Start () 
	{
		drone = gameObject.transform.GetChild(0).gameObject;
		isDown = false;
		rb = GetComponent<Rigidbody>();
		tr = GetComponent<Transform> ();
		rotDuration = 44;
		segmentDuration = segmentDuration * 100;
		step = 0;
		pathLength = path.Length;

		// Appends the inverse of each command, last first, so the drone retraces its path. "fR"
		// becomes "fRLb".
		// The loop uses the original length, so letters added here are not inverted again.
		if (autoReturn == true) 
		{
			for (int x = pathLength - 1; x >= 0; x--) 
			{
				if (path [x] == 'f') 
				{
					path += 'b';
				} 
				else if (path [x] == 'b') 
				{
					path += 'f';
				} 
				else if (path [x] == 'r') 
				{
					path += 'l';
				} 
				else if (path [x] == 'l') 
				{
					path += 'r';
				} 
				else if (path [x] == 'u') 
				{
					path += 'd';
				} 
				else if (path [x] == 'd') 
				{
					path += 'u';
				}
				else if (path [x] == 'R') 
				{
					path += 'L';
				} 
				else if (path [x] == 'L') 
				{
					path += 'R';
				}
				else 
				{
					// Any other letter, including N, gets no inverse, so a pause is not repeated
					// on the way back.
					Debug.Log ("Something went wrong while setting up the return trip.");
				}
			}
		}
	}
	void FixedUpdate()
	{
		if (!isDown) 
		{
			// Turns are timed by rotDuration and everything else by segmentDuration. After the
			// last command, step wraps to 0 so the route loops.
			if (path [step] != 'R' && path [step] != 'L') {
				if (i >= segmentDuration) {
					if (step == path.Length - 1) {
						step = 0;
					} else {
						step++;
					}
					i = 0;
				} else {
					i++;
				}
			} else {
				if (i >= rotDuration) {
					if (step == path.Length - 1) {
						step = 0;
					} else {
						step++;
					}
					i = 0;
				} else {
					i++;
				}
			}


			// The command runs on the same step that advanced to it, so a new command starts
			// moving at once.
			if (path [step] == 'f')//FORWARD
			{
				// Moves speed*0.1 units per second in local space. Speed 20 gives 2 units per
				// second.
				tr.Translate (new Vector3 (0f, 0f, Time.deltaTime * (speed * 0.1f))); 
			} 
			else if (path [step] == 'b') //BACKWARD
			{
				tr.Translate (new Vector3 (0f, 0f, Time.deltaTime * (speed * 0.1f) * -1));
			} 
			else if (path [step] == 'r') //STRAFE RIGHT
			{
				tr.Translate (new Vector3 (Time.deltaTime * (speed * 0.1f), 0f, 0f));
			}
			else if (path [step] == 'l') //STRAFE LEFT
			{
				tr.Translate (new Vector3 (Time.deltaTime * (speed * 0.1f) * -1, 0f, 0f));
			} 
			else if (path [step] == 'u') //FLY UP
			{
				tr.Translate (new Vector3 (0f, Time.deltaTime * (speed * 0.1f), 0f)); 
			}
			else if (path [step] == 'd') //FLY DOWN
			{
				tr.Translate (new Vector3 (0f, Time.deltaTime * (speed * 0.1f) * -1, 0f));
			}
			else if (path [step] == 'R') //ROTATE RIGHT
			{
				tr.Rotate (new Vector3 (0f, 1f, 0f), 1f, Space.Self);
			}
			else if (path [step] == 'L') //ROTATE LEFT
			{
				tr.Rotate (new Vector3 (0f, 1f, 0f), -1f, Space.Self);
			}
			else if (path [step] != 'N') 
			{
				Debug.Log ("The only characters that can be used in the path are f(forward), b(backward), r(strafe right), l(strafe left), R(rotate right), L(rotate left), u(fly up), and d(fly down)");
			}
		}
	}

	public void deactivate(){
		rb.useGravity = true;
		if (drone.GetComponent<Laser>() != null) 
		{
			drone.GetComponent<Laser>().isDown = true;
		}
		else if (drone.GetComponent<flatten>() != null) 
		{
			drone.GetComponent<flatten>().isDown = true;
		}
		isDown = true;
	}
}
