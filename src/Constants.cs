/// <summary>
/// Holds game-wide settings as mutable static fields: whether play is normal or a tutorial, the
/// message for each driving check, and the XP amount paired with each check. The xp string is a
/// suffix for amount text. Any code can read or change these fields.
/// </summary>
public class Constants
{
    public enum GAME_MODE
    {
        NORMAL,
        TUTORIAL
    }

    public static GAME_MODE GameMode = GAME_MODE.NORMAL;

    public static string msgBeltError = "Fasten your seat belt!";
    public static string msgBeltCor = "Seat belt fastened";
    public static string msgIndiError = "Wrong indicator";
    public static string msgnoIndiError = "No indicator";
    public static string msgIndiCor = "Indicator given";
    public static string msgNoCrossingError = "No crossing here";
    public static string msgSignalError = "Signal jumped";
    public static string msgSignalCor = "Stopped at the signal";
    public static string msgSpeedError = "Over speeding";
    public static string msgCollision = "Collision";

    public static int beltXP = 10;
    public static int indiXP = 10;
    public static int nocrossingXP = 10;
    public static int signalXP = 20;
    public static int speedXP = 10;
    public static int collisionXP = 20;

    public static string xp = " XP";
}
