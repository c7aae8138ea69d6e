using UnityEngine;

/// <summary>
/// On the bus: the state of its switches as the HUD sets them, and the end of a parking level.
/// </summary>
public class WheelControllerGenericNew : MonoBehaviour
{
    public class Status
    {
        /// <summary>
        /// -1 left, 0 none, 1 right.
        /// </summary>
        public int turn, indi, lastIndi;
        public bool engine, isWiper, doorOpened, isHazard, seatbelt, sportsMode;
    }

    public static Status curStatus = new Status();

    /// <summary>
    /// True until the first fastened belt has been rewarded.
    /// </summary>
    public static bool isFirstTime = true;

    void Awake()
    {
        // Each level starts with the engine off and every switch off.
        curStatus = new Status();
        isFirstTime = true;
    }

    public void levelCompleted(float delay)
    {
        Invoke("CompleteLevel", delay);
    }

    void CompleteLevel()
    {
        GameManager.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND, GameManager.GameState.LEVELCOMPLETE);
    }
}
