/// <summary>
/// 游戏状态: GameManager starts in GameEnd so that its first change to Ready runs GameReady.
/// </summary>
public enum GameState
{
    Ready,
    Gameing,
    GameEnd,
}
