/*
 * Drives one puzzle tile. On each move it counts down a freezing tile, rotates an auto-rotating
 * tile, or steps an assembling tile toward stage 3. It tells a forward move from an undo by
 * comparing GameManager.Data.Moves with the last count it saw. After a move it schedules CheckPath
 * a tenth of a second later. On a start tile, CheckPath raycasts for neighbours, and if the exit
 * neighbour has a matching connector name it clears TileManager.path and starts a chain of
 * CheckNext messages. Each link appends its position and passes on through its other exit until an
 * end tile sets IsPathComplete.
 */
using System;
using UnityEngine;

public class NextTileManager : MonoBehaviour
{
	/// <summary>
	/// ResetTile restores this from _type, which Start captures.
	/// </summary>
	public TileType type;
	private TileType _type;

	public bool rotable = false;
	public bool autoRotable = false;
	public bool assemble = false;
	/// <summary>
	/// Moves left until the tile freezes; a positive value at Start makes it a freezing tile, and
	/// _toFreezeMoves keeps the start count for ResetTile.
	/// </summary>
	public int toFreezeMoves = 0;

	public GameObject left;
	public GameObject right;
	public GameObject up;
	public GameObject down;

	public bool isToFreeze;
	/// <summary>
	/// Assembly stage: rises on forward moves, falls on undo; 3 means fully assembled.
	/// </summary>
	private int movesToAssemble;
	/// <summary>
	/// Last seen GameManager.Data.Moves, starting at 0.
	/// </summary>
	private int currentMoves;
	private int _toFreezeMoves;
	private bool isUndo;

	void Start()
	{
		if (toFreezeMoves > 0)
		{
			isToFreeze = true;
			_toFreezeMoves = toFreezeMoves;
		}
		_type = type;
	}

	/// <summary>
	/// Returns the tile to its start state. An assembling tile also has its collider disabled, so
	/// neighbour raycasts miss it.
	/// </summary>
	public void ResetTile ()
	{
		type = _type;
		movesToAssemble = 0;
		currentMoves = 0;
		isUndo = false;
		toFreezeMoves = _toFreezeMoves;
		if (assemble)
		{
			GetComponent<Collider>().enabled = false;
		}
	}

/// <summary>
/// A rise in Moves counts as a forward move, e.g. 4 to 5. An equal or lower value counts as undo,
/// e.g. 5 to 4, so a first call with Moves still 0 is also treated as undo.
/// </summary>
public void ReceiveMove(Transform _tile)
	{
		if(GameManager.Data.Moves > currentMoves)
			isUndo = false;
		else
			isUndo = true;

		currentMoves = GameManager.Data.Moves;

		// The freeze counter changes only when this tile is the one moved; it freezes at 0 and
		// unfreezes when undo takes it back from 0.
		if (isToFreeze && _tile == transform)
		{

			if(!isUndo){
				toFreezeMoves -= 1;
				if (toFreezeMoves == 0)
					GetComponent<TileMovement>().FreezeTile();
			}else{
				toFreezeMoves += 1;
				if (toFreezeMoves == 1)
					GetComponent<TileMovement>().UnFreezeTile();
			}
		}
		else if(autoRotable)
		{
			// On undo an auto-rotating corner turns back, but straight pieces (names with Vertical
			// or Horizontal) call RotateTile even on undo.
			if(isUndo && !gameObject.name.Contains("Vertical") && !gameObject.name.Contains("Horizontal"))
				GetComponent<TileMovement>().UnRotateTile();
			else
				GetComponent<TileMovement>().RotateTile();	
		}
		else if (assemble)
		{
			// Forward moves 1, 2 and 3 call AssembleTile(false), AssembleTile(false) and
			// AssembleTile(true); past 3 nothing is called. On undo any stage below 3 unassembles.
			if(isUndo)
			{
				movesToAssemble -= 1;
				
				if (movesToAssemble < 3)
					GetComponent<TileMovement>().UnAssembleTile();
			}else{
				movesToAssemble += 1;

				if (movesToAssemble < 3)
					GetComponent<TileMovement>().AssembleTile(false);
			else if (movesToAssemble == 3)
					GetComponent<TileMovement>().AssembleTile(true);	
			}
		}

		// Cancelling before invoking means several moves within 0.1 s lead to a single CheckPath.
		CancelInvoke("CheckPath");
		Invoke("CheckPath",0.1f);
	}

