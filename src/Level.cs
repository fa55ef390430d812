/*
 * Serializable description of one puzzle level: its tile layout, hint tiles, name, target move
 * count and time, camera position, and whether star mode applies. Private fields are marked for
 * Unity serialization and exposed through plain get/set properties with no checks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class Level {

	/// <summary>
	/// tiles and hints have no initializer, so they are null until assigned; name starts empty and
	/// camPosition starts at the zero vector.
	/// </summary>
	[UnityEngine.SerializeField]
	private List<TileData> tiles;

	[UnityEngine.SerializeField]
	private List<TileHint> hints;

	[UnityEngine.SerializeField]
	private string name = string.Empty;

	[UnityEngine.SerializeField]
	private int targetMoves;

	[UnityEngine.SerializeField]
	private float targetTime;

	[UnityEngine.SerializeField]
	private Vector3 camPosition;

	[UnityEngine.SerializeField]
	private bool isStarMode;

	public string Name{
		get { return name; }
		set { name = value; }
	}

	public List<TileData> Tiles{
		get { return tiles; }
		set { tiles = value; }
	}

	public List<TileHint> Hints{
		get { return hints; }
		set { hints = value; }
	}

	public int TargetMoves{
		get { return targetMoves; }
		set { targetMoves = value; }
	}

	public float TargetTime{
		get { return targetTime; }
		set { targetTime = value; }
	}

	public Vector3 CamPosition{
		get { return camPosition; }
		set { camPosition = value; }
	}


	public bool IsStarMode{
		get { return isStarMode; }
		set { isStarMode = value; }
	}
}
