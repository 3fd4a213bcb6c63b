/*
 * Runs a pickup or drop-off spot. Trigger callbacks track whether the player is inside and for how
 * long, and Update acts once the stay exceeds PARKING_STAY_TIME seconds within 6 units of the
 * spot. An unloaded truck gets loaded with the linked goods and the spot switches off. A bus lets
 * passengers board at a pickup spot or leave at a drop spot, and a drop spot switches off only at
 * the final stop. Progress is reported to the game manager each frame and reset when the player
 * drifts away.
 */
using UnityEngine;

public class ParkingArea : MonoBehaviour {

	private GameSimulationManager gameManager;
	private float stayTime = 0;
	public PickupGoods	Goods;
	public BusPassengers Passengers;

	public const int PARKING_STAY_TIME = 3;
	
	public enum ParkingType{
		Pickup, Drop,
	}

	public ParkingType parkingType;


	private GameObject player;

	bool isEntryDetected;

	bool isCorrectParking;

	void Start () {
		GameObject gm = GameObject.FindGameObjectWithTag("SimulM");
		gameManager = gm.GetComponent<GameSimulationManager>();
		Invoke("FindPlayer",1);
	}

	void FindPlayer(){
		player = GameObject.FindGameObjectWithTag("Player");
	}

	bool IsGoodsVehicle(){

		if(gameManager.GetCurrentVehicleProp().vehicleType == MyVehicleProp.VehicleType.Truck 
			&& ! gameManager.GetCurrentVehicleProp().isLoadedWithGoods){
			return true;
		}

		return false;
	}

	bool IsPeopleVehicle(){
		
		if(gameManager.GetCurrentVehicleProp().vehicleType == MyVehicleProp.VehicleType.Bus){
			return true;
		}

		return false;
	}

	void Update () {


		if(player != null 
			&& isEntryDetected
			&& ! gameManager.IsContinuePanelActive()){
	
			if(Vector3.Distance(transform.position, player.transform.position)  < 6f
			   && isCorrectParking){

					gameManager.ShowParkingProgress(stayTime);
					
					if(IsGoodsVehicle() && ! gameManager.GetCurrentVehicleProp().isLoadedWithGoods
						&& stayTime > PARKING_STAY_TIME){
						
						gameManager.GetCurrentVehicleProp().isLoadedWithGoods = true;					
						gameManager.IncrementGoodsLoadedCount();
						
						Goods.LoadGoods();
						gameObject.SetActive(false);
					}
					else if(IsPeopleVehicle() && stayTime > PARKING_STAY_TIME){
						
						// Clearing the entry flag keeps the bus case from firing again every frame
						// until the player re-enters the trigger.
						isEntryDetected = false;
						gameManager.ShowParkingProgress(0);
						
						if(parkingType == ParkingType.Drop){

							if(gameManager.IsFinalStop ()){

								gameObject.SetActive(false);
							}

							Passengers.PassengersExit();
						}
						else if(isCorrectParking){
							
							Passengers.PassengersEntry();
							
							gameObject.SetActive(false);
						}						
					}
				}
			else{
				stayTime = 0;
				gameManager.ShowParkingProgress(0);
			}
		}
	}

	void OnTriggerStay(Collider col){
		if(col.CompareTag("Player")){
			stayTime += Time.deltaTime;
		}
	}

	void OnTriggerExit(Collider col){
		
		if(col.CompareTag("Player")){		
			isEntryDetected = false;
			stayTime = 0;
		}
	}

	void OnTriggerEnter(Collider col){

		if(col.CompareTag("Player")){


			// Facing is sampled once on entry: the player must enter pointing the same way as the
			// passengers. Otherwise Update keeps resetting the stay time and it never counts.
			isCorrectParking = IsPeopleOnRight();
			isEntryDetected = true;
			stayTime = 0;

		}
	}

	bool IsPeopleOnRight(){

		float dot = 0;

		// With no passengers linked the dot product stays 0, so the parking is treated as wrong.
		if(Passengers){
			dot = Vector3.Dot( Passengers.transform.forward, player.transform.forward);
		}

		if(dot > 0){
			return true;
		}

		return false;
	}
}
