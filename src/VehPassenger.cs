/*
 * Runs one passenger character that boards the player's vehicle, rides in a numbered seat, then
 * gets off and walks away. Auto and taxi passengers face the vehicle and board when it enters
 * their trigger if a seat is free. Bus passengers are instead moved by GetIntoBus and GetOutOfBus,
 * which set flags that Update acts on. Seat counts are shared through PassengerManager, and
 * coroutines time each door, camera and animation step.
 */
using UnityEngine;
using System.Collections;

public class VehPassenger : MonoBehaviour {

	private GameObject playerPickupVeh;

	private PassengerManager passengerManager; 
	private Animator myAnim;
	public GameObject myGlow;
	private bool isDropped;
	private SphereCollider spCollider;
	public DestinationZone.DestinationName myDestination;
	private Transform target;

	private GameSimulationManager gameManager;
	public int dressId = 1;
	public GameObject myBody;
	public Material[] myDresses;
	private MyVehicleProp myVehProp;
	private bool isPickupEligibe;
	public bool isBusPassenger;
	bool isGetIntoBusTriggered;
	bool isGetOutOfBusTriggered;
	private Transform busEntryTarget;
	/// <summary>
	/// Starts true so Update does not turn toward the vehicle before InitDelay has found it and set
	/// myVehProp, which takes one second.
	/// </summary>
	bool isGetInTriggered = true;
	float walkSpeed = 2f;

	// Use this for initialization
	void Start () {
		isDropped = false;
		passengerManager = GameObject.FindGameObjectWithTag ("AutoM").GetComponent<PassengerManager> ();
		gameManager = GameObject.FindGameObjectWithTag ("SimulM").GetComponent<GameSimulationManager> ();
		myAnim = this.GetComponent<Animator> ();
		spCollider = this.GetComponent<SphereCollider> ();
		// The random index runs from 0 to Length - 1, so any material in the array can be picked.
		myBody.GetComponent<Renderer> ().material = myDresses [Random.Range (0, myDresses.Length)];
		StartCoroutine (InitDelay ());

		if (isBusPassenger) {
			myAnim.Play ("game_idle");
		} else {
			myAnim.Play ("auto_stop");
		}
	}

	void SetMyDestination () {
		int dstId = Random.Range (0, 30);
		if (dstId >0 && dstId <= 6) {
			myDestination = DestinationZone.DestinationName.Hotel;
		} else if (dstId >6 && dstId <= 11) {
			myDestination = DestinationZone.DestinationName.Hospital;
		} else{
			myDestination = DestinationZone.DestinationName.Hotel;
		}
	}

	// Update is called once per frame
	void Update () {
		if (!isGetInTriggered) {
			if (!isBusPassenger) {
				if (IsPassengerVehicle ()) {
					LookAuto ();
				}
			}
		}

		if (isDropped) {
			WalkToWardTarget ();
		}

		if (isGetIntoBusTriggered) {
			myAnim.Play ("game_walk1");
			// Moves walkSpeed units per second toward the bus entry until the Pickup_Point trigger
			// clears the flag.
			this.transform.position = Vector3.MoveTowards (this.transform.position, busEntryTarget.position, Time.deltaTime * walkSpeed);
			this.transform.LookAt (busEntryTarget.position);
		} else if (isGetOutOfBusTriggered) {
			myAnim.Play ("bus_get_out");
			spCollider.enabled = false;
			StartCoroutine (DelayAndHide ());
			// Cleared in the same frame so the get-out animation and the hide coroutine start only
			// once.
			isGetOutOfBusTriggered = false;
		}
	}

	public void GetIntoBus(Transform target) {
		busEntryTarget = target;
		isGetIntoBusTriggered = true;
	}

	public void GetOutOfBus() {
		isGetOutOfBusTriggered = true;
	}

	IEnumerator InitDelay()
	{
		// The wait lets the player vehicle exist before it is looked up by its Player tag.
		yield return new WaitForSeconds (1);
		playerPickupVeh = GameObject.FindGameObjectWithTag ("Player");
		myVehProp = playerPickupVeh.GetComponent<MyVehicleProp> ();
		isGetInTriggered = false;
	}

