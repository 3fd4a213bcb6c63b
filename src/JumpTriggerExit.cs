/*
 * Any collider entering this trigger restores the player camera and hides the jump camera.
 */
using UnityEngine;

public class JumpTriggerExit : MonoBehaviour {

	public GameObject JumpCam;
	public GameObject PlayerCam;

	void OnTriggerEnter(Collider col){
		
		JumpCam.SetActive(false);
		PlayerCam.SetActive(true);	
		
	}
}
