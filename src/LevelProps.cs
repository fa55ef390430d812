/*
 * Saved progress for one level: its name, whether it is unlocked and complete, its stars and its
 * best move count. Unity serializes the private fields, and plain properties expose them.
 */
using System;

[Serializable]
public class LevelProps {

	[UnityEngine.SerializeField]
	private string name = string.Empty;

	[UnityEngine.SerializeField]
	private bool levelUnlock;

	[UnityEngine.SerializeField]
	private bool levelComplete;

	[UnityEngine.SerializeField]
	private int stars;

	[UnityEngine.SerializeField]
	private int bestMoves;

	public string Name{
		get { return name; }
		set { name = value; }
	}

	public bool LevelUnlock{
		get { return levelUnlock; }
		set { levelUnlock = value; }
	}

	public bool LevelComplete{
		get { return levelComplete; }
		set { levelComplete = value; }
	}

	public int Stars{
		get { return stars; }
		set { stars = value; }
	}

	public int BestMoves{
		get { return bestMoves; }
		set { bestMoves = value; }
	}
}
