using UnityEngine;

/// <summary>
/// A star or hint on the board, told apart by its object name ("Star(Clone)", "Hint(Clone)"),
/// taken when a character comes within 0.5 of it on the x-z plane.
/// </summary>
public class Pickup : MonoBehaviour {

	private const float reach = 0.5f;

	private bool taken;

	private void Update() {
		if (taken || (!IsNear(TileManager.nino) && !IsNear(TileManager.nina))) {
			return;
		}

		taken = true;

		if (gameObject.name.StartsWith("Star")) {
			GameManager.Data.CurrentLevelStars += 1;
			AudioManager.Play2D("Star");
		} else if (gameObject.name.StartsWith("Hint")) {
			GameManager.Data.AvailableHints += 1;
			AudioManager.Play2D("TakeHint");
		}

		Destroy(gameObject);
	}

	private bool IsNear(Transform player) {
		if (player == null) {
			return false;
		}

		Vector3 offset = player.position - transform.position;
		return offset.x * offset.x + offset.z * offset.z <= reach * reach;
	}
}
