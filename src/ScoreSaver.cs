using UnityEngine;
using System.IO;

/// <summary>
/// Carries the mode and the run's score from level to level, and keeps the high-score table in a
/// plain text file: one "score initials" line for each of the five places of each mode.
/// </summary>
public class ScoreSaver : MonoBehaviour
{
	public int mode;
	public int score;

	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// The stored table, all zero while there is no file.
	/// </summary>
	public HighScores passData (int mode)
	{
		HighScores data = new HighScores ();
		if (File.Exists (file ()))
		{
			string[] lines = File.ReadAllLines (file ());
			for (int i = 0; i < 15; i++)
			{
				string[] parts = lines [i].Split (' ', 2);
				data.scores [i / 5, i % 5] = int.Parse (parts [0]);
				data.initials [i / 5, i % 5] = parts [1];
			}
		}
		return data;
	}

	/// <summary>
	/// Puts the score in at its rank among the mode's five, moves the lower ones down and drops the
	/// last.
	/// </summary>
	public void saveScore (string initials, int mode)
	{
		HighScores data = passData (mode);
		int rank = 0;
		while (rank < 5 && data.scores [mode, rank] >= score)
		{
			rank++;
		}
		for (int i = 4; i > rank; i--)
		{
			data.scores [mode, i] = data.scores [mode, i - 1];
			data.initials [mode, i] = data.initials [mode, i - 1];
		}
		if (rank < 5)
		{
			data.scores [mode, rank] = score;
			data.initials [mode, rank] = initials;
		}
		string[] lines = new string[15];
		for (int i = 0; i < 15; i++)
		{
			lines [i] = data.scores [i / 5, i % 5] + " " + data.initials [i / 5, i % 5];
		}
		File.WriteAllLines (file (), lines);
	}

	string file ()
	{
		return Path.Combine (Application.persistentDataPath, "scores.txt");
	}
}

/// <summary>
/// Five best scores for each mode, best first, with the initials beside them.
/// </summary>
public class HighScores
{
	public int[,] scores = new int[3, 5];
	public string[,] initials = new string[3, 5];
}
