/*
 * Moves a set of goods rigidbodies onto and off the current vehicle. Pieces start kinematic.
 * Loading freezes the vehicle and registers this load with its PickupVehicle, snaps the group to
 * the vehicle's goods holder after half a second, and releases physics after another 1.5 seconds.
 * Unloading places the group at a given point in one step.
 */
using UnityEngine;
using System.Collections;

public class PickupGoods : MonoBehaviour {

	public Rigidbody[] goods;

	private GameSimulationManager gameManager;
	
	private PickupVehicle pickupVeh;

	public DestinationZone.DestinationName destinationName;

	private float stayTime = 0;

	public float truckWidth;

	void Awake(){

		GameObject gm = GameObject.FindGameObjectWithTag("SimulM");
		gameManager = gm.GetComponent<GameSimulationManager>();
	}

	void Start () {
		EnableKinematic(true);
	}

	public void EnableKinematic(bool enable){
		for(int i=0; i < goods.Length; i++){
			goods[i].isKinematic = enable;
		}
	}
	
	bool IsGoodsVehicle(){
		
		if(gameManager.GetCurrentVehicleProp().vehicleType == MyVehicleProp.VehicleType.Truck 
		   && ! gameManager.GetCurrentVehicleProp().isLoadedWithGoods){
			return true;
		}
		
		return false;
	}

	public void LoadGoods(){
		StartCoroutine(LoadGoodsToVehicle());
	}

	IEnumerator LoadGoodsToVehicle(){

		// Making the vehicle kinematic first keeps it from moving while the goods are reparented
		// onto it.
		gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = true;

		pickupVeh = gameManager.GetCurrentVehicleProp().GetComponent<PickupVehicle>();

		yield return new WaitForSeconds(0.5f);

 		Transform GoodsHolder = gameManager.GetCurrentVehicleProp().GoodsHolder;

		pickupVeh.SetPickedGoods(this);

		this.transform.parent = GoodsHolder;
		this.transform.position = GoodsHolder.position;
		this.transform.rotation = GoodsHolder.rotation;


		yield return new WaitForSeconds(1.5f);

		gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = false;

		EnableKinematic(false);
	}

	public void UnLoadGoods(Transform unloadPoint){

		gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = true;

		EnableKinematic(true);

		// Detaching from the holder before repositioning keeps the goods at the unload point
		// instead of following the vehicle.
		this.transform.parent = null;
		this.transform.position = unloadPoint.position;
		this.transform.rotation = unloadPoint.rotation;

		gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = false;
	}
}
