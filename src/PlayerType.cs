/// <summary>
/// The two characters. The pools build one character per value.
/// </summary>
public enum PlayerType {
	Nino,
	Nina
}
