/// <summary>
/// Player animation states. Show prints the state for each player.
/// </summary>
public enum PlayerStateToAnimation {
	Idle,
	Idle2,
	Run,
	Die,
	Win
}
