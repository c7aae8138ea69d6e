/*
 * Drives the driving-game HUD: it turns button, steering-wheel and tilt input into throttle, brake
 * and steer values on the target vehicle, and mirrors car state such as engine, lights,
 * indicators, hazard, belt, wipers and doors into paired on/off button objects. Input handlers
 * only set static flags; FixedUpdate reads those flags each physics step and writes the vehicle
 * inputs, while LateUpdate and Update refresh the speed, gear, RPM and brake-bar readouts. Shared
 * car state lives in WheelControllerGenericNew.curStatus, which this class both reads and toggles.
 * Start resets the flags, then either opens the first-episode tutorial or runs the countdown that
 * starts the engine. Rule checks build a message in the static msg and show it as an XP gain or
 * loss that fades out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EVP;

public class HUDMenuEventListner : MonoBehaviour{

	/// <summary>
	/// Scales the vehicle's speed value into the number shown on the speed label; at speed 10 the
	/// label reads 26.
	/// </summary>
	public static float SpeedMultiplier = 2.6f;

	/// <summary>
	/// Step size per fixed update for the throttle, reverse and button-steering ramps; at 50 steps
	/// a second throttle rises by 0.5 each second.
	/// </summary>
	float factor = 0.01f;

	public GameObject respawnBtn;

    GameObject car;

    public Fuel_Time fuelTime;

    public VehicleController target;
	public VehicleManager vm;
	
	DeviceOrientation orientation;
	
	public SteeringWheel steeringWheel;
	
	AudioSource soundManagerAudio;

	Vector3 org;

	/// <summary>
	/// One-based index into lights; the active light object is lights[lightsposition - 1].
	/// </summary>
	int lightsposition = 1, gearposition = 1;

    public static bool isTutorialShown = false;

    private bool isTutorialPresent = false;

	/// <summary>
	/// Static input flags set by the HUD buttons and read in FixedUpdate; Start resets them so a
	/// new scene begins with no held input.
	/// </summary>
	public static bool isReverse,isAccel,isLeft,isRight,isBrakePressed;

	/// <summary>
	/// Static mirrors of the belt, indicator and hazard states, kept mutually consistent by the
	/// indicator and hazard handlers.
	/// </summary>
	public static bool seatbelt,leftindi,rightindi,hazard,isReset;

	/// <summary>
	/// isBackDrive chooses whether the accelerate button drives forward or in reverse; soundChanged
	/// records that the sound manager volume is currently lowered while accelerating.
	/// </summary>
	bool isBackDrive, soundChanged;
	
	/// <summary>
	/// Text of the last rule message; every error and reward method sets it before ded_xp or inc_xp
	/// shows it.
	/// </summary>
	public static string msg = string.Empty;

	/// <summary>
	/// Blink phases for the flashing coroutines, and a flag that makes indiError pick the
	/// wrong-indicator message instead of the missing-indicator one.
	/// </summary>
	bool on=false,lefton=false,righton=false,invalidindi;

	//For Requisites
	public static float steerPressedTime, accelPressedTime, reversePressedTime, brakePressedTime;

	public float time = 0;
	bool startTimer = false;

    /// <summary>
    /// Pulsing scale tweens on the off-state buttons; enabling one draws the player to that button,
    /// and its enabled flag also serves as the tutorial-step marker.
    /// </summary>
    public static TweenScale seatbeltTween;

    public static TweenScale leftindiTween;

    public static TweenScale rightindiTween;

    public static TweenScale engineTween;

	//unity stuff
	public UIWidget msgPanel;
	public UISprite rpmSprite;
	public UILabel timerLabel,speedLabel,gearLabel,rpmLabel,MinusXPLbl,PlusXPLbl;

	
	public GameObject leftSteerBtn,rightSteerBtn;

    public GameObject btnFwdDrive, btnRwdDrive, btnleftIndiOn, btnleftIndiOff, btnrightIndiOn, btnrightIndiOff, btnHazardON, btnHazardOFF,
	btnFwdDriveON,btnFwdDriveOFF,btnRwdDriveON,btnRwdDriveOFF,
    btnseatBeltOn, btnseatBeltOff, sportsModeOnBtn,sportsModeOffBtn,btnengineOn,btnengineOff,horn;
    public GameObject[] lights;
	
	//Wipers
	//Doors
	//Hazard
	public GameObject btnwiperOn,btnwiperOff,btnDoorOn,btnDoorOff,btnhazardOn,btnhazardOff;
	public GameObject speedometer;

	public GameObject beltOn,beltOff;
	//Tutorial
	public UIWidget TutorialContainer;
	public GameObject startTutorial;
	UILabel currentTutorialLabel;
	public UILabel[] TutorialLabels;
	int currentTutorialLabelNo = 1;
	public GameObject ShowTutorialButtons;
	public GameObject CloseTutorialButton;

    public UISprite DBtn, RBtn;

    public UILabel countDown;
    private int countDownNumber;

    public VehicleCameraController cameraController;

    public UILabel h, d, r;

    public UISprite brakesBar;

    /// <summary>
    /// Fetched lazily in Update once target is set, so the brake bar and RPM needle start one frame
    /// after the vehicle appears.
    /// </summary>
    Rigidbody targetRB = null;

    /// <summary>
    /// Fill level of the hard-braking bar from 0 to 1; brakesPenaltyTaken ensures a single coin
    /// deduction each time the bar fills.
    /// </summary>
    float brakesBarFillAmount;
    bool brakesPenaltyTaken;

    public Transform rpmNeedle;

    void OnEnable()
    {

        // Shows the steering controls that match the current control mode whenever the HUD is
        // shown again.
        changecontrols();
        if (target)
        {
            target.GetComponent<VehicleAudio>().MuteSound(false);
        }
        
    }
	void OnDisable()
	{
        changecontrols();

        if (target)
        {
            // Vehicle sound is muted while the HUD is hidden and unmuted in OnEnable.
            target.GetComponent<VehicleAudio>().MuteSound(true);
        }
	}
	
	
	// Use this for initialization
	void Start () {
        // With countDownNumber at 1, getReady shows "Ready!" only once before "GO!".
        startTimer = false;
        countDownNumber = 1;
        
        // Reports the start of this episode and level to the analytics manager.
        GAManager.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start,
                "LevelStart", 
                "Episode"+ UserPrefs.currentEpisode,
                "Level"+ UserPrefs.currentLevel,
                0
        );
		orientation=Input.deviceOrientation;
		isBrakePressed = false;
        if (target)
        {
            // The brake indicator on the car starts in the released state to match the reset flag.
            target.GetComponent<VehicleVisuals>().SetBrakeIndicator(isBrakePressed);
        }
		isReverse=false;
		isAccel = false;
		isLeft = false;
		isRight = false;
		
		steerPressedTime=0;
		accelPressedTime=0;
		brakePressedTime=0;
		
		isReset = false;
		
		soundManagerAudio=GameObject.Find("SoundManager").GetComponent<AudioSource>();
		// The sound manager plays at half volume during the drive; OnDestroy doubles it back.
		soundManagerAudio.volume /= 2;
		
		SubMenusManager.Instance.SetHud(gameObject);
		changecontrols();
		// The tutorial tweens are taken from the off-state buttons, because those are the buttons
		// shown before each control is used.
		seatbeltTween=btnseatBeltOff.GetComponent<TweenScale>();
		leftindiTween=btnleftIndiOff.GetComponent<TweenScale>();
		rightindiTween=btnrightIndiOff.GetComponent<TweenScale>();
		engineTween=btnengineOff.GetComponent<TweenScale>();
		ini_Status();
		ini_bttns();
		// Outside tutorial mode the belt hint pulses half a second in, if the belt is still off.
		if(Constants.GameMode!=Constants.GAME_MODE.TUTORIAL)
		{
            StartCoroutine (seatBelt_tutorial());
		}
		// The traffic-signal warning is shown only when the current episode's unlock value is 4.
		if(Constants.GameMode!=Constants.GAME_MODE.TUTORIAL && UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode -1]==4)
		{
		    StartCoroutine (signal_Tutorial());
		}

        // First-episode players who have not yet seen the tutorial get the tutorial panel; the
        // countdown then starts only after they close the start panel. Everyone else goes straight
        // to the countdown.
        if (!UserPrefs.isTutorialShown && Constants.GameMode != Constants.GAME_MODE.TUTORIAL && UserPrefs.currentEpisode == 1)
        {
            TutorialContainer.gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(getReady());
        }
        
        countDown.text = string.Empty;

        GetComponent<UIPanel>().alpha = 0;
        GetComponent<UIPanel>().alpha = 1;
	}

    /// <summary>
    /// Enables or disables every collider under the HUD except the three named buttons, which keep
    /// their current state.
    /// </summary>
    public void enableAllColliders(bool value)
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject.name != "NextBtn" && colliders[i].gameObject.name != "Skipbtn" && colliders[i].gameObject.name != "Closebtn")
            {
                colliders[i].enabled = value;
            }
        }
    }
	
	void OnDestroy(){
		if(soundManagerAudio)
		{
			soundManagerAudio.volume *= 2;
		}
	}

	/// <summary>
	/// Runs at the physics rate and is the only place the vehicle's throttle, brake and steer
	/// inputs are written from the HUD flags.
	/// </summary>
	void FixedUpdate(){

		if (target == null) {

			return;
		}

		//Sterring Wheel
		if (UserPrefs.accelerometerFactor == 2) {

			// Mode 2 ramps steering from the left and right button flags. Pressing against the
			// current side moves 0.03 per step (0.02 plus 0.01), so from 0.5 left gives 0.47. Once
			// past zero it moves 0.01 per step and reaches full lock after 100 steps. With no
			// button held, it returns toward 0 at 0.02 per step.
			if (isLeft) {

				if(steerPressedTime > 0)
                {
                    steerPressedTime = Mathf.MoveTowards(steerPressedTime, -1, 2f*factor);
                }

                steerPressedTime = Mathf.MoveTowards(steerPressedTime, -1, factor);
			} else if (isRight) {

				if(steerPressedTime < 0)
                {
                    steerPressedTime = Mathf.MoveTowards(steerPressedTime, 1, 2f* factor);
                }

				steerPressedTime=Mathf.MoveTowards(steerPressedTime,1,factor);
			}
			else{
				steerPressedTime = Mathf.MoveTowards(steerPressedTime, 0, 2f * factor);
			}
		}

		//Swerve
		if (UserPrefs.accelerometerFactor == 0)
        {
			steerPressedTime=steeringWheel.GetInput();
		}

		//Accelerometer
		if (UserPrefs.accelerometerFactor == 1) {

			// Tilt has a dead zone. Any |x| up to 0.2 gives straight ahead. Beyond it the output
			// is x*1.5 up to full lock, so x = 0.5 gives 0.75 and x = 0.8 gives 1.
			if(Input.acceleration.x*2 < -0.4f || Input.acceleration.x*2>0.4f)
            {
				steerPressedTime=Mathf.Clamp(Input.acceleration.x*1.5f, -1, 1);
			}
			else{
				steerPressedTime= 0;
			}
		}

		// The turn status only keeps the sign of the steering value, and it overrides what the
		// turn buttons set earlier.
		if (steerPressedTime > 0f)
        {
			WheelControllerGenericNew.curStatus.turn = 1;
		}
		else if (steerPressedTime < 0f)
        {
			WheelControllerGenericNew.curStatus.turn = -1;
		}
		else
        {
            WheelControllerGenericNew.curStatus.turn = 0;
		}

		// Throttle grows by 0.01 each step while held, for example 0.5 after 50 steps. brakeInput
		// gets the negated value, and pressing accelerate clears any reverse ramp.
		if (isAccel)
        {
            accelPressedTime = factor + accelPressedTime;
			reversePressedTime = 0;
			target.throttleInput = accelPressedTime;
			target.brakeInput = -accelPressedTime;

		} 
		else if (isReverse)
        {

			// Reverse uses a negative throttle that grows the same way; brakeInput is zero.
			reversePressedTime = factor + reversePressedTime;
			accelPressedTime = 0;
			target.throttleInput = -reversePressedTime;
			target.brakeInput = 0;
        }
        else
        {
            accelPressedTime = 0;
            reversePressedTime = 0;
            target.throttleInput = 0;
            target.brakeInput = 0;
        }

		// Brake is applied after throttle, so it wins: brakeInput becomes 1 and both ramps restart
		// from zero. The throttle written above stays for this step.
		if (isBrakePressed) {

			accelPressedTime=0;
			reversePressedTime=0;
			target.brakeInput=1;
		}


		// Values outside [-1, 1] are not passed on, and steerInput keeps whatever it held before.
		if (steerPressedTime >= -1 && steerPressedTime <= 1)
        {
            target.steerInput = steerPressedTime;
        }

	}

    /// <summary>
    /// Runs after the physics updates so the labels show this frame's values. Speed is shown as a
    /// whole number and without sign, so speed -10 reads 26.
    /// </summary>
    void LateUpdate()
    {
        if (target)
        {
            if (target.speed > 0)
            {
                speedLabel.text = ((int)(target.speed * SpeedMultiplier)).ToString();
            }
            else
            {
                speedLabel.text = ((int)(target.speed * -SpeedMultiplier)).ToString();
            }

            rpmLabel.text = ((int)(target.GetComponent<VehicleVisuals>().getRPM())).ToString();
            // The audio component's simulated gear drives the gear label, with gear -1 shown as
            // "R".
            gearLabel.text = target.GetComponent<VehicleAudio>().simulatedGear.ToString();
            if (gearLabel.text.Equals("-1"))
                gearLabel.text = "R";
        }
    }
	
	#region//========CAR IGNITION
    /// <summary>
    /// Countdown: it waits 2 seconds, shows "Ready!" once per remaining count for a second each,
    /// then shows "GO!" and starts the engine. After 1.5 seconds it sets the camera to follow the
    /// vehicle's velocity. If no camera controller is assigned, the one on the main camera's parent
    /// is used.
    /// </summary>
    IEnumerator getReady()
    {
        yield return new WaitForSeconds(2);
        while (countDownNumber > 0)
        {
            countDown.text = "Ready!";
            countDownNumber--;
            yield return new WaitForSeconds(1);
        }

        countDown.text = "GO!";
        countDown.gameObject.GetComponent<TweenScale>().enabled = true;

        onClickEngine();

        yield return new WaitForSeconds(1.5f);

        if (cameraController)
        {
            cameraController.smoothFollow.followVelocity = true;
        }
        else
        {
            cameraController = Camera.main.transform.parent.GetComponent<VehicleCameraController>();
            cameraController.smoothFollow.followVelocity = true;
        }

        countDown.text = string.Empty;

        yield return null;

    }

	/// <summary>
	/// Always switches the engine on. It also swaps the engine buttons, plays the start sound and
	/// updates the brake flag and indicator to match the engine state.
	/// </summary>
	public void onClickEngine(){
        // If the engine hint was pulsing, clicking here ends it and moves the tutorial on to the
        // seatbelt hint.
        if (isTutorialShown && engineTween.enabled)
        {
            engineTween.enabled = false;
            isTutorialShown = false;
            StartCoroutine(seatBelt_tutorial());
        }
        
        WheelControllerGenericNew.curStatus.engine =true;
		
		btnengineOff.SetActive(!WheelControllerGenericNew.curStatus.engine);
		btnengineOn.SetActive(WheelControllerGenericNew.curStatus.engine);

        if (WheelControllerGenericNew.curStatus.engine)
        {
            GameManager.Instance.ChangeState(GameManager.SoundState.VEHICLESTARTSOUND);
        }

		// With the engine off, the brake is held and the wipers are switched off.
		if(!WheelControllerGenericNew.curStatus.engine)
        {
            isBrakePressed = true;
            if (WheelControllerGenericNew.curStatus.isWiper)
            {
                WheelControllerGenericNew.curStatus.isWiper = !WheelControllerGenericNew.curStatus.isWiper;
                target.GetComponent<VehicleVisuals>().EnableWipers(WheelControllerGenericNew.curStatus.isWiper);
            }
		}
		else{ 
            isBrakePressed=false;
		}

        target.GetComponent<VehicleVisuals>().SetBrakeIndicator(isBrakePressed);
	}
	#endregion
	
	
	//Speaker Stuff
	#region//========CAR SPEAKER

	public void onClickHorn(){
		SoundManager.Instance.CarHorn (true);
	}
	
	public void onReleaseHorn(){
		SoundManager.Instance.CarHorn (false);
	}
	
	#endregion

	#region//========CAR WIPERS

	//Controls Wiper Visual when pressed
	public void onClickWiper(){
		// Toggles the shared wiper state, then makes the buttons, the car's wiper visuals and the
		// wiper sound follow it.
		WheelControllerGenericNew.curStatus.isWiper=!WheelControllerGenericNew.curStatus.isWiper;

		btnwiperOn.SetActive(WheelControllerGenericNew.curStatus.isWiper);
		btnwiperOff.SetActive(!WheelControllerGenericNew.curStatus.isWiper);
		
		target.GetComponent<VehicleVisuals>().EnableWipers(WheelControllerGenericNew.curStatus.isWiper);
		SoundManager.Instance.Wiper();
        

	}
	#endregion

	#region//=======CAR DOORS

	public void onClickDoor(){
		
		WheelControllerGenericNew.curStatus.doorOpened=!WheelControllerGenericNew.curStatus.doorOpened;
		
		btnDoorOn.SetActive(WheelControllerGenericNew.curStatus.doorOpened);
		btnDoorOff.SetActive(!WheelControllerGenericNew.curStatus.doorOpened);
        
	}

	#endregion

	#region//=========CAR HAZARD SIGNALS

	public void onClickHazard()
    {
		// Toggles the hazard state, then switches off any active left or right indicator flag and
		// its buttons, so hazard and indicators never show together. curStatus.indi is left
		// unchanged here.
		WheelControllerGenericNew.curStatus.isHazard=!WheelControllerGenericNew.curStatus.isHazard;
		
		btnhazardOn.SetActive(WheelControllerGenericNew.curStatus.isHazard);
		btnhazardOff.SetActive(!WheelControllerGenericNew.curStatus.isHazard);
        
		target.GetComponent<VehicleVisuals>().SetHazardIndicators(WheelControllerGenericNew.curStatus.isHazard);
		hazard=WheelControllerGenericNew.curStatus.isHazard;

		if(leftindi)
		{
			leftindi = !leftindi;
			btnleftIndiOn.SetActive(leftindi);
			btnleftIndiOff.SetActive(!leftindi);
		}
		if(rightindi)
		{
			rightindi = !rightindi;
			btnrightIndiOn.SetActive(rightindi);
			btnrightIndiOff.SetActive(!rightindi);
		}
		btnHazardON.SetActive(hazard);
		btnHazardOFF.SetActive(!hazard);
		target.GetComponent<VehicleVisuals>().SetHazardIndicators(WheelControllerGenericNew.curStatus.isHazard);
        
	}

	#endregion

    #region//=======CAR LIGHTS

    /// <summary>
    /// Cycles through the light modes; with three entries the position goes 1, 2, 3, 1. Headlights
    /// are on for every position above 1, and the position is passed on as the mode.
    /// </summary>
    public void onClickLights()
    {
        lights[lightsposition - 1].SetActive(false);

        lightsposition++;

        if (lightsposition > lights.Length)
        {
            lightsposition = 1;
        }

        lights[lightsposition - 1].SetActive(true);

        target.GetComponent<VehicleVisuals>().EnableHeadLights(lightsposition > 1, lightsposition);
        
    }

    #endregion
	#region//=========CAR SEATBELT

	public void onClickSeatBelt(){

		// The first click ends the belt hint. In episode 1, when the unlock value is 2, the
		// tutorial then moves on to the right-indicator hint.
		if(seatbeltTween.enabled)
		{
			seatbeltTween.enabled=false;

            if (Constants.GameMode != Constants.GAME_MODE.TUTORIAL && UserPrefs.currentEpisode == 1 && UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] == 2)
            {
                StartCoroutine(rightIndi_Tutorial());
            }
		}
		// The check is started before the toggle below but runs half a second later, so it sees
		// the new belt state. That means buckling up here earns the one-time reward.
		if(WheelControllerGenericNew.isFirstTime && Constants.GameMode!=Constants.GAME_MODE.TUTORIAL)
		{
			StartCoroutine(SeatBelt_check());
		}

		WheelControllerGenericNew.curStatus.seatbelt=!WheelControllerGenericNew.curStatus.seatbelt;

		beltOff.SetActive(!WheelControllerGenericNew.curStatus.seatbelt);
		btnseatBeltOff.SetActive(!WheelControllerGenericNew.curStatus.seatbelt);
		beltOn.SetActive(WheelControllerGenericNew.curStatus.seatbelt);
		btnseatBeltOn.SetActive(WheelControllerGenericNew.curStatus.seatbelt);
    
	}
	#endregion

	#region//=======CAR INDICATORS

	/// <summary>
	/// Left and right indicators exclude each other and cancel the hazard. The shared indi value is
	/// -1 while left is on and 0 when off, and lastIndi keeps the last direction switched on.
	/// </summary>
	public void onClickLeftIndi()
    {
		if(leftindiTween.enabled)
		{
            // Rewinding before disabling leaves the hint button at its starting scale instead of
            // frozen mid-pulse.
            leftindiTween.ResetToBeginning();
			leftindiTween.enabled=false;
		}

		if(leftindi==false)
		{
			WheelControllerGenericNew.curStatus.indi= -1;
			WheelControllerGenericNew.curStatus.lastIndi = -1;
		}
		else{
			WheelControllerGenericNew.curStatus.indi= 0;
		}

		leftindi=!leftindi;

		if(rightindi)
		{
			rightindi=!rightindi;
			btnrightIndiOn.SetActive(rightindi);
			btnrightIndiOff.SetActive(!rightindi);
		}
		if(hazard)
		{
			hazard=!hazard;
			btnHazardON.SetActive(hazard);
			btnHazardOFF.SetActive(!hazard);
			WheelControllerGenericNew.curStatus.isHazard=hazard;
			btnhazardOn.SetActive(hazard);
			btnhazardOff.SetActive(!hazard);
			target.GetComponent<VehicleVisuals>().SetHazardIndicators(hazard);
		}

		btnleftIndiOn.SetActive(leftindi);
		btnleftIndiOff.SetActive(!leftindi);

		target.GetComponent<VehicleVisuals>().SetLeftIndicator(leftindi);
	}

	/// <summary>
	/// Mirror of onClickLeftIndi with indi and lastIndi set to 1.
	/// </summary>
	public void onClickRightIndi(){

		if(rightindiTween.enabled)
		{
			rightindiTween.ResetToBeginning();
			rightindiTween.enabled=false;
		}

		if(rightindi==false)
		{
			WheelControllerGenericNew.curStatus.indi= 1;
			WheelControllerGenericNew.curStatus.lastIndi = 1;
		}
		else{
			WheelControllerGenericNew.curStatus.indi= 0;
		}

		rightindi=!rightindi;

		if(leftindi)
		{
			leftindi=!leftindi;
			btnleftIndiOn.SetActive(leftindi);
			btnleftIndiOff.SetActive(!leftindi);

		}
		if(hazard)
		{
			hazard=!hazard;
			btnHazardON.SetActive(hazard);
			btnHazardOFF.SetActive(!hazard);
			WheelControllerGenericNew.curStatus.isHazard=hazard;
			btnhazardOn.SetActive(hazard);
			btnhazardOff.SetActive(!hazard);
			target.GetComponent<VehicleVisuals>().SetHazardIndicators(hazard);
		}
		btnrightIndiOn.SetActive(rightindi);
		btnrightIndiOff.SetActive(!rightindi);
		target.GetComponent<VehicleVisuals>().SetRightIndicator(rightindi);
        
	}
	#endregion
	
	#region//==========CAR GENERIC
	
	/// <summary>
	/// Only works during gameplay: it mutes the vehicle, freezes time with timeScale 0 and moves
	/// the game manager to the paused state.
	/// </summary>
	public void onClickPauseButton(){
		
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

        if (target)
        {
            target.GetComponent<VehicleAudio>().MuteSound(true);
        }

		Time.timeScale=0;
		GameManager.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.PAUSED);
		
	}

	public void onClickCameraButton(){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

		// The speedometer is hidden whenever the camera mode changes.
		speedometer.SetActive(false);

		Debug.Log ("Camera button clicked");
		vm.cameraController.NextCameraMode();
	}
	#endregion

	#region//=========DIRECTIONAL

	/// <summary>
	/// Ignored while the engine is off. Outside the tutorial, each press starts a belt check, so
	/// every press without a belt costs XP.
	/// </summary>
	public void onPressAccelerateForward(bool isDown){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

		if(WheelControllerGenericNew.curStatus.engine)
        {
			if(Constants.GameMode!=Constants.GAME_MODE.TUTORIAL)
            {
				StartCoroutine(SeatBelt_check());
			}

            // isBackDrive turns the same button into reverse.
            if (isBackDrive)
            {
				isReverse=true;
			}
			else{
				isAccel=true;
			}
			
			// The music drops to a quarter of its volume once per press, for example 0.5 to 0.125.
			// The release handler multiplies it by 4 to undo this.
			if(!soundChanged)
			{
				soundManagerAudio.volume = soundManagerAudio.volume - soundManagerAudio.volume * 0.75f;
				soundChanged = true;
			}

			startTimer=true;
		}
	}

	/// <summary>
	/// Has no game-state check, so a release after pausing still clears the held flags; like the
	/// press, it only acts when the engine is on.
	/// </summary>
	public void onReleaseAccelerateForward(){
		if(WheelControllerGenericNew.curStatus.engine)
        {
            if (soundChanged)
            {
				soundManagerAudio.volume = soundManagerAudio.volume * 4;
				soundChanged = false;
			}

			isAccel=false;
			isReverse=false;
			accelPressedTime=0;

		}
	}
	
	/// <summary>
	/// Sets the flag that FixedUpdate turns into full brake; it also lights the brake indicator and
	/// drops the throttle ramp.
	/// </summary>
	public void onPressBrake(bool isDown){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

		isBrakePressed=true;

        target.GetComponent<VehicleVisuals>().SetBrakeIndicator(isBrakePressed);

		accelPressedTime=0;
	}

	public void onReleaseBrake(){
		isBrakePressed=false;

        target.GetComponent<VehicleVisuals>().SetBrakeIndicator(isBrakePressed);
	}

	
	#endregion
	
	#region//========DRIVE TYPE

	/// <summary>
	/// Despite its name, this selects reverse: isBackDrive becomes true, the D sprite turns off,
	/// the R sprite turns on and the car's reverse indicator is lit.
	/// </summary>
	public void onClickFwdDrive(){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

	    isBackDrive=true;
	    DBtn.spriteName = "D-Off";
	    RBtn.spriteName = "R-ON";

        target.GetComponent<VehicleVisuals>().SetReverseIndicator(true);
	}
	
	/// <summary>
	/// Selects forward drive again and clears the reverse indicator.
	/// </summary>
	public void onClickRwdDrive(){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

		isBackDrive=false;
		
		DBtn.spriteName = "D-ON";
		RBtn.spriteName = "R-up";

		target.GetComponent<VehicleVisuals>().SetReverseIndicator(false);
	}

	#endregion
	
	#region//=========DIRECTIONAL
	
	
	/// <summary>
	/// The turn status is set at once for the indicator checks; FixedUpdate then keeps it in line
	/// with the ramped steering value.
	/// </summary>
	public void onPressTurnLeft(bool isDown){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

		
		isLeft=true;
		WheelControllerGenericNew.curStatus.turn = -1;

		
	}
	
	public void onReleaseTurnLeft(){

		isLeft=false;
		WheelControllerGenericNew.curStatus.turn = 0;
	}
	
	
	public void onPressTurnRight(bool isDown){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

		isRight=true;
		WheelControllerGenericNew.curStatus.turn = 1;
	}
	
	public void onReleaseTurnRight(){
		isRight=false;
		WheelControllerGenericNew.curStatus.turn = 0;
	}
	
	#endregion


	#region////==========SPORTS MODE

	/// <summary>
	/// Toggles the shared sports-mode flag and swaps its two buttons.
	/// </summary>
	public void ToggleSportsMode()
	{
		WheelControllerGenericNew.curStatus.sportsMode=!WheelControllerGenericNew.curStatus.sportsMode;

		sportsModeOffBtn.SetActive(!WheelControllerGenericNew.curStatus.sportsMode);
		sportsModeOnBtn.SetActive(WheelControllerGenericNew.curStatus.sportsMode);
    
	}

	#endregion

	#region//========RESPAWN

	public void onPressRespawn(bool isDown){

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

		vm.Respawn ();
	}
	
	#endregion

    #region Tutorial Button Functions
    /// <summary>
    /// Skipping marks the tutorial as seen and opens the start panel; closing that panel starts the
    /// countdown.
    /// </summary>
    public void OnClickSkipTutorial()
    {
        TutorialContainer.gameObject.SetActive(false);
        startTutorial.SetActive(true);
        UserPrefs.isTutorialShown = true;
    }

    public void OnClickStartTutorialClose()
    {
        startTutorial.SetActive(false);

        StartCoroutine(getReady());

    }

    /// <summary>
    /// Steps through TutorialLabels, starting from index 1 with index 0 showing first. With three
    /// labels: the first click hides 0 and shows 1. The second click swaps the navigation buttons
    /// for the close button, hides 1 and shows 2. The third click closes the panel and marks the
    /// tutorial as seen.
    /// </summary>
    public void OnClickNextTutorial()
    {
        if (currentTutorialLabelNo + 1 == TutorialLabels.Length)
        {
            ShowTutorialButtons.SetActive(false);
            CloseTutorialButton.SetActive(true);
        }
        
        if (currentTutorialLabelNo >= TutorialLabels.Length)
        {
            TutorialContainer.gameObject.SetActive(false);
            UserPrefs.isTutorialShown = true;
        }
        else
        {
            if (TutorialLabels[currentTutorialLabelNo - 1].gameObject)
            {
                TutorialLabels[currentTutorialLabelNo - 1].gameObject.SetActive(false);
            }
            
            TutorialLabels[currentTutorialLabelNo].gameObject.SetActive(true);
            currentTutorialLabelNo++;
        }
    }

	#endregion
	
	/// <summary>
	/// Blinks the hazard button once per second and reschedules itself while the hazard stays on; a
	/// stale phase can remain when it stops.
	/// </summary>
	private IEnumerator hazardson(){
		yield return new WaitForSeconds(1);

		if(WheelControllerGenericNew.curStatus.isHazard){

			on=!on;
			
			btnhazardOn.SetActive(on);
			btnhazardOff.SetActive(!on);

			StartCoroutine(hazardson());
		}
	}

	/// <summary>
	/// Same blinking for the left indicator, kept up while indi is -1.
	/// </summary>
	private IEnumerator indiLefton(){
		yield return new WaitForSeconds(1);
		
		if(WheelControllerGenericNew.curStatus.indi == -1)
        {
			lefton=!lefton;
			
			btnleftIndiOn.SetActive(lefton);
			btnleftIndiOff.SetActive(!lefton);
			
			StartCoroutine(indiLefton());
		}
	}

	/// <summary>
	/// Same blinking for the right indicator, kept up while indi is 1.
	/// </summary>
	private IEnumerator indirighton(){
		yield return new WaitForSeconds(1);
		
		if(WheelControllerGenericNew.curStatus.indi == 1){
			righton=!righton;
			
			btnrightIndiOn.SetActive(righton);
			btnrightIndiOff.SetActive(!righton);
			
			StartCoroutine(indirighton());
		}
	}

	/// <summary>
	/// After half a second it starts the belt hint, but only if the belt is still unfastened.
	/// </summary>
	private IEnumerator seatBelt_tutorial(){
		
		yield return new WaitForSeconds(0.5f);

		if(WheelControllerGenericNew.curStatus.seatbelt==false)
		{

			seatbeltTween.enabled=true;

		}
	}

    private IEnumerator leftIndi_Tutorial()
    {

        yield return new WaitForSeconds(0.5f);
        
        leftindiTween.enabled = true;
    }

    private IEnumerator rightIndi_Tutorial()
    {

        yield return new WaitForSeconds(0.5f);
        
        rightindiTween.enabled = true;
    }
        
	
	/// <summary>
	/// Three seconds after the right indicator is switched on, if the car is not steering right and
	/// the indicator is still on, it is switched off and the wrong-indicator penalty is given.
	/// </summary>
	private IEnumerator rightIndiOn(){
		yield return new WaitForSeconds(3);
		
		if(WheelControllerGenericNew.curStatus.turn != 1 && rightindi == true){
			onClickRightIndi();
			invalidindi=true;
			indiError();
		}
	}
	
	/// <summary>
	/// Left-hand version of rightIndiOn, tested against turn -1.
	/// </summary>
	private IEnumerator leftIndiOn(){
		yield return new WaitForSeconds(3);

		if(WheelControllerGenericNew.curStatus.turn != -1 && leftindi == true){
			onClickLeftIndi();
			invalidindi=true;
			indiError();
		}
	}

	/// <summary>
	/// Gives the belt reward only once, when the first check finds the belt fastened, by clearing
	/// isFirstTime. It gives the belt penalty on every check that finds it unfastened.
	/// </summary>
	private IEnumerator SeatBelt_check(){

		yield return new WaitForSeconds(0.5f);

		if(WheelControllerGenericNew.curStatus.seatbelt==true && WheelControllerGenericNew.isFirstTime){
			
			WheelControllerGenericNew.isFirstTime=false;
			beltCor();

		}
		if(!WheelControllerGenericNew.curStatus.seatbelt){
			beltError();
		}
		
		
	}

	private IEnumerator signal_Tutorial(){
		yield return new WaitForSeconds(1);
		msg="Traffic Signal ahead!";
	}
	
	/// <summary>
	/// iTween callback that applies the tweened alpha to the message panel.
	/// </summary>
	private void updateLabelAlpha(float alpha){
			
		msgPanel.alpha=alpha;
	}

	public void HideLabel(){
		// Fades the message panel from 1 to 0 over 2 seconds after a 2 second delay, using
		// updateLabelAlpha on this object.
		iTween.ValueTo(msgPanel.gameObject, iTween.Hash("from",1,"to", 0, "delay", 2, "time",2,"onupdate","updateLabelAlpha","easeType", "easeOutCubic", "OnFinished", "destroyobject", "onupdatetarget", gameObject));
	}

	void MoveLabel(){
		HideLabel();
	}
	
	
	/// <summary>
	/// Keeps the panel active but transparent, so showing a message only needs an alpha change.
	/// </summary>
	void ini_Status(){

		org = msgPanel.transform.localPosition;
		
		leftindi = false;
		rightindi = false;
		if(!msgPanel.gameObject.activeSelf){
			msgPanel.gameObject.SetActive(true);
		}
		msgPanel.alpha=0;

		beltOn.SetActive(false);
		beltOff.SetActive(true);
	}
	//Initialise Buttons
	public void ini_bttns(){

        speedometer.SetActive(true);
        
        seatbeltTween.enabled = false;

        leftindiTween.enabled = false;

        rightindiTween.enabled = false;

        engineTween.enabled = false;

		btnseatBeltOn.SetActive(false);
		btnseatBeltOff.SetActive(true);

		btnleftIndiOn.SetActive(leftindi);
		btnleftIndiOff.SetActive(!leftindi);

		btnrightIndiOn.SetActive(rightindi);
		btnrightIndiOff.SetActive(!rightindi);

		btnwiperOn.SetActive(false);
		btnwiperOff.SetActive(true);

		btnengineOn.SetActive(true);
		btnengineOff.SetActive(false);

		sportsModeOffBtn.SetActive (true);
		sportsModeOnBtn.SetActive (false);

		lights [lightsposition - 1].SetActive (true);
		
		for(int i=1; i<lights.Length; i++){
			
			lights[i].SetActive(false);

		}

		btnRwdDrive.SetActive (false);
		btnFwdDrive.SetActive (true);
	}

	/// <summary>
	/// Counts a mistake and shows msg on the minus label, then fades the panel. Any exception here
	/// is caught and ignored.
	/// </summary>
	public void ded_xp(){
		try{
			UserPrefs.mistakes++;
			
			PlusXPLbl.enabled=false;
			MinusXPLbl.enabled=true;

			MinusXPLbl.text=msg;
			
			msgPanel.alpha=1;
			MoveLabel();
		}catch(Exception e){

		}
	}

	/// <summary>
	/// Shows msg on the plus label and fades the panel, but counts no mistake.
	/// </summary>
	public void inc_xp(){
		
		MinusXPLbl.enabled=false;
		PlusXPLbl.enabled=true;

		PlusXPLbl.text=msg;
		
		msgPanel.GetComponent<UIWidget>().alpha = 1;
		msgPanel.alpha=1;
		MoveLabel();
	}

	public void beltError(){

		// Messages have the form text, space, sign, XP amount and the shared XP suffix.
		msg = (Constants.msgBeltError + " -" + Constants.beltXP+Constants.xp);

		ded_xp();
	}

	public void beltCor(){

		msg = (Constants.msgBeltCor + " +" + Constants.beltXP+Constants.xp);
		
		inc_xp ();
	}

	public void indiError(){

		// A set invalidindi chooses the wrong-indicator text and is cleared at once, so the next
		// call uses the missing-indicator text.
		if(invalidindi){
			invalidindi=false;
			msg = (Constants.msgIndiError + " -" + Constants.indiXP+Constants.xp);
		}else{
			msg = (Constants.msgnoIndiError + " -" + Constants.indiXP+Constants.xp);
		}
		
		ded_xp();
	}

	public void indiCor(){
		
		msg = (Constants.msgIndiCor + " +" + Constants.indiXP+Constants.xp);
		
		inc_xp ();
	}
	
	public void CrossingError(){
		
		msg = (Constants.msgNoCrossingError + " -" + Constants.nocrossingXP+Constants.xp);

		ded_xp();
	}

	public void signalError(){
		
		msg = (Constants.msgSignalError + " -" + Constants.signalXP+Constants.xp);
		
		ded_xp();
	}

	public void signalCor(){
		
		msg = (Constants.msgSignalCor + " +" + Constants.signalXP+Constants.xp);
		
		inc_xp();
	}

	public void speedError(){

		msg = (Constants.msgSpeedError + " -" + Constants.speedXP+Constants.xp);
		
		ded_xp ();
	}

	public void collisionError(){

		msg = (Constants.msgCollision + " -" + Constants.collisionXP+Constants.xp);
		
		ded_xp ();
	}
	
	public void ChangeVehicle()
    {
        vm.SelectNextVehicle();
	}

	/// <summary>
	/// Mode 0 shows the steering wheel, mode 1 (tilt) hides every steering control and mode 2 shows
	/// the left and right buttons. Other values change nothing, and errors such as unassigned
	/// objects are caught.
	/// </summary>
	public void changecontrols(){
		try{
			if (UserPrefs.accelerometerFactor == 0) {
				leftSteerBtn.SetActive (false);
				rightSteerBtn.SetActive (false);
				steeringWheel.gameObject.SetActive (true);
			} else if (UserPrefs.accelerometerFactor == 1) {
				leftSteerBtn.SetActive (false);
				rightSteerBtn.SetActive (false);
				steeringWheel.gameObject.SetActive (false);
			} else if (UserPrefs.accelerometerFactor == 2) {
				leftSteerBtn.SetActive (true);
				rightSteerBtn.SetActive (true);
				steeringWheel.gameObject.SetActive (false);
			}
		}catch(Exception e){

		}
}

	public void OnParkingComplete(){
		target.gameObject.GetComponent<WheelControllerGenericNew>().levelCompleted(0.3f);
	}

	public void SetRespawnButtonState(bool newState)
    {
		respawnBtn.SetActive(newState);
	}

    /// <summary>
    /// Moves the RPM needle from the body's speed. It also fills the hard-braking bar while the
    /// brake is held above a squared speed of 5 (about 2.24), at 0.5 per second, so it fills in
    /// about 2 seconds.
    /// </summary>
    void Update()
    {
        if (targetRB)
        {
            UpdateRPM(targetRB.velocity.magnitude*3f);

            if (isBrakePressed)
            {
                if (targetRB.velocity.sqrMagnitude > 5)
                {
                    brakesBarFillAmount += Time.deltaTime * 0.5f;
                }
                else
                {
                    brakesBarFillAmount = 0;
                    brakesPenaltyTaken = false;
                }

                // When the bar fills it is set to 1, and the coin deduction and the sound come
                // once. They come again only after the bar empties: the brake is released or the
                // speed drops.
                if (brakesBarFillAmount > 0.99f && !brakesPenaltyTaken)
                {
                    brakesPenaltyTaken = true;
                    CityBus.BusConductor.instance.busController.coinsHandler.DeductCoins(CityBus.CityConstants.brakeFailPenalty, CityBus.CityConstants.brakeFailMessage);
                    brakesBarFillAmount = 1;
                    if (UserPrefs.isSound)
                    {
                        SoundManager.Instance.HardBrakesSound();
                    }
                }

            }
            else
            {
                brakesBarFillAmount = 0;
                brakesPenaltyTaken = false;
            }
            
            brakesBar.fillAmount = brakesBarFillAmount;
        }
        else if (target)
        {
            // The rigidbody is cached here and used from the next frame on.
            targetRB = target.GetComponent<Rigidbody>();
            brakesBarFillAmount = 0;
        }
    }

    /// <summary>
    /// Rotates the needle clockwise by the given number of degrees, so a body speed of 20 gives -60
    /// about z.
    /// </summary>
    void UpdateRPM(float newValue)
    {
        if (rpmNeedle)
        {
            rpmNeedle.localEulerAngles = new Vector3(0, 0, -newValue);
        }
        
    }

    /// <summary>
    /// Lets the vehicle body move again and restarts the fuel timer from zero.
    /// </summary>
    public void setFuelTime()
    {
        target.GetComponent<Rigidbody>().isKinematic = false;
        fuelTime.timePassed = 0f;
        fuelTime.enabled = true;
    }

    public void SetHalfFuelTime()
    {
        target.GetComponent<Rigidbody>().isKinematic = false;
        // Restarts the fuel timer halfway through the level's allowed time, for example at 60 of
        // 120.
        fuelTime.timePassed = 0.5f * CityBus.CityBusLevelManager.instance.currentLevel.totalTimeAllowed;
        fuelTime.enabled = true;
    }
    #region HUD Forward Button

    public GameObject forwardButton;

    public void SetForwardButtonState(bool newState)
    {
        forwardButton.SetActive(newState);
    }

    public void OnClickForwardButton()
    {
        // Runs the game at double speed until something else changes timeScale.
        Time.timeScale = 2;
        SetForwardButtonState(false);
    
    }


    /// <summary>
    /// Like onClickHazard, but it forces the hazard and both indicator flags off instead of
    /// toggling them.
    /// </summary>
    public void ResetIndicators()
    {
        WheelControllerGenericNew.curStatus.isHazard = false;

        btnhazardOn.SetActive(WheelControllerGenericNew.curStatus.isHazard);
        btnhazardOff.SetActive(!WheelControllerGenericNew.curStatus.isHazard);

        hazard = WheelControllerGenericNew.curStatus.isHazard;

        if (leftindi)
        {
            leftindi = !leftindi;
            btnleftIndiOn.SetActive(leftindi);
            btnleftIndiOff.SetActive(!leftindi);
        }
        if (rightindi)
        {
            rightindi = !rightindi;
            btnrightIndiOn.SetActive(rightindi);
            btnrightIndiOff.SetActive(!rightindi);
        }
        btnHazardON.SetActive(hazard);
        btnHazardOFF.SetActive(!hazard);
        target.GetComponent<VehicleVisuals>().SetHazardIndicators(WheelControllerGenericNew.curStatus.isHazard);

    }

    #endregion


    #region Camera settings Buttons

    /// <summary>
    /// Height moves in steps of 0.05 and is shown unrounded on its label.
    /// </summary>
    public void increaseHeight()
    {
        cameraController.smoothFollow.height += 0.05f;
        h.text = "" + cameraController.smoothFollow.height;
    }

    public void decreaseHeight()
    {
        // It lowers only while above 1, so the height stops somewhere in (0.95, 1]; for example
        // 1.02 goes to 0.97 and then stays.
        if (cameraController.smoothFollow.height > 1)
        {
            cameraController.smoothFollow.height -= 0.05f;
            h.text = "" + cameraController.smoothFollow.height;
        }
    }

    public void increaseDistance()
    {
        cameraController.smoothFollow.distance ++;
        d.text = "" + cameraController.smoothFollow.distance;
    }

    public void decreaseDistance()
    {
        // The distance moves in whole units and stops once it is 1 or less.
        if (cameraController.smoothFollow.distance > 1)
        {
            cameraController.smoothFollow.distance--;
            d.text = "" + cameraController.smoothFollow.distance;
        }
    }

    public void increaseRatio()
    {
        cameraController.smoothFollow.viewHeightRatio += 0.05f;
        r.text = "" + cameraController.smoothFollow.viewHeightRatio;
    }

    public void decreaseRatio()
    {
        // The ratio stops once it is 0.05 or less; it can end just above zero, as 0.07 goes to
        // 0.02.
        if (cameraController.smoothFollow.viewHeightRatio > 0.05f)
        {
            cameraController.smoothFollow.viewHeightRatio -= 0.05f;
            r.text = "" + cameraController.smoothFollow.viewHeightRatio;
        }
    }

    #endregion
}