	/// <summary>
	/// Casts one-unit rays from the tile centre on the XZ plane: +Z is up, -Z down, -X left, +X
	/// right. A side with no collider within one unit stays null.
	/// </summary>
	void UpdateNeighbourTile(){
		left = null;
		right = null;
		up = null;
		down = null;
		
		RaycastHit hit;

		//Check neighbour object of each cube
		if(Physics.Raycast(transform.position,Vector3.forward,out hit,1f)){
			up = hit.transform.gameObject;
		}

		if(Physics.Raycast(transform.position,-Vector3.forward,out hit,1f)){
			down = hit.transform.gameObject;
		}

		if(Physics.Raycast(transform.position,-Vector3.right,out hit,1f)){
			left = hit.transform.gameObject;
		}

		if(Physics.Raycast(transform.position,Vector3.right,out hit,1f)){
			right = hit.transform.gameObject;
		}
	}



	/// <summary>
	/// Only the four start types act; the neighbour on the exit side must name a piece with a
	/// connector facing back, e.g. StartRight accepts Horizontal, UpLeft or DownLeft on its right.
	/// </summary>
	void CheckPath(){
		if (GameManager.Data.IsPathComplete)
				return;
		
		UpdateNeighbourTile ();

		switch (type)
		{
			case TileType.StartRight:
				if (right)
				{
					if(right.name.Contains("Horizontal") || right.name.Contains("UpLeft") || right.name.Contains("DownLeft"))
					{
						TileManager.path.Clear();
						TileManager.path.Add(transform.position);
						right.SendMessage("CheckNext",gameObject);
					}
				}
				break;
			case TileType.StartLeft:
				if (left)
				{
					if(left.name.Contains("Horizontal") || left.name.Contains("UpRight") || left.name.Contains("DownRight"))
					{
						TileManager.path.Clear();
						TileManager.path.Add(transform.position);
						left.SendMessage("CheckNext",gameObject);
					}
				}
				break;
			case TileType.StartUp:
				if (up) {

					if(up.name.Contains("Vertical") || up.name.Contains("DownLeft") || up.name.Contains("DownRight"))
					{
						TileManager.path.Clear();
						TileManager.path.Add(transform.position);
						up.SendMessage("CheckNext",gameObject);
					}
				}
				break;
			case TileType.StartDown:
				if (down) {
					if(down.name.Contains("Vertical") || down.name.Contains("UpLeft") || down.name.Contains("UpRight"))
					{
						TileManager.path.Clear ();
						TileManager.path.Add (transform.position);
						down.SendMessage ("CheckNext", gameObject);
					}
				}
				break;
		}
	}


