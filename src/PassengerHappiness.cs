/*
 * Shows a mood sprite that worsens with each ReduceHappiness call. Start also resets the shared
 * UserPrefs passenger status to zero.
 */
using UnityEngine;

public class PassengerHappiness : MonoBehaviour
{
	int happyIndex;
	
	UISprite passengerStatus;
	
	// Use this for initialization
	void Start ()
	{
		happyIndex = UserPrefs.passengerStatus = 0;
		
		passengerStatus = GetComponent<UISprite>();
		
		UpdateHappiness();
	}
	
	void UpdateHappiness()
	{
		// Counts 0 to 2 show happy, 3 to 4 confused, and higher counts unhappy. For example, the
		// fifth reduction reaches 5, which is unhappy.
		switch(happyIndex)
		{
			case 0:
			case 1:
			case 2:
				passengerStatus.spriteName = "happy";
				break;
				
			case 3:
			case 4:
				passengerStatus.spriteName = "confused";
				break;
			
			default:
				passengerStatus.spriteName = "unhappy"; 
				break;
			
		}
	}
	
	public void ReduceHappiness()
	{
		happyIndex++;
		
		UpdateHappiness();
	}
}
