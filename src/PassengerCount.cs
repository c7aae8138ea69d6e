/*
 * Keeps a running total of boarded passengers and shows it as "X n" on this object's UILabel.
 */
using UnityEngine;

public class PassengerCount : MonoBehaviour
{
	int currentPassengerBoarded;
	
	void ResetPassengersStatus()
	{
		gameObject.GetComponent<UILabel>().text = "X " + currentPassengerBoarded.ToString();
	}
	
	public void AddPassengers(int newPassengerCount)
	{
		currentPassengerBoarded += newPassengerCount;
		ResetPassengersStatus();
	}
}
