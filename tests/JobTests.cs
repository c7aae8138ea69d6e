/*
 * Drives the game scene frame by frame through SceneTest's helpers and checks each job of the game
 * by what it visibly does: stands and passengers, the door and level completion, fuel, failing and
 * reviving, and the HUD's buttons, gauges, messages and tutorial. Each test starts from fresh
 * prefs and a newly built scene. It advances time with Engine.Run, calls the HUD's tap methods
 * directly, and reads state back from the scene, the singletons and UserPrefs. The times passed to
 * Start and Engine.Run add up, so an assertion's moment is the sum of every run since the load.
 * Ready puts a test at 3.2 seconds, just past the countdown's GO.
 */
using System;
using System.Linq;
using CityBus;
using EVP;
using UnityEngine;
using Xunit;

// One test for each job of the game, through the example's scene.
public class JobTests : SceneTest
{
    /// <summary>
    /// The first stand is still closed at 0.4 seconds and open by 0.6, so its collider switches on
    /// somewhere in the 0.2 seconds between.
    /// </summary>
    [Fact]
    public void LevelStart_ShowsTheDirectionsAndOpensTheFirstStandHalfASecondLater()
    {
        Start(0.4f);
        Assert.True(scene.level.directions[0].activeSelf);
        Assert.False(scene.stands[0].GetComponent<BoxCollider>().enabled);
        Engine.Run(0.2f);
        Assert.True(scene.stands[0].GetComponent<BoxCollider>().enabled);

        // Half the loads are cloudy, and only those show the camera's first child.
        bool[] seen = new bool[2];
        // The loop stops as soon as both weathers have turned up, so the final assertion fails
        // only if all 100 loads gave the same weather.
        for (int i = 0; i < 100 && !(seen[0] && seen[1]); i++)
        {
            Reload();
            // Clearing the skybox before each load means a match can only come from that load's
            // own weather choice, not from one left over by the previous scene.
            RenderSettings.skybox = null;
            Engine.LoadScene();
            bool cloudy = RenderSettings.skybox == scene.levelManager.cloudyWeatherSkybox;
            Assert.Equal(cloudy, scene.cameraChild.activeSelf);
            seen[cloudy ? 1 : 0] = true;
        }
        Assert.True(seen[0] && seen[1]);
    }

    [Fact]
    public void AStandOpens_WithItsPassengersOnFreeSeats()
    {
        // At 0.6 seconds the first stand has opened. Its two passengers sit on the first two of
        // its three seats, the third seat stays free, and only this stand shows its arrow.
        Start(0.6f);
        CityBusStand stand = scene.stands[0];
        PersonController[] passengers = stand.GetComponentsInChildren<PersonController>();
        Assert.Equal(2, passengers.Length);
        Assert.Equal(new[] { true, true, false }, stand.passengerWaitingTransforms.Select(s => s.isOccupied));
        Assert.Same(stand.passengerWaitingTransforms[1], passengers[1].busStandSeat);
        // Positions are compared as printed text, so they must agree to the printed precision
        // rather than bit for bit.
        Assert.Equal(stand.passengerWaitingTransforms[1].transform.position.ToString(), passengers[1].transform.position.ToString());
        Assert.True(stand.standIndication.activeSelf && stand.arrow.activeSelf && stand.busStopMeshRenderers[0].gameObject.activeSelf);
        Assert.False(scene.stands[1].arrow.activeSelf);
    }

    [Fact]
    public void AStandWithTooFewSeats_LogsIt()
    {
        // Four standing passengers are asked for at a stand with three seats. The value is set
        // before the load so the stand reads it when it opens.
        scene.level.activeStands[0].noAlreadyStanding = 4;
        Start(0.6f);
        Assert.Contains("Not enough vacant seats", log.ToString());
        // The stand places no more people than it has seats: one per seat, three in all.
        Assert.Equal(3, scene.stands[0].GetComponentsInChildren<PersonController>().Length);
    }