	private bool IsPassengerVehicle() {
		if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Auto || myVehProp.vehicleType == MyVehicleProp.VehicleType.Taxi) {
			return true;
		}
		return false;
	}

	void LookAuto() {
		if(playerPickupVeh )
		{
			Vector3 dir = playerPickupVeh.transform.position - transform.position;
			// The vertical offset is dropped so the passenger turns only around the up axis.
			Quaternion rotation = Quaternion.LookRotation (new Vector3(dir.x, 0f, dir.z));
			this.transform.rotation= rotation;
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// The count is read before boarding increments it, so it is the 0-based seat index: with
		// none aboard, the passenger takes "SP1".
		int pCnt = passengerManager.GetPassengerCount ();

		if (col.CompareTag ("Player") && IsPassengerVehicle()) {
			if (pCnt < PassengerManager.maxPassengers) {
				isGetInTriggered = true;
				if (myGlow) {
					myGlow.SetActive (false);
				}
				StartCoroutine (PassengerEntry (pCnt));
			}
		}

		if(col.CompareTag("Pickup_Point")) {
			Rigidbody myPlayerRigi = myVehProp.GetComponent <Rigidbody>();
			// A bus passenger only finishes boarding while the vehicle's rigidbody is kinematic,
			// meaning it is held in place.
			if (myPlayerRigi.isKinematic) {
				if (busEntryTarget) {
					this.transform.position = busEntryTarget.position;
					this.transform.rotation = busEntryTarget.rotation;
				}
				isGetIntoBusTriggered = false;
				myAnim.Play ("bus_get_in");
				StartCoroutine (DelayAndDestroy ());
			}
		}
	}

	IEnumerator DelayAndDestroy () {
		yield return new WaitForSeconds (1.5f);
		DestroyObject (this.gameObject);
	}

	IEnumerator DelayAndHide () {
		yield return new WaitForSeconds (1.3f);
		this.gameObject.SetActive (false);
	}

	void OpenVehDoor()
	{
		if (playerPickupVeh.GetComponent<MyVehicleProp> ().vehDoor) {
			// Swings the door 50 degrees about its local Y axis, and CloseVehDoor returns it to 0.
			playerPickupVeh.GetComponent<MyVehicleProp> ().vehDoor.transform.localEulerAngles = new Vector3 (0f, 50f, 0f);
		}
	}

	void CloseVehDoor()
	{
		if (playerPickupVeh.GetComponent<MyVehicleProp> ().vehDoor) {
			playerPickupVeh.GetComponent<MyVehicleProp> ().vehDoor.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
		}
	}

	IEnumerator PassengerEntry(int pCnt)
	{
		// The seat is counted at once, so a passenger boarding in the next 1.2 s takes the next one.
		passengerManager.IncrementPassengerCount (this.gameObject);
		OpenVehDoor ();
		playerPickupVeh.GetComponent<PickupVehicle>().pickupCam.SetActive(true);
		// The vehicle is held kinematic and the pickup camera shown during the 1.2 s animation,
		// and both are restored once the passenger is seated.
		playerPickupVeh.GetComponent<Rigidbody> ().isKinematic = true;
		Transform entryPos = playerPickupVeh.transform.Find ("EnterPos");
		this.transform.position = entryPos.position;
		this.transform.rotation = entryPos.rotation;
		spCollider.enabled = false;
		if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Auto) {
			myAnim.Play ("auto_get_in");
		} else if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Taxi) {
			myAnim.Play ("texi_get_in");
		} else if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Bus) {
			myAnim.Play ("bus_get_in");
		}

		yield return new WaitForSeconds (1.2f);
		CloseVehDoor ();
		Transform seatPos = playerPickupVeh.transform.Find ("SP" + (pCnt+1));
		// Parenting to the seat keeps the passenger moving with the vehicle.
		this.transform.parent = seatPos;
		this.transform.position = seatPos.position;
		this.transform.rotation = seatPos.rotation;

		if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Auto) {
			myAnim.Play ("auto_sit_idle");
		} else if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Taxi) {
			myAnim.Play ("texi_sit_idle");
		} else if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Bus) {
			myAnim.Play ("auto_sit_idle");
		}
		playerPickupVeh.GetComponent<Rigidbody> ().isKinematic = false;
		playerPickupVeh.GetComponent<PickupVehicle>().pickupCam.SetActive(false);
	}

	public void GetDown(DestinationZone.DestinationName destiName) {
		StartCoroutine (PassengerExit ());
	}

  	IEnumerator PassengerExit()
	{
		OpenVehDoor ();
		playerPickupVeh.GetComponent<PickupVehicle>().pickupCam.SetActive(true);
		playerPickupVeh.GetComponent<Rigidbody> ().isKinematic = true;

		Transform exitPos = playerPickupVeh.transform.Find ("ExitPos");
		this.transform.position = exitPos.position;
		this.transform.rotation = exitPos.rotation;
		if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Auto) {
			myAnim.Play ("auto_get_out");
		} else if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Taxi) {
			myAnim.Play ("texi_get_out");
		} else if (myVehProp.vehicleType == MyVehicleProp.VehicleType.Bus) {
			myAnim.Play ("bus_get_out");
		}

		yield return new WaitForSeconds (1.2f);
		CloseVehDoor ();
		// Unparenting leaves the passenger at the stop when the vehicle drives off.
		this.transform.parent = null;
	
		// The seat is freed only after the exit animation, so a waiting passenger cannot take it
		// during the 1.2 s.
		passengerManager.DecrementPassengerCount (this.gameObject);

		gameManager.IncrementPassengersDroppedCnt ();

		playerPickupVeh.GetComponent<Rigidbody> ().isKinematic = false;
		playerPickupVeh.GetComponent<PickupVehicle>().pickupCam.SetActive(false);

		// TargetPos is a child of the vehicle, so the walk follows that point wherever the vehicle
		// is.
		target = playerPickupVeh.transform.Find ("TargetPos");
		StartCoroutine (AutoDestroy());
		// Set last so Update starts walking only after target has a value.
		isDropped = true;
	}

	public void WalkToWardTarget() {
		// Moves at 1 unit per second, and AutoDestroy removes the passenger 3 s after the exit
		// ends.
		transform.position = Vector3.MoveTowards (transform.position, target.position, Time.deltaTime*1f);
		myAnim.Play ("game_walk1");
		Vector3 dir = target.position - transform.position;
		Quaternion rotation = Quaternion.LookRotation (new Vector3(dir.x, 0f, dir.z));
		this.transform.rotation = rotation;
	}

	IEnumerator AutoDestroy()
	{
		yield return new WaitForSeconds (3);
		Destroy (this.gameObject);
	}
}
