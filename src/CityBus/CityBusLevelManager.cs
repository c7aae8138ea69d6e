/*
 * Drives one level: it picks the level entry from the saved level number, turns on its direction
 * objects, then walks through the level's active bus stands one at a time through
 * CityBusStandsManager. Finishing the last stand leads to a delayed win screen that updates saved
 * progress; running out of time and crashing end the level through their own methods. A single
 * isLevelPlaying flag lets the first end event take effect and ignores the rest until a revive
 * sets it again. Other scripts reach this object through the static instance set in OnEnable.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace CityBus
{
    public class CityBusLevelManager : MonoBehaviour
    {
        /// <summary>
        /// Set by OnEnable to the first enabled instance and cleared in OnDisable; a second enabled
        /// copy only logs an error and does not replace it.
        /// </summary>
        public static CityBusLevelManager instance;

        public Material cloudyWeatherSkybox;

        public CityBusLevel[] cityBusLevels;

        [HideInInspector]
        public CityBusLevel currentLevel;
        [HideInInspector]
        public int currentActiveStandIndex;

        private bool isLevelPlaying = true;

        private void Awake()
        {
            // Random.Range over floats gives about an even chance of the cloudy sky, which also
            // turns on the main camera's first child.
            if (cloudyWeatherSkybox && UnityEngine.Random.Range(0f, 1f) >= 0.5f)
            {
                RenderSettings.skybox = cloudyWeatherSkybox;
                Camera.main.transform.GetChild(0).gameObject.SetActive(true);
            }

            // UserPrefs.currentLevel is 1-based, so level 1 maps to element 0.
            currentLevel = cityBusLevels[UserPrefs.currentLevel - 1];
            for (int i = 0; i < currentLevel.directions.Length; i++)
            {
                currentLevel.directions[i].SetActive(true);
            }
        }

        private void Start()
        {
            currentActiveStandIndex = 0;
            // The half-second delay lets every CityBusStand run its Start, registering itself and
            // collecting its renderers, before the first stand is activated.
            Invoke("ActivateCurrentActiveBusStand", 0.5f);
        }

        void ActivateCurrentActiveBusStand()
        {
            ActivateBusStand(currentLevel.activeStands[currentActiveStandIndex].stand);
            DebugNew.Log("Activating Bus Stand: " + currentLevel.activeStands[currentActiveStandIndex].stand);
        }

        public void ActivateNextBusStand()
        {
            // After the last stand the index equals activeStands.Length, so the passenger-count
            // getters below must not be called in that state.
            currentActiveStandIndex++;
            if (currentActiveStandIndex < currentLevel.activeStands.Length)
            {
                ActivateCurrentActiveBusStand();
            } else
            {
                DebugNew.LogError("Level Complete!!!");
                LevelComplete();
                CityBusStandsManager.instance.DeactivateCurrentBusStand();
            }
        }

        void ActivateBusStand(int index)
        {
            CityBusStandsManager.instance.ActivateBusStand(index);
        }

        #region Game win and fail events

        /// <summary>
        /// Indicators are cleared on every call, but only the first call while playing schedules
        /// the win screen one second later.
        /// </summary>
        void LevelComplete()
        {
            BusConductor.instance.hud.ResetIndicators();
            if (!isLevelPlaying)
                return;
            isLevelPlaying = false;
            Invoke("LevelCompleteReal", 1f);

        }

        void LevelCompleteReal()
        {
            BusConductor.instance.hud.ResetIndicators();

            // Mutes and freezes the bus that the HUD targets, then hides the HUD before the state
            // change.
            BusConductor.instance.hud.target.GetComponent<EVP.VehicleAudio>().MuteSound(true);
            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = true;
            SingeltonBase<SubMenusManager>.Instance.DisableHud();
            // Only beating the highest unlocked level of the current episode unlocks another; e.g.
            // finishing level 5 when 5 is the highest raises it to 6, with a cap of 12 per
            // episode.
            if (UserPrefs.currentLevel == UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1])
            {
                if (UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] + 1 <= 12)
                {
                    UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1]++;
                  

                }
                else
                  

                    if (UserPrefs.currentEpisode < 2)
                {
                    UserPrefs.currentEpisode++;
                    UserPrefs.episodeUnlockArray[UserPrefs.currentEpisode - 1] = true;
                    UserPrefs.isNewEpisodeUnlocked = true;
                    UserPrefs.unlockedEpisodeNumber = UserPrefs.currentEpisode + 1;

                  
                }
            }

            int noOfPassengersRemaining = 3;
            if (noOfPassengersRemaining > 0 && noOfPassengersRemaining <= 35)
            {
                UserPrefs.starsAgainstLevel[UserPrefs.currentLevel - 1] = 3;

            }
            else if (noOfPassengersRemaining > 30 && noOfPassengersRemaining <= 65)
            {
                UserPrefs.starsAgainstLevel[UserPrefs.currentLevel - 1] = 2;

            }
            else
            {
                UserPrefs.starsAgainstLevel[UserPrefs.currentLevel - 1] = 1;

            }

            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND,GameManager.GameState.LEVELCOMPLETE);
            // Saves the unlock and star values changed above.
            UserPrefs.Save();
        }
        /// <summary>
        /// Works like LevelFail, except that the bus sound stays on and the game moves to the
        /// out-of-time state.
        /// </summary>
        public void OutofTime() {

            BusConductor.instance.hud.ResetIndicators();
            if (!isLevelPlaying)
                return;
            isLevelPlaying = false;
            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = true;

            SingeltonBase<SubMenusManager>.Instance.DisableHud();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND, GameManager.GameState.LEVELOUTOFTIME);

        }

        public void LevelFail()
        {
            BusConductor.instance.hud.ResetIndicators();
            if (!isLevelPlaying)
                return;
            isLevelPlaying = false;
            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = true;
            BusConductor.instance.hud.target.GetComponent<EVP.VehicleAudio>().MuteSound(true);
            SingeltonBase<SubMenusManager>.Instance.DisableHud();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND,GameManager.GameState.CRASHED);
        }

        #endregion

        #region Life revive events

        /// <summary>
        /// Setting isLevelPlaying back to true lets a later win, fail or time-out take effect
        /// again; this calls the HUD's setFuelTime, whereas ReviveWithHalfFuel calls
        /// SetHalfFuelTime.
        /// </summary>
        public void Revive()
        {
            isLevelPlaying = true;
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
            SingeltonBase<SubMenusManager>.Instance.EnableHud();
            BusConductor.instance.hud.setFuelTime();

        }
        public void ReviveWithHalfFuel() {
            isLevelPlaying = true;
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
            SingeltonBase<SubMenusManager>.Instance.EnableHud();
            BusConductor.instance.hud.SetHalfFuelTime();
        }

        #endregion

        public void OnEnable()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Another instance of Bus Conductor already exists.");
            }
        }

        public void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
            else
            {
                Debug.LogError("Bus Conductor instance is not this!");
            }
        }

        public int GetNoOfPassengersAlreadyStandingForCurrentLevel()
        {
            // These three getters read the level entry for the stand at currentActiveStandIndex,
            // not scene state.
            return currentLevel.activeStands[currentActiveStandIndex].noAlreadyStanding;
        }

        public int GetNoOfPassengersToDepart()
        {
            return currentLevel.activeStands[currentActiveStandIndex].noToDepart;
        }

        public int GetNoOfPassengersToArrive()
        {
            return currentLevel.activeStands[currentActiveStandIndex].noToArrive;
        }

        public Transform GetBusSpawningTransform()
        {
            // Unity's overloaded truth test also treats a destroyed transform as missing.
            if (currentLevel.busSpawningTransform)
            {
                return currentLevel.busSpawningTransform;
            }

            DebugNew.LogError("CityBusLevelManager.GetBusSpawningTransform() returning null");
            return null;
        }

    }
}
