using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Drives a NavMeshAgent from one spawn point to the next, pauses for obstacles, and withdraws the
/// car when the player is far away.
/// </summary>
public class TrafficVehicleAgent : MonoBehaviour
{
    private const float AGENT_TARGET_DISTANCE = 100.0f;

    private const float WHEEL_ROTAION_SPEED = 100.0f;

    /// <summary>
    /// Compared against a squared distance, so the limit is about 316 units.
    /// </summary>
    private float MAX_DISTANCE_FROM_PLAYER = 100000.0f;

    private NavMeshAgent agent;

    private Vector3 targetPosition;

    private Transform player;

    [SerializeField]
    private TrafficVehicle vehicle;

    [SerializeField]
    private Collider vehicleCollider;

    [SerializeField]
    private TrafficVehicleSpawnController spawnController;

    [SerializeField]
    private LayerMask obstacleLayers;

    private bool stopped = false;

    private GameObject obstacle;

    /// <summary>
    /// Squared speed, kept squared to avoid a square root; callers scale it as it stands.
    /// </summary>
    public float Velocity
    {
        get
        {
            return agent.velocity.sqrMagnitude;
        }
    }

    private void OnEnable()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    public void StartVehicle(Transform player, TrafficVehicleSpawnController spawnController)
    {
        vehicle.EnableVehicle = true;

        SetPosition(spawnController.Position);

        this.spawnController = spawnController;

        this.player = player;

        stopped = false;

        // Trova il prossimo punto di partenza del veicolo
        FindNextTarget();
    }

    public void SetPosition(Vector3 position)
    {
        // Turning the agent off while moving the transform lets it be placed at the new point
        // instead of being pulled back along the mesh.
        agent.enabled = false;

        transform.position = position;

        agent.enabled = true;

        vehicle.ResetVehicle(position);
    }

    private void Update()
    {
        // A missing player also withdraws the car, which returns it to the pool as inactive.
        if (player == null || (player.transform.position - transform.position).sqrMagnitude > MAX_DISTANCE_FROM_PLAYER)
        {
            Debug.Log("Agent:" + vehicle);

            vehicle.EnableVehicle = false;

            gameObject.SetActive(false);

            return;
        }

        if (stopped)
        {
            return;
        }

        // Controlla se il veicolo è abbastanza vicino da fermarsi e trovare un nuovo punto di partenza
        if ((targetPosition - transform.position).sqrMagnitude < AGENT_TARGET_DISTANCE)
        {
            FindNextTarget();
        }
    }

    // Trova il prossimi punto di movimento del veicolo
    private void FindNextTarget()
    {
        // With no next controller to the right, the target stays unchanged and the car stops at
        // its last point.
        if (spawnController == null)
        {
            return;
        }

        // Recupera lo spawn controller a destra
        spawnController = spawnController.GetRightSpawnController();

        // Se esiste uno spawn controller a destra
        if (spawnController != null)
        {
            // Recupera la posizione da raggiungere
            targetPosition = spawnController.Position;

            // Se l'agent non è già attivo lo attiva
            gameObject.SetActive(true);

            // Imposta la destinazione
            agent.SetDestination(targetPosition);
        }
    }

    // Un collider entra nel trigger di questo veicolo
    private void OnTriggerEnter(Collider collider)
    {
        // Se il collider che è entrato nel trigger è lo stesso di questo veicolo non esegue nulla
        if (collider.gameObject.GetInstanceID() == vehicleCollider.gameObject.GetInstanceID())
        {
            return;
        }

        if (Utility.SameLayer(collider.gameObject.layer, obstacleLayers))
        {
            agent.Stop();

            obstacle = collider.gameObject;

            stopped = true;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.GetInstanceID() == vehicleCollider.gameObject.GetInstanceID())
        {
            return;
        }

        // Only the obstacle that caused the stop resumes the agent; other colliders leaving the
        // trigger are ignored.
        if (stopped && collider.gameObject == obstacle)
        {
            agent.Resume();

            stopped = false;
        }
    }
}
