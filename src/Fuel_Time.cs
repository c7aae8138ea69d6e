/*
 * Drains a fuel bar over driving time and fails the level once the level's allowed time is used
 * up. Time only counts on frames where accelerate or reverse is held.
 */
using UnityEngine;

public class Fuel_Time : MonoBehaviour
{
	[HideInInspector]
	public float timePassed;
	private float totalTime, invTotalTime;

	public UISprite fuel;

	// Use this for initialization
	void Start ()
	{
		timePassed = 0;
		totalTime = CityBus.CityBusLevelManager.instance.currentLevel.totalTimeAllowed;
		// The reciprocal is cached so each frame multiplies. For example, 60 seconds allowed and
		// 15 passed leaves the bar at 0.75.
		invTotalTime = 1.0f / totalTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (HUDMenuEventListner.isAccel || HUDMenuEventListner.isReverse)
		
		{
			timePassed += Time.deltaTime;
		
			if (timePassed > totalTime)
			{
				CityBus.CityBusLevelManager.instance.LevelFail();
				// Disabling stops later Update calls, so LevelFail runs once.
				this.enabled = false;
			}
			
			fuel.fillAmount = 1.0f - (timePassed * invTotalTime);
		}
	}
}
