public static class GameManager {

	private static GameAA data = new GameAA();

	public static GameAA Data{
		get { return data; }
		set { data = value; }
	}
}
