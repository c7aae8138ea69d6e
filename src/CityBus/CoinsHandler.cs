using UnityEngine;

namespace CityBus
{
    public class CoinsHandler : MonoBehaviour
    {
        public int coins;

        /// <summary>
        /// Takes the fine and shows the message as the HUD shows a deduction.
        /// </summary>
        public void DeductCoins(int amount, string message)
        {
            coins -= amount;
            HUDMenuEventListner.msg = message + " -" + amount;
            BusConductor.instance.hud.ded_xp();
        }
    }
}
