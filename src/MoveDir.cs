/// <summary>
/// The four directions a tile can be moved in.
/// </summary>
public enum MoveDir {
	Up,
	Down,
	Left,
	Right
}
