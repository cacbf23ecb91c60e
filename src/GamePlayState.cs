/// <summary>
/// Round state: None when unset, otherwise Play, Win or Lose.
/// </summary>
public enum GamePlayState
{
    None,
    Play,
    Win,
    Lose,
}
