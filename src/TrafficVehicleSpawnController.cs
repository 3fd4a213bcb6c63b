/*
 * Acts as a spawn point linked to optional left and right neighbours. When an object on an
 * obstacle layer enters its trigger, it marks itself blocked. If that object also carries the
 * player tag, it first asks both neighbours to spawn. SpawnVehicle hands this point to the traffic
 * controller and then refuses further spawns for ten seconds. Agents use GetRightSpawnController
 * to walk the chain of points as successive targets.
 */
using UnityEngine;

public class TrafficVehicleSpawnController : MonoBehaviour
{
    private const float MAX_SPAWN_DELAY = 10.0f;

    [SerializeField]
    private TrafficVehicleController trafficVehicleController;

    [SerializeField]
    private string playerTag;

    [SerializeField]
    private TrafficVehicleSpawnController leftSpawnController;

    [SerializeField]
    private TrafficVehicleSpawnController rightSpawnController;

    [SerializeField]
    private LayerMask obstacleLayers;

    // True se questo spawn è disabilitato a causa di un ostacolo
    private bool obstacles = false;

    // Tempo prima del quale non è possibile un nuovo spawn
    private float spawnDelay = 0;

    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (Utility.SameLayer(collider.gameObject.layer, obstacleLayers))
        {
            // The player only triggers neighbour spawns if its layer is also in obstacleLayers,
            // because this check is nested.
            if (collider.gameObject.CompareTag(playerTag))
            {
                if (leftSpawnController != null)
                {
                    leftSpawnController.SpawnVehicle();
                }

                if (rightSpawnController != null)
                {
                    rightSpawnController.SpawnVehicle();
                }
            }

            // A single flag rather than a count, so any obstacle leaving the trigger clears it.
            obstacles = true;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (Utility.SameLayer(collider.gameObject.layer, obstacleLayers))
        {
            obstacles = false;
        }
    }

    public TrafficVehicleSpawnController GetLeftSpawnController()
    {
        return leftSpawnController;
    }

    public TrafficVehicleSpawnController GetRightSpawnController()
    {
        // Traffic agents call this each time they reach a point, so following right links forms
        // their route.
        return rightSpawnController;
    }

    public void SpawnVehicle()
    {
        // Evita multipli spawn contemporaneamente
        if (obstacles || Time.time < spawnDelay)
        {
            return;
        }

        // Chiama il TrafficVehicleController per attivare un auto
        trafficVehicleController.SpawnVehicle(this);

        // The cooldown is set even when the controller finds no free vehicle. A call at 30 s
        // blocks until 40 s.
        spawnDelay = Time.time + MAX_SPAWN_DELAY;
    }
}
