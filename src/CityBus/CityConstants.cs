/*
 * Holds shared tuning values for the bus game as public static fields, so any script can read or
 * change them at runtime; BusController uses the standing ratio and the ray length.
 */
using UnityEngine;

namespace CityBus
{
    public class CityConstants
    {
        public static float callDistance_BusConductor = 15f;

        public static float busStandingPositionRatio = 0.8f;

        public static float maxDistanceToRaycastForOuterBusPositions = 3f;

        public static float animationSpeed = 2f;

        /// <summary>
        /// 10000 is 100 squared.
        /// </summary>
        public static float busStoppingSpeedSquare = 10000f;

        public static int illegalSignalCrossingChallanAmount = 10;
        public static string illegalSignalCrossingChallanMessage = "traffic signal violation";

        public static int accidentFineAmount = 10;
        public static string accidentDisplayMessage = "bumped";

        public static int brakeFailPenalty = 10;
        public static string brakeFailMessage = "Hard Brakes. Watch out your speed";

        public static int cityBusFare = 200;
        public static string welcomeMessage = " ";
        
    }
}
