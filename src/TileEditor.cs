/*
 * Registers this level's layout in GameManager.Data.Levels at Start, under its GameObject name, so
 * name lookups such as GetLevelIDs find it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileEditor : MonoBehaviour
{
	public int minMoves;
	public float solveTime;
	public bool isStarMode;
	public Vector3 camPosition;
	public List<TileData> tiles;
	public List<TileHint> hints;
	
	void Start ()
	{
		GameManager.Data.Levels.Add (new Level () {Name = gameObject.name, Tiles = tiles, Hints = hints, TargetMoves = minMoves, TargetTime = solveTime, IsStarMode=isStarMode, CamPosition=camPosition});
	}
}
