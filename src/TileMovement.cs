/*
 * Turns mouse input on a tile into moves and turns. A press whose raycast lands on this tile
 * selects it. The release either counts as a tap, which turns a rotable tile, or a swipe, whose
 * larger drag axis goes to TileManager.Move. Input is ignored while the game is paused, over, or
 * has a complete path. In hint mode only TileManager's current tile responds. Freezing and
 * assembly go through Animator triggers, and an assembling tile keeps its collider off until
 * assembly is done.
 */
using UnityEngine;

/// <summary>
/// Input of a movable tile (press, then swipe or tap) and the turns, freezing and assembly that
/// NextTileManager asks for.
/// </summary>
public class TileMovement : MonoBehaviour {

	// Drags shorter than this on both screen axes, in pixels, count as a tap.
	private const float tapThreshold = 10f;

	private TileManager tileManager;
	private bool selected;
	private Vector3 pressPosition;

	private void Start() {
		// Start needs an object tagged TileManager and a NextTileManager on this tile.
		tileManager = GameObject.FindWithTag("TileManager").GetComponent<TileManager>();

		// With its collider off, the tile cannot be hit until AssembleTile(true) turns it back on.
		if (GetComponent<NextTileManager>().assemble) {
			GetComponent<Collider>().enabled = false;
		}
	}

	private void Update() {
		if (GameManager.Data.IsPaused || GameManager.Data.IsGameOver || GameManager.Data.IsPathComplete) {
			// Clearing the selection means a release after a pause or the end of a game does
			// nothing.
			selected = false;
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			// The first hit within 1000 units must be this tile.
			if (Physics.Raycast(ray, out hit, 1000f) && hit.transform == transform && CanMove()) {
				if (IsFrozen()) {
					AudioManager.Play2D("ClickDisable");
				} else {
					selected = true;
					pressPosition = Input.mousePosition;
					AudioManager.Play2D("TileSelect");
				}
			}
		}

		if (Input.GetMouseButtonUp(0) && selected) {
			selected = false;
			Vector3 drag = Input.mousePosition - pressPosition;

			// A drag of (6, -8) is a tap, (30, 12) moves Right, and (5, -40) moves Down. Equal
			// axes such as (20, 20) count as vertical and move Up.
			if (Mathf.Abs(drag.x) < tapThreshold && Mathf.Abs(drag.y) < tapThreshold) {
				// A turn is not a hint's move, so taps don't turn tiles in hint mode.
				if (GetComponent<NextTileManager>().rotable && !GameManager.Data.IsHintMode) {
					RotateTile();
					tileManager.UpdateTiles(transform);
				}
			} else if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y)) {
				tileManager.Move(transform, drag.x > 0 ? MoveDir.Right : MoveDir.Left);
			} else {
				tileManager.Move(transform, drag.y > 0 ? MoveDir.Up : MoveDir.Down);
			}
		}
	}

	private bool CanMove() {
		if (!GameManager.Data.IsHintMode) {
			return true;
		}
		// In hint mode only the current hint's tile can be pressed. With no current hint, no tile
		// can.
		return tileManager.CurrentTile != null && tileManager.CurrentTile.tile == transform;
	}

	private bool IsFrozen() {
		NextTileManager nextTile = GetComponent<NextTileManager>();
		// A tile counts as frozen only when it is marked to freeze and its move count has reached
		// 0.
		return nextTile.isToFreeze && nextTile.toFreezeMoves == 0;
	}

	public void RotateTile() {
		Turn(90, true);
	}

	public void UnRotateTile() {
		Turn(-90, false);
	}

	// Types follow CreateTile's angles: UpLeft 0, UpRight 90, DownRight 180, DownLeft 270;
	// Vertical 0, Horizontal 90.
	private void Turn(float angle, bool clockwise) {
		transform.rotation *= Quaternion.Euler(0, angle, 0);
		AudioManager.Play2D("RotateTile");

		NextTileManager nextTile = GetComponent<NextTileManager>();
		TileType type = nextTile.type;

		switch (type) {
			case TileType.UpLeft:
				// Clockwise, UpLeft becomes UpRight. Counter-clockwise, it becomes DownLeft. Four
				// turns the same way return the tile to where it began.
				type = clockwise ? TileType.UpRight : TileType.DownLeft;
				break;
			case TileType.UpRight:
				type = clockwise ? TileType.DownRight : TileType.UpLeft;
				break;
			case TileType.DownRight:
				type = clockwise ? TileType.DownLeft : TileType.UpRight;
				break;
			case TileType.DownLeft:
				type = clockwise ? TileType.UpLeft : TileType.DownRight;
				break;
			case TileType.Vertical:
				// Straight tiles swap in either direction.
				type = TileType.Horizontal;
				break;
			case TileType.Horizontal:
				type = TileType.Vertical;
				break;
			default:
				// Other types keep their type and name, though the transform has already turned.
				return;
		}

		nextTile.type = type;
		// The name follows the type, for example UpRightTile.
		gameObject.name = type + "Tile";
	}

	public void FreezeTile() {
		AudioManager.Play2D("FreezeTile");
		GetComponent<Animator>().SetTrigger("Freeze");
	}

	public void UnFreezeTile() {
		GetComponent<Animator>().SetTrigger("UnFreeze");
	}

	public void AssembleTile(bool done) {
		GetComponent<Animator>().SetTrigger("Assemble");

		if (done) {
			// Only a call with done makes the tile pressable again and plays the sound.
			GetComponent<Collider>().enabled = true;
			AudioManager.Play2D("AssembleTile");
		}
	}

	public void UnAssembleTile() {
		GetComponent<Animator>().SetTrigger("UnAssemble");
		// The tile cannot be pressed again until a later AssembleTile(true).
		GetComponent<Collider>().enabled = false;
	}
}
