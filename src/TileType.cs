/// <summary>
/// Tile shapes. Turns cycle only the corner and straight ones.
/// </summary>
public enum TileType {
	Empty,
	Slot,
	Horizontal,
	Vertical,
	UpLeft,
	UpRight,
	DownLeft,
	DownRight,
	StartUp,
	StartDown,
	StartLeft,
	StartRight,
	EndUp,
	EndDown,
	EndLeft,
	EndRight
}