	/// <summary>
	/// Reached by SendMessage from the previous tile and compared by reference with fresh raycast
	/// results. If prevObj is on the first connector side, the other side is the exit (direction
	/// 1); otherwise the first side is (direction 0). A null exit ends the chain without
	/// completing. Positions added before that stay in TileManager.path until the next CheckPath
	/// clears it. Types without a case only append their position.
	/// </summary>
	void CheckNext(GameObject prevObj)
	{
		UpdateNeighbourTile ();

		TileManager.path.Add (transform.position);

		GameObject nextObj = null;
		
		int direction = 0;

		switch (type)
		{
			case TileType.UpLeft:
				// Example: entered from the left, UpLeft exits up and completes if the tile above
				// is EndDown. Otherwise it forwards only to Vertical, DownLeft or DownRight, which
				// have a downward connector.
				if (prevObj == left)
				{
					nextObj = up;
					direction = 1;
				} else
				{
					nextObj = left;
					direction = 0;
				}
				
				if(nextObj == null)
					return;
				
				if ((direction == 1 && nextObj.name.Contains("EndDown")) || (direction == 0 && nextObj.name.Contains("EndRight")))
				{
					TileManager.path.Add(nextObj.transform.position);
					GameManager.Data.IsPathComplete = true;
				} else
				{
					if (direction == 1)
					{
						if
						(nextObj.name.Contains("Vertical")
							|| nextObj.name.Contains("DownLeft")
							|| nextObj.name.Contains("DownRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}

					if (direction == 0)
					{
						if
						(nextObj.name.Contains("Horizontal")
							|| nextObj.name.Contains("DownRight")
							|| nextObj.name.Contains("UpRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}
				}

				break;
			// Entered from the right, UpRight exits up; otherwise it exits right, where it needs
			// EndLeft or a piece with a left connector.
			case TileType.UpRight:
				if (prevObj == right)
				{
					nextObj = up;
					direction = 1;
				} else
				{
					nextObj = right;
					direction = 0;
				}
				
				if(nextObj == null)
					return;
				
				if ((direction == 1 && nextObj.name.Contains("EndDown")) || (direction == 0 && nextObj.name.Contains("EndLeft")))
				{
					TileManager.path.Add(nextObj.transform.position);
					GameManager.Data.IsPathComplete = true;
				} else
				{
					if (direction == 1)
					{
						if
						(nextObj.name.Contains("Vertical")
							|| nextObj.name.Contains("DownLeft")
							|| nextObj.name.Contains("DownRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}

					if (direction == 0)
					{
						if
						(nextObj.name.Contains("Horizontal")
							|| nextObj.name.Contains("DownLeft")
							|| nextObj.name.Contains("UpLeft"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}
				}

				break;
			// Entered from below, DownRight exits right (EndLeft or a left connector); otherwise
			// it exits down (EndUp or an up connector).
			case TileType.DownRight:
				if (prevObj == down)
				{
					nextObj = right;
					direction = 1;
				} else
				{
					nextObj = down;
					direction = 0;
				}
				
				if(nextObj == null)
					return;
				
				if ((direction == 1 && nextObj.name.Contains("EndLeft")) || (direction == 0 && nextObj.name.Contains("EndUp")))
				{
					TileManager.path.Add(nextObj.transform.position);
					GameManager.Data.IsPathComplete = true;
				} else
				{
					if (direction == 1)
					{
						if
						(nextObj.name.Contains("Horizontal")
							|| nextObj.name.Contains("UpLeft")
							|| nextObj.name.Contains("DownLeft"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}

					if (direction == 0)
					{
						if
						(nextObj.name.Contains("Vertical")
							|| nextObj.name.Contains("UpLeft")
							|| nextObj.name.Contains("UpRight"))
						{		
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}
				}

				break;
			// Entered from below, DownLeft exits left (EndRight or a right connector); otherwise
			// it exits down (EndUp or an up connector).
			case TileType.DownLeft:
				if (prevObj == down)
				{
					nextObj = left;
					direction = 1;
				} else
				{
					nextObj = down;
					direction = 0;
				}
				
				if(nextObj == null)
					return;
				
				if ((direction == 1 && nextObj.name.Contains("EndRight")) || (direction == 0 && nextObj.name.Contains("EndUp")))
				{
					TileManager.path.Add(nextObj.transform.position);
					GameManager.Data.IsPathComplete = true;
				} else
				{
					if (direction == 1)
					{
						if
						(nextObj.name.Contains("Horizontal")
							|| nextObj.name.Contains("UpRight")
							|| nextObj.name.Contains("DownRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}

					if (direction == 0)
					{
						if
						(nextObj.name.Contains("Vertical")
							|| nextObj.name.Contains("UpLeft")
							|| nextObj.name.Contains("UpRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}
				}

				break;
			// Entered from below, it passes up (EndDown or a down connector); otherwise it passes
			// down.
			case TileType.Vertical:
				if (prevObj == down)
				{
					nextObj = up;
					direction = 1;
				} else
				{
					nextObj = down;
					direction = 0;
				}
				
				if(nextObj == null)
					return;
				
				if ((direction == 1 && nextObj.name.Contains("EndDown")) || (direction == 0 && nextObj.name.Contains("EndUp")))
				{
					TileManager.path.Add(nextObj.transform.position);
					GameManager.Data.IsPathComplete = true;
				} else
				{
					if (direction == 1)
					{
						if
						(nextObj.name.Contains("Vertical")
							|| nextObj.name.Contains("DownLeft")
							|| nextObj.name.Contains("DownRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}

					if (direction == 0)
					{
						if
						(nextObj.name.Contains("Vertical")
							|| nextObj.name.Contains("UpLeft")
							|| nextObj.name.Contains("UpRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}
				}

				break;
			// Entered from the left, it passes right (EndLeft or a left connector); otherwise it
			// passes left (EndRight or a right connector).
			case TileType.Horizontal:
				if (prevObj == left)
				{
					nextObj = right;
					direction = 1;
				} else
				{
					nextObj = left;
					direction = 0;
				}
				
				if(nextObj == null)
					return;
				
				if ((direction == 1 && nextObj.name.Contains("EndLeft")) || (direction == 0 && nextObj.name.Contains("EndRight")))
				{
					TileManager.path.Add(nextObj.transform.position);
					GameManager.Data.IsPathComplete = true;
				} else
				{
					if (direction == 1)
					{
						if
						(nextObj.name.Contains("Horizontal")
							|| nextObj.name.Contains("UpLeft")
							|| nextObj.name.Contains("DownLeft"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}

					if (direction == 0)
					{
						if
						(nextObj.name.Contains("Horizontal")
							|| nextObj.name.Contains("UpRight")
							|| nextObj.name.Contains("DownRight"))
						{
							nextObj.SendMessage("CheckNext", gameObject);
						}
					}
				}

				break;
		}
	}
}
