/// <summary>
/// A singleton holding the current game state, which starts as GAMEPLAY. Changing the state only
/// stores the value, and changing the sound only asks SoundManager to play the matching clip. The
/// combined overload stores the state first, then plays the sound.
/// </summary>
public class GameManager : SingeltonBase<GameManager>
{
    public enum SoundState
    {
        LEVELSUCCESSSOUND,
        LEVELFAILSOUND,
        VEHICLESTARTSOUND,
        BUTTONCLICKSOUND
    }

    public enum GameState
    {
        GAMEPLAY,
        PAUSED,
        CRASHED,
        LEVELOUTOFTIME,
        LEVELCOMPLETE
    }

    GameState currentState = GameState.GAMEPLAY;

    public void ChangeState(SoundState sound, GameState state)
    {
        ChangeState(state);
        ChangeState(sound);
    }

    public void ChangeState(GameState state)
    {
        currentState = state;
    }

    /// <summary>
    /// Plays the sound and keeps the state.
    /// </summary>
    public void ChangeState(SoundState sound)
    {
        SoundManager.Instance.PlaySound(sound);
    }

    public GameState GetCurrentGameState()
    {
        return currentState;
    }
}
