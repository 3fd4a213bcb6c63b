/*
 * Runs bus boarding and alighting sequences for the vehicle the simulation manager reports as
 * current. Each sequence is a coroutine that freezes the vehicle's Rigidbody, swings its door
 * transforms open, shows cutscene UI and the pickup camera, and moves passengers through the
 * vehicle's pickup point. It then closes the doors, restores the cameras and physics, and reports
 * counts back to the manager. The manager is found by tag in Start, so neither entry point works
 * before Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BusPassengers : MonoBehaviour
{

    private GameSimulationManager gameManager;
    private PickupVehicle pickupVeh;

    public DestinationZone.DestinationName destinationName;
    private float stayTime = 0;
    public VehPassenger[] passengers;

    // Start is called before the first frame update
    void Start()
    {
        // Expects exactly one object tagged "SimulM" that carries a GameSimulationManager.
        gameManager = GameObject.FindGameObjectWithTag("SimulM").GetComponent<GameSimulationManager>();
    }

    public void PassengersEntry()
    {
        // 승객 탑승
        StartCoroutine(LoadPassengers());
    }

    public void PassengersExit()
    {
        // 승객 하차
        if (gameManager.GetOnboardPassengersCount() > 0)
            StartCoroutine(UnloadPassengers());
    }

    private IEnumerator LoadPassengers()
    {
        // A kinematic Rigidbody keeps the vehicle still for the whole sequence; physics is
        // restored at the end.
        gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = true;
        pickupVeh = gameManager.GetCurrentVehicleProp().GetComponent<PickupVehicle>();

        OpenDoor();
        gameManager.RCCCam.SetActive(false);
        pickupVeh.pickupCam.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < passengers.Length; i++)
        {
            passengers[i].GetIntoBus(pickupVeh.GetPickupPoint());
            yield return new WaitForSeconds(0.2f);
        }
        // The final wait grows with the passenger count. With 3 passengers the total is 0.5 + 3 ×
        // 0.2 + 2 = 3.1 seconds before the doors close.
        yield return new WaitForSeconds(passengers.Length - 1f);
        CloseDoor();

        for (int i = 0; i < passengers.Length; i++)
        {
            // Entries that are already null are skipped before the boarded passengers are
            // destroyed.
            if (passengers[i] != null)
                Destroy(passengers[i].gameObject);
        }
        pickupVeh.pickupCam.SetActive(false);
        gameManager.RCCCam.SetActive(true);
        gameManager.RCCCam.GetComponent<RCC_Camera>().CheckTPS();

        gameManager.AddBusPassengersPickedCnt(passengers.Length);
        gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = false;
    }

    private IEnumerator UnloadPassengers()
    {
        gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = true;
        pickupVeh = gameManager.GetCurrentVehicleProp().GetComponent<PickupVehicle>();

        OpenDoor();
        pickupVeh.pickupCam.SetActive(true);
        gameManager.GetCurrentVehicleProp().glass.material.color = new Color32(0, 0, 0, 170);
        yield return new WaitForSeconds(0.5f);

        // A fixed three copies are spawned from the first three array entries, so the array needs
        // at least three elements. Each copy gets a 1.2 s gap, so the whole sequence takes 0.5 + 3
        // × 1.2 + 1 = 5.1 s.
        for (int i = 0; i < 3; i++)
        {
            Transform as_passenger =
                Instantiate(passengers[i].transform, pickupVeh.GetPickupPoint().position, pickupVeh.GetPickupPoint().rotation);
            as_passenger.gameObject.SetActive(true);
            as_passenger.GetComponent<VehPassenger>().GetOutOfBus();
            // 승객 콜라이더 비활성화
            as_passenger.GetComponent<SphereCollider>().enabled = false;
            yield return new WaitForSeconds(1.2f);
        }
        yield return new WaitForSeconds(1f);
        CloseDoor();
        pickupVeh.pickupCam.SetActive(false);

        // Reports the manager's total passenger count, not the number of walkers spawned here.
        gameManager.AddBusPassengersDroppedCnt(gameManager.GetTotalPassengersCount());
        gameManager.GetCurrentVehicleProp().GetComponent<Rigidbody>().isKinematic = false;
    }

    private void OpenDoor()
    {
        gameManager.ShowCutSceneUI(true);
        // A single door swings to -120° yaw. Twin doors swing to +120° and -120°, and only if both
        // are assigned. With no doors, only the cutscene UI changes.
        if (gameManager.GetCurrentVehicleProp().vehDoor)
        {
            gameManager.GetCurrentVehicleProp().vehDoor.localRotation = Quaternion.Euler(0, -120f, 0);
        }
        else if (gameManager.GetCurrentVehicleProp().vehLeftDoor && gameManager.GetCurrentVehicleProp().vehRightDoor)
        {
            gameManager.GetCurrentVehicleProp().vehLeftDoor.localRotation = Quaternion.Euler(0, 120f, 0);
            gameManager.GetCurrentVehicleProp().vehRightDoor.localRotation = Quaternion.Euler(0, -120f, 0);
        }
    }

    private void CloseDoor()
    {
        gameManager.ShowCutSceneUI(false);
        if(gameManager.GetCurrentVehicleProp().vehDoor)
        {
            gameManager.GetCurrentVehicleProp().vehDoor.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else if (gameManager.GetCurrentVehicleProp().vehLeftDoor && gameManager.GetCurrentVehicleProp().vehRightDoor)
        {
            gameManager.GetCurrentVehicleProp().vehLeftDoor.localRotation = Quaternion.Euler(0, 0, 0);
            gameManager.GetCurrentVehicleProp().vehRightDoor.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
