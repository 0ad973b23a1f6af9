/// <summary>
/// A serializable plain data holder with three int arrays and three ints, and no behaviour.
/// </summary>
[System.Serializable]
public class PlayerData {
	public int[] LevelsCurrent;
	public int[] LevelsEnded;
	public int[] LevelsMax;
	public int Score;
	public int GAMEMODE;
	public int Location;
}