    [Fact]
    public void BusAtAStop_CountsOnlyTheCityBus_NeverBelowZero()
    {
        // Position 40 lies inside the first stand's trigger, so the conductor counts one bus
        // there.
        Start(0.6f);
        MoveBusTo(40);
        Assert.Equal(1, scene.conductor.standingOnBusStop);
        // A plain collider that is not the bus, placed inside the same trigger, must leave the
        // count at one.
        GameObject car = new GameObject("Car");
        car.AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 42);
        Engine.Run(0.06f);
        Assert.Equal(1, scene.conductor.standingOnBusStop);
        MoveBusTo(0);
        Assert.Equal(0, scene.conductor.standingOnBusStop);
        // A second exit for the bus, sent after it has already left, must keep the count at zero
        // rather than take it negative.
        scene.stands[0].gameObject.SendMessage("OnTriggerExit", scene.bus.GetComponent<BoxCollider>());
        Assert.Equal(0, scene.conductor.standingOnBusStop);
    }

    [Fact]
    public void ServingEveryStand_CompletesTheLevel_AndTheProgressIsReadBack()
    {
        // The left indicator goes on before the drive and is checked as reset once the level
        // completes. After 0.1 seconds with the door open, the first stand is served, the second
        // becomes current, and the count of buses at a stop is back to zero.
        Ready();
        Hud.onClickLeftIndi();
        MoveBusTo(40);
        Hud.onClickDoor();
        Engine.Run(0.1f);
        Assert.False(scene.stands[0].standIndication.activeSelf);
        Assert.Same(scene.stands[1], scene.standsManager.currentActiveBusStand);
        Assert.Equal(0, scene.conductor.standingOnBusStop);

        // The door is closed for the drive to the second stop at 80 and opened again there.
        // Completion then lands between 0.5 and 1.1 seconds later, so the state still reads
        // GAMEPLAY at the first check.
        Hud.onClickDoor();
        MoveBusTo(80);
        Hud.onClickDoor();
        Engine.Run(0.5f);
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Engine.Run(0.6f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, State);
        Assert.Equal("levelSuccess", SoundManager.Instance.effects.clip.name);
        Assert.False(HUDMenuEventListner.leftindi);
        // On completion the bus is frozen and muted, the HUD is hidden, one more level is
        // unlocked, and three stars are stored for level 1 at index 0.
        Assert.True(scene.bus.GetComponent<Rigidbody>().isKinematic && scene.bus.GetComponent<VehicleAudio>().muted);
        Assert.False(Hud.gameObject.activeSelf);
        Assert.Equal(2, UserPrefs.unlockLevelsArrays[0]);
        Assert.Equal(3, UserPrefs.starsAgainstLevel[0]);

        // The next start reads the file back.
        UserPrefs.unlockLevelsArrays[0] = 1;
        // The unlock is overwritten in memory with 1, and Load must bring back the saved 2. This
        // shows the completion reached the prefs file and not just the static fields.
        PlayerPrefs.filePath = PlayerPrefs.filePath;
        UserPrefs.Load();
        Assert.Equal(2, UserPrefs.unlockLevelsArrays[0]);
    }

    [Fact]
    public void FailOutOfTimeAndRevive_OncePerFall()
    {
        // LevelFail comes first, so the OutofTime call right after it must not replace CRASHED
        // with LEVELOUTOFTIME.
        Ready();
        scene.levelManager.LevelFail();
        scene.levelManager.OutofTime();
        Assert.Equal(GameManager.GameState.CRASHED, State);
        Assert.True(scene.bus.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Hud.gameObject.activeSelf);

        // Revive clears the time already used to zero and brings the bus, the HUD and the fuel
        // timer back to life.
        Hud.fuelTime.timePassed = 50;
        scene.levelManager.Revive();
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Assert.True(Hud.gameObject.activeSelf && Hud.fuelTime.enabled);
        Assert.Equal(0, Hud.fuelTime.timePassed);
        Assert.False(scene.bus.GetComponent<Rigidbody>().isKinematic);

        // After a revive, running out of time reports LEVELOUTOFTIME. Reviving with half fuel then
        // sets the used time to 60, half of the 120 seconds the fuel gauge runs for in the fuel
        // test.
        scene.levelManager.OutofTime();
        Assert.Equal(GameManager.GameState.LEVELOUTOFTIME, State);
        scene.levelManager.ReviveWithHalfFuel();
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Assert.Equal(60, Hud.fuelTime.timePassed);
    }

    [Fact]
    public void FuelTimer_DrainsOnlyWhileDriving_AndFailsTheLevelOnceWhenEmpty()
    {
        // Past the countdown, a second of standing still uses no fuel time; only holding the
        // accelerator makes the timer run.
        Ready();
        Engine.Run(1);
        Assert.Equal(0, Hud.fuelTime.timePassed);
        Hud.onPressAccelerateForward(true);
        Engine.Run(1.2f);
        // 1.2 seconds of driving out of 120 leaves a fill of 1 − 1.2/120 = 0.99, checked to two
        // decimals.
        Assert.Equal(1 - 1.2f / 120, Hud.fuelTime.fuel.fillAmount, 2);

        // Starting 0.1 seconds before the 120-second limit, a 0.2-second run crosses it. The level
        // fails as CRASHED and the timer disables itself.
        Hud.fuelTime.timePassed = 119.9f;
        Engine.Run(0.2f);
        Assert.Equal(GameManager.GameState.CRASHED, State);
        Assert.False(Hud.fuelTime.enabled);
    }

    [Fact]
    public void BusGeometry_GroundPointsPathsAndStanding()
    {
        // The bus starts at the origin, unrotated and over ground, and its first outer ground
        // point comes out at (1.6, 0, 0).
        Start(0.1f);
        BusController bus = scene.bus.GetComponent<BusController>();
        Assert.Same(scene.coins, bus.coinsHandler);
        Assert.True(bus.ResetBusOuterRaycastedGroundPositions());
        Assert.Equal(new Vector3(1.6f, 0, 0).ToString(), bus.busOuterRaycastedGroundPositions[0].ToString());

        Vector3[] ground = bus.busOuterRaycastedGroundPositions;
        // In each of these cases the route ends at ground[4]. A passenger on the +x or −x side
        // gets one point before it, one on the +z or −z side gets two, and one only 0.5 from the
        // centre gets no route.
        Assert.Equal(new[] { ground[0], ground[4] }, Path(bus, 10, 0));
        Assert.Equal(new[] { ground[1], ground[0], ground[4] }, Path(bus, 0, 20));
        Assert.Equal(new[] { ground[2], ground[4] }, Path(bus, -10, 0));
        Assert.Equal(new[] { ground[3], ground[2], ground[4] }, Path(bus, 0, -20));
        Assert.Empty(Path(bus, 0, 0.5f));

        // Rolling the bus 40 degrees about z is enough for it to count as no longer standing.
        Assert.True(bus.IsBusStanding());
        scene.bus.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 40));
        Assert.False(bus.IsBusStanding());

        // Off the ground's edge on the left: the third point misses, the rest stay unset.
        scene.bus.transform.rotation = Quaternion.identity;
        scene.bus.transform.position = new Vector3(-199.5f, 0, 0);
        Assert.False(bus.ResetBusOuterRaycastedGroundPositions());
        // The points are filled in order and filling stops at the first miss. The second point,
        // before the miss, keeps its ground position, while the fourth, after it, stays zero.
        Assert.NotEqual(Vector3.zero, bus.busOuterRaycastedGroundPositions[1]);
        Assert.Equal(Vector3.zero, bus.busOuterRaycastedGroundPositions[3]);
    }

    /// <summary>
    /// Makes a passenger one unit above the ground at (x, z) and asks the bus for its route from
    /// there; the passenger stays in the scene.
    /// </summary>
    static Vector3[] Path(BusController bus, float x, float z)
    {
        PersonController passenger = new GameObject("Passenger").AddComponent<PersonController>();
        passenger.transform.position = new Vector3(x, 1, z);
        return bus.GetPathForPassenger(passenger);
    }

    [Fact]
    public void DoorButton_SwingsBothDoorsOpenAndShut()
    {
        Ready();
        // Frames that do not add up to the swing's second, as real ones rarely do.
        Time.timeScale = 0.7f;
        Hud.onClickDoor();
        Assert.True(Hud.btnDoorOn.activeSelf);
        // Time.time stays still under a zero scale while Engine.Run keeps going, so Run counts
        // real seconds. At a 0.7 scale, 1.6 of them give about 1.12 seconds of game time, just
        // over one swing. Open doors face −x, and shut doors return to an x of 0.
        Engine.Run(1.6f);
        Assert.All(scene.doors, d => Assert.True(d.IsOpened()));
        Assert.All(scene.doors, d => Assert.Equal(-1, d.transform.forward.x, 4));
        Hud.onClickDoor();
        Engine.Run(1.6f);
        Assert.All(scene.doors, d => Assert.False(d.IsOpened()));
        Assert.All(scene.doors, d => Assert.Equal(0, d.transform.forward.x, 4));
    }

    [Fact]
    public void CrashSpark_PlaysAtThePoint_AndClearsTwoSecondsLater()
    {
        Start(0.1f);
        ParticleSystem sparks = scene.standsManager.crashSparks;
        // The sparks move to the crash point at once, are still playing at 1.9 seconds, and are
        // stopped and emptied by 2.1.
        scene.standsManager.CrashSpark(new Vector3(3, 1, 7));
        Assert.Equal(new Vector3(3, 1, 7), sparks.transform.position);
        Engine.Run(1.9f);
        Assert.True(sparks.isPlaying);
        Engine.Run(0.2f);
        Assert.False(sparks.isPlaying);
        Assert.Equal(0, sparks.particleCount);
    }

    [Fact]
    public void PassengerCountAndMood()
    {
        // A leftover passenger status of 4 is set before the load; the load resets it to 0.
        UserPrefs.passengerStatus = 4;
        Start(0.1f);
        PassengerCount count = GameObject.Find("PassengerCount").GetComponent<PassengerCount>();
        // Counts add up across calls: adding 2 and then 3 shows "X 5".
        count.AddPassengers(2);
        count.AddPassengers(3);
        Assert.Equal("X 5", count.GetComponent<UILabel>().text);

        PassengerHappiness mood = GameObject.Find("PassengerHappiness").GetComponent<PassengerHappiness>();
        Assert.Equal(0, UserPrefs.passengerStatus);
        // The sprite is read after each of five reductions in a row, giving happy twice, confused
        // twice, then unhappy.
        string[] sprites = Enumerable.Range(0, 5).Select(_ =>
        {
            mood.ReduceHappiness();
            return mood.GetComponent<UISprite>().spriteName;
        }).ToArray();
        Assert.Equal(new[] { "happy", "happy", "confused", "confused", "unhappy" }, sprites);
    }

    [Fact]
    public void ParkingComplete_CompletesTheLevelAfterTheDelay()
    {
        Ready();
        // Parking completion is delayed: the state is still GAMEPLAY after 0.1 seconds and
        // LEVELCOMPLETE by 0.3.
        scene.bus.GetComponent<ParkingLotController>().ParkingComplete();
        Engine.Run(0.1f);
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Engine.Run(0.2f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, State);

        // GAMEPLAY is set again so the HUD's own OnParkingComplete can show the same delayed
        // completion.
        GameManager.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
        Hud.OnParkingComplete();
        Engine.Run(0.4f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, State);

        // A trigger entering the lot is logged by its tag.
        MoveBusTo(40);
        Assert.Contains("Error: Untagged", log.ToString());
    }

    [Fact]
    public void HudStart_CountsDownStartsTheEngine_AndHalvesTheMusicWhileItLasts()
    {
        // Four levels are unlocked while the current level stays 1. The analytics line still names
        // Level1, so the level being played is what gets reported.
        UserPrefs.unlockLevelsArrays[0] = 4;
        Start(0.1f);
        Assert.Contains("GameAnalytics progression Start: LevelStart:Episode1:Level1 score 0", log.ToString());
        // During the countdown the music plays at half volume and the points-message panel is
        // invisible.
        Assert.Equal(0.5f, scene.music.volume);
        Assert.True(Hud.btnseatBeltOff.activeSelf && !Hud.btnseatBeltOn.activeSelf && Hud.lights[0].activeSelf && !Hud.lights[1].activeSelf);
        Assert.Equal(0, Hud.msgPanel.alpha);
        // Timeline from the load: at 1.1 seconds the seatbelt reminder runs and the traffic-signal
        // message is set, with the engine still off. "Ready!" shows at 2.1. At 3.1 "GO!" shows,
        // the engine is on and the start sound plays. By 4.7 the camera follows velocity and the
        // text is cleared.
        Engine.Run(1);
        Assert.True(HUDMenuEventListner.seatbeltTween.enabled);
        Assert.Equal("Traffic Signal ahead!", HUDMenuEventListner.msg);
        Assert.False(WheelControllerGenericNew.curStatus.engine);
        Engine.Run(1);
        Assert.Equal("Ready!", Hud.countDown.text);
        Engine.Run(1);
        Assert.Equal("GO!", Hud.countDown.text);
        Assert.True(WheelControllerGenericNew.curStatus.engine);
        Assert.Equal("vehicleStart", SoundManager.Instance.effects.clip.name);
        Engine.Run(1.6f);
        Assert.True(scene.hud.cameraController.smoothFollow.followVelocity);
        Assert.Equal("", Hud.countDown.text);
        // Destroying the HUD puts the music back to full volume.
        UnityEngine.Object.Destroy(Hud.gameObject);
        Assert.Equal(1, scene.music.volume);
    }

    [Fact]
    public void Driving_RampsTheThrottle_ReversesAndTheBrakeWins()
    {
        // Start(1) leaves the countdown running, so a second of accelerating moves the bus not at
        // all.
        Start(1);
        Hud.onPressAccelerateForward(true);
        Engine.Run(1);
        Assert.Equal(0, scene.bus.transform.position.z);
        Hud.onReleaseAccelerateForward();

        // 2.2 more seconds bring the clock to 3.2, past GO. One second on the accelerator then
        // ramps the throttle to 0.5.
        Engine.Run(2.2f);
        Hud.onPressAccelerateForward(true);
        Engine.Run(1);
        Assert.Equal(0.5f, Vehicle.throttleInput, 2);
        Assert.True(scene.bus.transform.position.z > 0 && Vehicle.speed > 0);
        // Half a second of braking over the throttle takes the brake input to 1 and the speed to
        // 0.
        Hud.onPressBrake(true);
        Engine.Run(0.5f);
        Assert.Equal(1, Vehicle.brakeInput);
        Assert.Equal(0, Vehicle.speed);
        Hud.onReleaseBrake();
        Hud.onReleaseAccelerateForward();

        // onClickFwdDrive lights the R sprite, after which the same accelerator drives with
        // negative throttle and speed. onClickRwdDrive lights D again.
        Hud.onClickFwdDrive();
        Assert.Equal("R-ON", Hud.RBtn.spriteName);
        Hud.onPressAccelerateForward(true);
        Engine.Run(1);
        Assert.True(Vehicle.throttleInput < 0 && Vehicle.speed < 0);
        Hud.onClickRwdDrive();
        Assert.Equal("D-ON", Hud.DBtn.spriteName);
    }

    [Fact]
    public void Gauges_ShowSpeedRpmAndGear_AndHardBrakingIsFined()
    {
        Ready();
        Hud.onPressAccelerateForward(true);
        // After eight seconds of acceleration, the speed label shows the integer part of speed ×
        // 2.6. The gear and rpm labels copy the audio's simulated gear and the visuals' rpm.
        Engine.Run(8);
        Assert.Equal(((int)(Vehicle.speed * 2.6f)).ToString(), Hud.speedLabel.text);
        Assert.Equal(Vehicle.GetComponent<VehicleAudio>().simulatedGear.ToString(), Hud.gearLabel.text);
        Assert.Equal(((int)Vehicle.GetComponent<VehicleVisuals>().getRPM()).ToString(), Hud.rpmLabel.text);
        Assert.NotEqual(Quaternion.identity, Hud.rpmNeedle.localRotation);

        // Three seconds of braking from that speed count as hard braking. Coins drop from 100 by
        // the brake penalty, the minus label shows the brake message with −10, and the hard-brakes
        // sound plays.
        Hud.onReleaseAccelerateForward();
        Hud.onPressBrake(true);
        Engine.Run(3);
        Assert.Equal(100 - CityConstants.brakeFailPenalty, scene.coins.coins);
        Assert.Equal(CityConstants.brakeFailMessage + " -10", Hud.MinusXPLbl.text);
        Assert.Equal("hardBrakes", SoundManager.Instance.effects.clip.name);
        Hud.onReleaseBrake();

        // In reverse the gear label reads R instead of a number.
        Hud.onClickFwdDrive();
        Hud.onPressAccelerateForward(true);
        Engine.Run(1);
        Assert.Equal("R", Hud.gearLabel.text);
    }

    [Fact]
    public void Switches_FollowTheirButtonsVisualsAndSounds()
    {
        Ready();
        VehicleVisuals visuals = Vehicle.GetComponent<VehicleVisuals>();
        SoundManager sound = SoundManager.Instance;
        // The horn sounds only while its button is held.
        Hud.onClickHorn();
        Assert.True(sound.hornSource.isPlaying);
        Hud.onReleaseHorn();
        Assert.False(sound.hornSource.isPlaying);
        Hud.onClickWiper();
        Assert.True(visuals.wipers && Hud.btnwiperOn.activeSelf);
        Assert.Equal("wiper", sound.effects.clip.name);
        // The lights cycle on each click: the first click turns the headlights on, and the third
        // brings them back off.
        Hud.onClickLights();
        Assert.True(visuals.headLights && Hud.lights[1].activeSelf && !Hud.lights[0].activeSelf);
        Hud.onClickLights();
        Hud.onClickLights();
        Assert.True(!visuals.headLights && Hud.lights[0].activeSelf);
        Hud.onClickHazard();
        Assert.True(visuals.hazardIndicators && Hud.btnhazardOn.activeSelf);
        Hud.ToggleSportsMode();
        Assert.True(WheelControllerGenericNew.curStatus.sportsMode && Hud.sportsModeOnBtn.activeSelf);

        // The first fastened belt earns its points once; driving unbelted costs them.
        Hud.onClickSeatBelt();
        // The reward shows within 0.6 seconds of fastening and clears the first-time flag.
        Engine.Run(0.6f);
        Assert.Equal(Constants.msgBeltCor + " +10 XP", Hud.PlusXPLbl.text);
        Assert.False(WheelControllerGenericNew.isFirstTime);
        Hud.onClickSeatBelt();
        Assert.True(Hud.btnseatBeltOff.activeSelf);
        // Unbelted and accelerating, a 0.6-second drive brings the belt penalty and counts one
        // mistake.
        Hud.onPressAccelerateForward(true);
        Engine.Run(0.6f);
        Assert.Equal(Constants.msgBeltError + " -10 XP", Hud.MinusXPLbl.text);
        Assert.Equal(1, UserPrefs.mistakes);
    }

    [Fact]
    public void PauseCameraRespawnVehicleAndFastForward()
    {
        Ready();
        // Camera mode 1 hides the speedometer.
        Hud.onClickCameraButton();
        Assert.Equal(1, scene.hud.cameraController.cameraMode);
        Assert.False(Hud.speedometer.activeSelf);

        Hud.onPressAccelerateForward(true);
        Engine.Run(1);
        // Respawning after a second of driving puts the bus back at the origin, stopped.
        Hud.onPressRespawn(true);
        Assert.Equal(Vector3.zero, scene.bus.transform.position);
        Assert.Equal(0, Vehicle.speed);

        // Changing vehicle keeps the same bus active and leaves the same conductor as the static
        // instance.
        Hud.ChangeVehicle();
        Assert.True(scene.bus.activeSelf);
        Assert.Same(scene.conductor, BusConductor.instance);

        Hud.SetRespawnButtonState(false);
        Assert.False(Hud.respawnBtn.activeSelf);
        // Fast forward doubles the time scale and hides its own button until it is shown again.
        Hud.OnClickForwardButton();
        Assert.Equal(2, Time.timeScale);
        Assert.False(Hud.forwardButton.activeSelf);
        Hud.SetForwardButtonState(true);
        Assert.True(Hud.forwardButton.activeSelf);

        // Pausing sets the time scale to 0, so a further second of Engine.Run leaves Time.time
        // where it was.
        Hud.onClickPauseButton();
        Assert.Equal(GameManager.GameState.PAUSED, State);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Vehicle.GetComponent<VehicleAudio>().muted);
        Assert.Equal("buttonClick", SoundManager.Instance.effects.clip.name);
        float time = Time.time;
        Engine.Run(1);
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void Tutorial_StepsItsLabels_AndItsCloseStartsTheCountdown()
    {
        // With the tutorial unseen, 3.5 seconds pass without any countdown text: the countdown
        // waits for the tutorial.
        UserPrefs.isTutorialShown = false;
        Start(3.5f);
        Assert.True(Hud.TutorialContainer.gameObject.activeSelf);
        Assert.Equal("", Hud.countDown.text);
        // Each Next shows the following label. On the third label the close button replaces the
        // step buttons, and one more Next closes the tutorial and marks it seen.
        Hud.OnClickNextTutorial();
        Assert.True(!Hud.TutorialLabels[0].gameObject.activeSelf && Hud.TutorialLabels[1].gameObject.activeSelf);
        Hud.OnClickNextTutorial();
        Assert.True(Hud.TutorialLabels[2].gameObject.activeSelf && Hud.CloseTutorialButton.activeSelf && !Hud.ShowTutorialButtons.activeSelf);
        Hud.OnClickNextTutorial();
        Assert.False(Hud.TutorialContainer.gameObject.activeSelf);
        Assert.True(UserPrefs.isTutorialShown);

        // Skipping opens the start panel. Closing that panel starts the countdown, which reaches
        // "GO!" 3.1 seconds later, as it does after a load.
        Hud.OnClickSkipTutorial();
        Assert.True(Hud.startTutorial.activeSelf);
        Hud.OnClickStartTutorialClose();
        Assert.False(Hud.startTutorial.activeSelf);
        Engine.Run(3.1f);
        Assert.Equal("GO!", Hud.countDown.text);
    }

    [Fact]
    public void PointsMessages_ShowTheirPoints_CountMistakes_AndFadeOut()
    {
        Start(0.1f);
        (Action tap, string text)[] deductions =
        {
            (Hud.beltError, Constants.msgBeltError + " -10 XP"), (Hud.indiError, Constants.msgnoIndiError + " -10 XP"),
            (Hud.CrossingError, Constants.msgNoCrossingError + " -10 XP"), (Hud.signalError, Constants.msgSignalError + " -20 XP"),
            (Hud.speedError, Constants.msgSpeedError + " -10 XP"), (Hud.collisionError, Constants.msgCollision + " -20 XP")
        };
        // Each deduction shows only the minus label with its points and adds one mistake, six in
        // all. The signal and collision cost −20; the rest cost −10.
        foreach ((Action tap, string text) in deductions)
        {
            tap();
            Assert.True(Hud.MinusXPLbl.enabled && !Hud.PlusXPLbl.enabled);
            Assert.Equal(text, Hud.MinusXPLbl.text);
        }
        Assert.Equal(6, UserPrefs.mistakes);

        (Action tap, string text)[] rewards =
        {
            (Hud.beltCor, Constants.msgBeltCor + " +10 XP"), (Hud.indiCor, Constants.msgIndiCor + " +10 XP"), (Hud.signalCor, Constants.msgSignalCor + " +20 XP")
        };
        // Rewards show only the plus label and leave the mistake count at six.
        foreach ((Action tap, string text) in rewards)
        {
            tap();
            Assert.True(Hud.PlusXPLbl.enabled && !Hud.MinusXPLbl.enabled);
            Assert.Equal(text, Hud.PlusXPLbl.text);
        }
        Assert.Equal(6, UserPrefs.mistakes);

        // Timed from the last reward, the panel is fully visible at 1.9 seconds, part faded at 2.9
        // and gone at 4.0.
        Engine.Run(1.9f);
        Assert.Equal(1, Hud.msgPanel.alpha);
        Engine.Run(1);
        Assert.InRange(Hud.msgPanel.alpha, 0.01f, 0.99f);
        Engine.Run(1.1f);
        Assert.Equal(0, Hud.msgPanel.alpha);
    }

    [Fact]
    public void CameraTuning_ChangesTheValueAndShowsIt_NotBelowItsFloor()
    {
        Start(0.1f);
        VehicleCameraController.SmoothFollow follow = Hud.cameraController.smoothFollow;
        // Height steps by 0.05 from 5, distance by 1 from 10 and the ratio by 0.05 from 0.5, and
        // each label shows the new value.
        Hud.increaseHeight();
        Assert.Equal("5.05", Hud.h.text);
        Hud.decreaseHeight();
        Assert.Equal(5, follow.height, 4);
        Hud.increaseDistance();
        Assert.Equal("11", Hud.d.text);
        Hud.decreaseDistance();
        Assert.Equal("10", Hud.d.text);
        Hud.increaseRatio();
        Assert.Equal("0.55", Hud.r.text);
        Hud.decreaseRatio();
        Assert.Equal(0.5f, follow.viewHeightRatio, 4);

        (follow.height, follow.distance, follow.viewHeightRatio) = (1, 1, 0.05f);
        // At 1, 1 and 0.05 a decrease leaves each value where it is, so these are the floors.
        Hud.decreaseHeight();
        Hud.decreaseDistance();
        Hud.decreaseRatio();
        Assert.Equal((1f, 1f, 0.05f), (follow.height, follow.distance, follow.viewHeightRatio));
    }

    [Fact]
    public void Controls_ShowTheChosenSteering_AndCollidersSwitchButTheTutorialButtons()
    {
        // Steering controls follow accelerometerFactor. SceneTest's 2 shows the left and right
        // buttons, 0 shows the steering wheel, and 1 shows neither.
        UserPrefs.isTutorialShown = false;
        Start(0.1f);
        bool[] Shown() => new[] { Hud.steeringWheel.gameObject.activeSelf, Hud.leftSteerBtn.activeSelf, Hud.rightSteerBtn.activeSelf };
        Assert.Equal(new[] { false, true, true }, Shown());
        UserPrefs.accelerometerFactor = 0;
        Hud.changecontrols();
        Assert.Equal(new[] { true, false, false }, Shown());
        UserPrefs.accelerometerFactor = 1;
        Hud.changecontrols();
        Assert.Equal(new[] { false, false, false }, Shown());

        // With the tutorial open, since it was set unseen, disabling all colliders still leaves
        // its Next and Skip buttons clickable.
        Hud.enableAllColliders(false);
        Assert.False(Hud.btnengineOn.GetComponent<BoxCollider>().enabled);
        Assert.True(GameObject.Find("NextBtn").GetComponent<BoxCollider>().enabled && GameObject.Find("Skipbtn").GetComponent<BoxCollider>().enabled);
        Hud.enableAllColliders(true);
        Assert.True(Hud.btnengineOn.GetComponent<BoxCollider>().enabled);
    }
}
