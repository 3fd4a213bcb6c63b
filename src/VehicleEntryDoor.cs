/*
 * Opens the linked AutoDoor, for this trigger's door type, when the Player enters the trigger, and
 * closes it when the Player leaves.
 */
using UnityEngine;

public class VehicleEntryDoor : MonoBehaviour {

	public enum DOOR_TYPE {GATE1, GATE2, GRILL5, GRILL6, GRILL1, GRILL2}
	public DOOR_TYPE doorType;
	public AutoDoor door;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.CompareTag ("Player")) {
			door.Open (doorType);
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.CompareTag ("Player")) {
			door.Close (doorType);
		}
	}
		
}
