/*
 * Holds parking state for one lot. A trigger logs the tag of any collider that enters. Helpers set
 * an indicator flag and reset the loading value in UserPrefs. Completion tells the
 * WheelControllerGenericNew on the same object that the level is done.
 */
using UnityEngine;
using CityBus;

public class ParkingLotController : MonoBehaviour
{
	/// <summary>
	/// These statics are shared by every lot instance, unlike LotID.
	/// </summary>
	public static int CurrentLotID;
	public static bool IsBusInLot;
	public int LotID;
	bool isLevelFinished;
	bool isParkingLotIndicator;
	UIPanel parkingLotIndicator;
	public bool isParkingComplete;
	bool hudMessageShown;
	
	ParkingLotType ParkingLotTypeStatus;
	ParkingLotType.ParkingType currentLevelParkingType;
	
	GameObject arrow;
	
	public HUDMenuEventListner hud;
	
	// Use this for initialization
	void Start ()
	{
		isParkingComplete = false;

	}
	
	void OnTriggerEnter(Collider collisionInfo)
	{
		Debug.LogError(collisionInfo.gameObject.tag);
		
	}
	
	void AddParkingIndicator()
	{
		if(arrow != null)
			arrow.GetComponent<MeshRenderer>().enabled = false;
		
		// The indicator flag is set only while the level is not finished.
		if(!isLevelFinished)
			isParkingLotIndicator = true;
	}
	
	void ResetParkingIndicatorValues()
	{
		if(isParkingLotIndicator)
			UserPrefs.parkingLotLoadingValue = 0;
		
		UserPrefs.parkingLotLoadingValue = 0;
	}
	
	public void ParkingComplete()
	{
		// The WheelControllerGenericNew must be on this same GameObject, or GetComponent finds
		// none.
		this.gameObject.GetComponent<WheelControllerGenericNew>().levelCompleted(0.2f);
		isParkingComplete = true;
	}
	
}
