/*
 * Handles the player vehicle's contacts during a run. Entering a destination drops matching
 * passengers for passenger vehicles, or delivers goods when the loaded goods' destination matches
 * the zone. Water destroys the vehicle, and hitting people or checkpoints is reported to the game
 * manager. Solid collisions other than goods and people cost half a life, at most once per 2.5
 * seconds. While the pickup camera is on, Update also enables an external collider group and tints
 * the glass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class PickupVehicle : MonoBehaviour
{

	private DestinationZone destiZone;

	private PassengerManager passengerManager;

	public Text textInfo;

	public GameObject pickupCam;

	private GameSimulationManager gameManager;

	private bool isColliding;

	private GameObject sfxObj;

	private MyVehicleProp myVehProp;

	private PickupGoods goods;
	
	public Transform pickupPoint;

	private GameObject ExternalColliders;

	void Start ()
	{
		passengerManager = GameObject.FindGameObjectWithTag ("AutoM").GetComponent<PassengerManager> ();
		
		gameManager = GameObject.FindGameObjectWithTag ("SimulM").GetComponent<GameSimulationManager> ();

		myVehProp = GetComponent<MyVehicleProp> ();

		sfxObj = GameObject.FindGameObjectWithTag ("sfx");

		StartCoroutine (DelayAndDo ());
	}
	
	IEnumerator DelayAndDo(){
		yield return new WaitForSeconds(1.0f);

		// The "Colliders" object is looked up after a one-second delay, and Update skips it until
		// then.
		ExternalColliders = GameObject.Find ("Colliders");
	}

	bool IsPassengerVehicle ()
	{
		if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Auto
		    || myVehProp.vehicleType == MyVehicleProp.VehicleType.Taxi
		    || myVehProp.vehicleType == MyVehicleProp.VehicleType.Bus) {
			return true;
		}

		return false;
	}

	void Update ()
	{
		if (IsPassengerCamActive ()) {
			if(ExternalColliders){
				ExternalColliders.SetActive (true);
			}
			myVehProp.glass.material.color = new Color32 (0, 0, 0, 170);
		}
		else {
			if(ExternalColliders){
				ExternalColliders.SetActive (false);
			}

		}
	}

	void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag ("Destination")) {
			destiZone = col.gameObject.GetComponent<DestinationZone> ();

			if (IsPassengerVehicle ()) {
				StartCoroutine (DropPassenger ());
			}
			else if(gameManager.GetCurrentVehicleProp().isLoadedWithGoods && goods.destinationName == destiZone.destiName){

				// Relies on goods set earlier through SetPickedGoods. The name check keeps goods
				// from being delivered to the wrong zone.
				StartCoroutine (DeliverGoods(destiZone.GetUnloadPoint()));
			}
		} 
		else if (col.CompareTag ("Water")) {
			if(sfxObj){
				SFXManager.instance.PlayCrashSound();
			}
			gameManager.VehicleBursted ();
		}
		else if (col.transform.CompareTag ("Human") && !gameManager.IsVehKinematic ()) {
			if (gameManager != null) {
				gameManager.KilledCivilian ();
			}
			return;
		}
		else if (col.transform.CompareTag ("checkpoint") && !gameManager.IsVehKinematic ()) {
			if (gameManager != null) {
				col.gameObject.SetActive(false);
				gameManager.UpdateCheckPoint ();
			}
			return;
		}
	}

	IEnumerator DropPassenger(){
		GameObject[] passengers = passengerManager.passengers;
		
		float waitTime = 0;
		
		int passengerCount = passengerManager.GetPassengerCount ();		
		
		// With one passenger there is no pause. Otherwise every slot is followed by a 2-second
		// wait, so three slots take 6 seconds even if some are empty.
		if (passengerCount == 1) {
			waitTime = 0;
		} else {
			waitTime = 2;
		}
		
		for(int i=0; i < PassengerManager.maxPassengers; i++){
			if(passengers[i] != null){
				if(passengers[i].GetComponent<VehPassenger>().myDestination == destiZone.destiName){
					passengers[i].GetComponent<VehPassenger>().GetDown(destiZone.destiName);
				}
			}
			yield return new WaitForSeconds(waitTime);
		}
	}
	
	public void SetPickedGoods(PickupGoods goods){
		this.goods = goods;
	}

	public Transform GetPickupPoint(){
		return pickupPoint;
	}

	IEnumerator DeliverGoods(Transform UnloadPoint){

		// The loaded flag is cleared and the delivery counted before the half-second wait.
		// Re-entering the zone during the wait therefore fails the loaded check and does not
		// deliver twice.
		gameManager.GetCurrentVehicleProp().isLoadedWithGoods = false;

		gameManager.IncrementGoodsDeliveredCount();

		yield return new WaitForSeconds(0.5f);

		goods.UnLoadGoods(UnloadPoint);
	}
	

	void OnCollisionEnter(Collision col){
		
		if(col.transform.CompareTag("Goods")){
			return;
		}		
		else if (col.transform.CompareTag ("Human")){
			if (gameManager != null) {
				gameManager.KilledCivilian ();
			}
			return;
		}
		else if (!isColliding) {
			isColliding = true;
			if (gameManager != null) {
				gameManager.DeductLife (0.5f);
			}
		
			StartCoroutine (DelayAndAllow ());
		}
	}
	
	IEnumerator DelayAndAllow ()
	{
		yield return new WaitForSeconds (2.5f);
		isColliding = false;
	}
	
	public bool IsPassengerCamActive ()
	{
		return pickupCam.activeSelf;
	}
}
