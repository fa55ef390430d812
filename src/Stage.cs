/*
 * Saved state for one stage: its world id, its own id, its name, and its unlocked and completed
 * flags. These live in private fields that Unity serializes and are exposed through properties
 * without checks.
 */
using System;

[Serializable]
public class Stage {

	[UnityEngine.SerializeField]
	private int idWorld;

	[UnityEngine.SerializeField]
	private int id;

	[UnityEngine.SerializeField]
	private string name = string.Empty;

	[UnityEngine.SerializeField]
	private bool unlock;

	[UnityEngine.SerializeField]
	private bool completed;

	public int IdWorld{
		get { return idWorld; }
		set { idWorld = value; }
	}

	public int Id{
		get { return id; }
		set { id = value; }
	}

	public string Name{
		get { return name; }
		set { name = value; }
	}

	public bool Unlock{
		get { return unlock; }
		set { unlock = value; }
	}

	public bool Completed{
		get { return completed; }
		set { completed = value; }
	}
}
