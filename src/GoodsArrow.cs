/*
 * Points a marker arrow toward the player-tagged vehicle each frame. A once-per-second check waits
 * until the current vehicle is loaded with goods, then moves the arrow's parent above the
 * destination and stops itself.
 */
using UnityEngine;

public class GoodsArrow : MonoBehaviour {

	private GameSimulationManager gameManager;
	
	public GameObject Arrow;
	public GameObject Vehicle;

	public int Height = 5;

	void Start () {

		GameObject gm = GameObject.FindGameObjectWithTag("SimulM");
		gameManager = gm.GetComponent<GameSimulationManager>();

		InvokeRepeating("TakeGoods", 1, 1);
		Invoke("FindVehicle", 1);
	}

	void TakeGoods(){

		if(gameManager.GetCurrentVehicleProp().isLoadedWithGoods){
			Debug.Log("Destination");
			Arrow.transform.parent.position = GameObject.FindGameObjectWithTag("Destination").transform.position + (Vector3.up * Height);
			CancelInvoke("TakeGoods");
		}
	}

	void FindVehicle(){
		Vehicle = GameObject.FindGameObjectWithTag("Player");
	}

	void Update () {

		if(Vehicle != null){
			Vector3 direction = Vehicle.transform.position - Arrow.transform.position;
			// Flattening the direction to the ground plane keeps the arrow level, so it only turns
			// about the vertical axis.
			Quaternion tempRot = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z), -Vector3.up);
			Arrow.transform.rotation= tempRot;
		}
	}
}
