/*
 * Tracks up to maxPassengers riders in fixed slots plus a separate count. A new rider takes the
 * first empty slot, and removal clears every slot holding that object.
 */
using UnityEngine;

public class PassengerManager : MonoBehaviour {

	public int passengerCnt;

	public static int maxPassengers = 3;

	public GameObject[] passengers;

	void Start () {
		passengers = new GameObject[maxPassengers];

		for(int i=0; i < maxPassengers; i++){
			passengers [i] = null;
		}
	}

	public int GetPassengerCount(){
		return passengerCnt;
	}


	public void IncrementPassengerCount(GameObject passenger){
		if(passengerCnt < maxPassengers){
			for(int i=0; i < maxPassengers; i++){
				if(passengers[i] == null){
					passengers[i] = passenger;
					break;
				}
			}

			// The count rises only while it is below the limit, so a fourth rider is neither
			// stored nor counted.
			passengerCnt = passengerCnt + 1;
		}
	}
	
	
	public void DecrementPassengerCount(GameObject passenger){
		if(passengerCnt > 0){
			for(int i=0; i < maxPassengers; i++){
				if(passengers[i] == passenger){
					passengers[i] = null;
				}
			}
			passengerCnt = passengerCnt - 1;
		}
	}
}
