/*
 * Sets up the game-over screen. If the score beats the fifth entry of the current mode's
 * high-score table, it shows the initials field and submit button. Otherwise it shows only the
 * main-menu button. Submit saves the score under the typed initials. Submit and Mm both reset the
 * score and load the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverSubmit : MonoBehaviour
{
	public GameObject score;
	public Text initials;
	public GameObject MM;
	public GameObject TI;
	public GameObject Sub;
	public Text scoreDisplay;

	private ScoreSaver scoreScript;

	// Use this for initialization
	void Start ()
	{
		score = GameObject.Find ("ScoreSaver");
		scoreScript = score.GetComponent<ScoreSaver> ();
		// A score equal to the fifth stored score does not qualify as a new high score.
		if (scoreScript.score <= scoreScript.passData(scoreScript.mode).scores[scoreScript.mode,4]) 
		{
			MM.SetActive (true);
			TI.SetActive (false);
			Sub.SetActive (false);
			scoreDisplay.gameObject.SetActive (true);
			scoreDisplay.text = "Your score was " + score.GetComponent<ScoreSaver> ().score;
		} 
		else 
		{
			MM.SetActive (false);
			TI.SetActive (true);
			Sub.SetActive (true);
			scoreDisplay.gameObject.SetActive (true);
			scoreDisplay.text = "Your score was " + score.GetComponent<ScoreSaver> ().score + "\nA new High Score!";
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Submit()
	{
		scoreScript.saveScore (initials.text, scoreScript.mode);
		// Reset after saving so the next run starts from zero.
		scoreScript.score = 0;
		Application.LoadLevel ("Main Menu");
	}

	public void Mm()
	{
		scoreScript.score = 0;
		Application.LoadLevel ("Main Menu");
	}
}
