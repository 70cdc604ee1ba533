/// <summary>
/// Battle state; Prepare is the state before any battle.
/// </summary>
public enum GameState
{
    Prepare,
    Playing,
    Win,
    Lose
}
