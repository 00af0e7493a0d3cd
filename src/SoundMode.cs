/// <summary>
/// Seven values, MainMenu through GameOver, numbered 0 to 6 in declared order.
/// </summary>
public enum SoundMode
{
    MainMenu,
    Chapter1,
    Chapter2,
    Chapter3,
    Chapter4,
    EndGame,
    GameOver
}
