/*
 * A goods piece costs the player 3 life when it hits anything other than the player vehicle or
 * another goods piece.
 */
using UnityEngine;

public class GoodsElement : MonoBehaviour {

	private GameSimulationManager gameManager;

	private PickupVehicle pickupVeh;

	void Awake(){

		GameObject gm = GameObject.FindGameObjectWithTag("SimulM");
		gameManager = gm.GetComponent<GameSimulationManager>();
	}

	void OnCollisionEnter(Collision col){

		if(!col.transform.CompareTag("Player") && !col.transform.CompareTag("Goods")){
			gameManager.DeductLife(3);
		}
	}
}
