/// <summary>
/// Stages of play, from the title and shop screens to game over.
/// </summary>
public enum GameState
{
	TitleScreen,
	ShopScreen,
	Reset,
	Gameplay,
	DeadWait,
	Continue,
	LevelComplete,
	GameOver
}
