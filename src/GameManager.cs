/// <summary>
/// Static holder for the single shared GameData instance; assigning Data replaces it.
/// </summary>
public static class GameManager {

	private static GameData data = new GameData();

	public static GameData Data{
		get { return data; }
		set { data = value; }
	}
}
