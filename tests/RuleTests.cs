/*
 * Checks the rules beneath the jobs. These are how completing a level unlocks levels and episodes,
 * how button, tilt and wheel steering map to steer input, that taps do nothing once the level has
 * failed, and that the indicators and hazard lights switch each other off. Each test uses
 * SceneTest's fresh prefs and scene and drives them with Engine.Run. CompleteLevel loads the scene
 * itself, so any prefs it should see are set before calling it.
 */
using System.Linq;
using EVP;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests : SceneTest
{
    /// <summary>
    /// Waits 0.6 seconds for the first stand to open, then activates the next stand twice to finish
    /// the stands. Within 1.1 seconds the level must be complete.
    /// </summary>
    void CompleteLevel()
    {
        Engine.LoadScene();
        Engine.Run(0.6f);
        scene.levelManager.ActivateNextBusStand();
        scene.levelManager.ActivateNextBusStand();
        Engine.Run(1.1f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, State);
    }

    [Fact]
    public void Unlocking_Level12OpensTheNextEpisode_ReplayingALowerLevelChangesNothing()
    {
        // Twelve copies of the one level make level 12 the episode's last. Completing it moves to
        // episode 2 and unlocks it, keeps 12 unlocked, and stores three stars at index 11.
        scene.levelManager.cityBusLevels = Enumerable.Repeat(scene.level, 12).ToArray();
        UserPrefs.currentLevel = UserPrefs.unlockLevelsArrays[0] = 12;
        CompleteLevel();
        Assert.Equal((2, 12, true, true, 3), (UserPrefs.currentEpisode, UserPrefs.unlockLevelsArrays[0], UserPrefs.episodeUnlockArray[1], UserPrefs.isNewEpisodeUnlocked, UserPrefs.unlockedEpisodeNumber));
        Assert.Equal(3, UserPrefs.starsAgainstLevel[11]);

        // Replaying level 1 with five levels unlocked leaves the episode at 1 and the unlock count
        // at 5.
        Reload();
        UserPrefs.currentEpisode = UserPrefs.currentLevel = 1;
        UserPrefs.unlockLevelsArrays[0] = 5;
        CompleteLevel();
        Assert.Equal((1, 5), (UserPrefs.currentEpisode, UserPrefs.unlockLevelsArrays[0]));
    }

    [Fact]
    public void SteeringButtons_RampOneStepAtATime_AndSwingBackThreeTimesAsFast()
    {
        Ready();
        // The left button ramps the steer at 0.5 per second: −0.5 after one second, held at −1
        // after 2.2.
        Hud.onPressTurnLeft(true);
        Engine.Run(1);
        Assert.Equal(-0.5f, Vehicle.steerInput, 4);
        Engine.Run(1.2f);
        Assert.Equal(-1, Vehicle.steerInput);
        Hud.onReleaseTurnLeft();
        // The right button moves the steer back three times as fast, 1.5 per second, so 0.2
        // seconds takes −1 to −0.7. After release it returns to 0 within 1.2 seconds and the turn
        // status reads 0.
        Hud.onPressTurnRight(true);
        Engine.Run(0.2f);
        Assert.Equal(-0.7f, Vehicle.steerInput, 4);
        Hud.onReleaseTurnRight();
        Engine.Run(1.2f);
        Assert.Equal(0, Vehicle.steerInput);
        Assert.Equal(0, WheelControllerGenericNew.curStatus.turn);
    }

    [Fact]
    public void Tilt_HasADeadZone_AndAStrongTiltGivesFullLock_TheWheelSteersDirectly()
    {
        // Factor 1 is tilt steering. A sideways tilt of 0.15 falls in the dead zone. A tilt of 0.5
        // gives 0.75 and a turn status of 1, and 0.8 saturates at full lock of 1.
        UserPrefs.accelerometerFactor = 1;
        Ready();
        Input.acceleration = new Vector3(0.15f, 0, 0);
        Engine.Run(0.1f);
        Assert.Equal(0, Vehicle.steerInput);
        Input.acceleration = new Vector3(0.5f, 0, 0);
        Engine.Run(0.1f);
        Assert.Equal(0.75f, Vehicle.steerInput, 4);
        Assert.Equal(1, WheelControllerGenericNew.curStatus.turn);
        Input.acceleration = new Vector3(0.8f, 0, 0);
        Engine.Run(0.1f);
        Assert.Equal(1, Vehicle.steerInput);

        // Factor 0 reads the wheel directly: an angle of −180 gives −0.5 steer within a tenth of a
        // second.
        UserPrefs.accelerometerFactor = 0;
        Hud.steeringWheel.angle = -180;
        Engine.Run(0.1f);
        Assert.Equal(-0.5f, Vehicle.steerInput, 4);
    }

    [Fact]
    public void TapsAreIgnoredOutsideGameplay()
    {
        Ready();
        scene.levelManager.LevelFail();
        // The failed level hides the HUD, so it is shown again by hand for the taps to reach its
        // methods. Each tap must leave the input flags, the R sprite, the camera mode, the time
        // scale and the CRASHED state untouched.
        Hud.gameObject.SetActive(true);
        Hud.onPressAccelerateForward(true);
        Hud.onPressBrake(true);
        Hud.onPressTurnLeft(true);
        Hud.onClickFwdDrive();
        Hud.onClickCameraButton();
        Hud.onClickPauseButton();
        Assert.False(HUDMenuEventListner.isAccel || HUDMenuEventListner.isBrakePressed || HUDMenuEventListner.isLeft);
        Assert.Equal("R-up", Hud.RBtn.spriteName);
        Assert.Equal(0, Hud.cameraController.cameraMode);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(GameManager.GameState.CRASHED, State);
    }

    [Fact]
    public void IndicatorsAndHazard_ExcludeEachOther()
    {
        Ready();
        // The left indicator sets indi to −1. Switching to right turns left off and records 1 as
        // both current and last.
        Hud.onClickLeftIndi();
        Assert.True(HUDMenuEventListner.leftindi && Hud.btnleftIndiOn.activeSelf);
        Assert.Equal(-1, WheelControllerGenericNew.curStatus.indi);
        Hud.onClickRightIndi();
        Assert.True(HUDMenuEventListner.rightindi && !HUDMenuEventListner.leftindi && !Hud.btnleftIndiOn.activeSelf);
        Assert.Equal((1, 1), (WheelControllerGenericNew.curStatus.indi, WheelControllerGenericNew.curStatus.lastIndi));
        // The hazard turns the right indicator off, and a later indicator turns the hazard off
        // everywhere: flag, status, buttons and visuals.
        Hud.onClickHazard();
        Assert.True(HUDMenuEventListner.hazard && !HUDMenuEventListner.rightindi && !Hud.btnrightIndiOn.activeSelf);
        Hud.onClickLeftIndi();
        VehicleVisuals visuals = Vehicle.GetComponent<VehicleVisuals>();
        Assert.True(HUDMenuEventListner.leftindi && !HUDMenuEventListner.hazard && !Hud.btnHazardON.activeSelf);
        Assert.False(WheelControllerGenericNew.curStatus.isHazard || Hud.btnhazardOn.activeSelf || visuals.hazardIndicators);
        // A second click on the left indicator switches it off, putting indi back to 0 while
        // lastIndi keeps −1.
        Hud.onClickLeftIndi();
        Assert.Equal((0, -1), (WheelControllerGenericNew.curStatus.indi, WheelControllerGenericNew.curStatus.lastIndi));
        Hud.onClickHazard();
        Assert.True(WheelControllerGenericNew.curStatus.isHazard && visuals.hazardIndicators);
        Hud.onClickRightIndi();
        Assert.False(WheelControllerGenericNew.curStatus.isHazard || visuals.hazardIndicators);
    }
}
