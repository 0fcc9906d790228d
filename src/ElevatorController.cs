/*
 * Moves a platform back and forth vertically after a start delay. With up true it rises for
 * duration*100 physics steps, sinks for the same number, then spends one step resetting count.
 * With up false it sinks first, then rises.
 */
using UnityEngine;

public class ElevatorController : MonoBehaviour
{
	public int delay;
	public float speed;
	public double duration;
	public bool up;

	private Transform tr;
	private int count;
	// Use this for initialization
	void Start ()
	{
		tr = GetComponent<Transform> ();
		duration = duration * 100;
		count = 0;
		delay = delay * 10;
	}
	
	void FixedUpdate ()
	{
		// The else below belongs to this delay test. delay 3 becomes 30 and counts down to -1, so
		// the platform waits 31 steps before moving.
		if (delay < 0)
		if (up)
		{
			if (count < duration)
			{
				tr.Translate (new Vector3(0, 0.1f * speed * Time.deltaTime, 0));
				count++;
			}
			else if (count < duration * 2)
			{
				tr.Translate (new Vector3(0, -0.1f * speed * Time.deltaTime, 0));
				count++;
			}
			else
			{
				count = 0;
			}
		}
		else
		{
			if (count < duration)
			{
				tr.Translate(new Vector3(0, -0.1f * speed * Time.deltaTime, 0));
				count++;
			}
			else if (count < duration * 2)
			{
				tr.Translate (new Vector3(0, 0.1f * speed * Time.deltaTime, 0));
				count++;
			}
			else
			{
				count = 0;
			}
		}
		else 
		{
			delay--;
		}
	}
}
