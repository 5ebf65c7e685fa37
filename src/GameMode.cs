// The values SV.gameMode takes
public class GameMode {
	public const int Levels = 0;
	public const int Survival = 1;
}
