/*
 * Makes a visible vehicle model trail a separate navigation agent's transform. ResetVehicle
 * teleports the root to a spawn point, restores the model's captured local pose and freezes its
 * rigidbody, and an Invoke turns physics back on one second later. While physics is on, Update
 * moves the root toward the agent once it is farther than a threshold. For the first two seconds
 * after a reset it snaps the facing to the agent, and after that it turns smoothly. It also spins
 * the wheels by the agent's Velocity, while FixedUpdate keeps easing the model's tilt back to its
 * initial local rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficVehicle : MonoBehaviour
{
    [SerializeField]
    private TrafficVehicleAgent agent; // Car AI che serve a spostare questo veicolo

    [SerializeField]
    private GameObject vehicle; // Modello da spostare

    /// <summary>
    /// Compared against a squared distance, so a value of 4 lets the agent lead by 2 units before
    /// the root follows.
    /// </summary>
    [SerializeField]
    private float agentVehicleSqrDistance; // Distanza minima per far spostare il veicolo

    [SerializeField]
    private float agentFollowSpeed; // Velocita di spostamento del veicolo

    [SerializeField]
    private float agentRotationSpeed; // Velocita di rotazione del veicolo

    [SerializeField]
    private Transform frontLeftWheel;

    [SerializeField]
    private Transform frontRightWheel;

    [SerializeField]
    private List<Transform> wheels; // Ruote da ruotare

    [SerializeField]
    private float maxWheelTurnAngle;

    private const float ROTATION_CORRECTION_TIME = 2.0f; // Durante SECONDI il veicolo viene orientato subito verso l'agent

    private const float MAX_TARGET_CLOSEUP_SQR_DISTANCE = 25.0f;

    private float maxDistanceFromPlayer;

    private const float MAX_TURN_SPEED = 5;

    private const float MAX_WHEEL_SPIN_SPEED = 100.0f; // Velocità massima della rotazione delle ruote

    private Vector3 vehicleInitPosition = Vector3.zero;

    private Quaternion vehicleInitRotation = Quaternion.identity;

    private Rigidbody vehicleRigidbody;

    private bool stopped = false; // True mentre la fisica del veicolo è disattivata

    private float rotationCorrectionTime;

    private Vector3 wheelRotation = Vector3.zero;

    private void Awake()
    {
        // The model's local pose is captured once, before any reset, so every respawn restores the
        // same offset and tilt.
        vehicleInitPosition = vehicle.transform.localPosition;

        vehicleInitRotation = vehicle.transform.localRotation;
    }

    public bool EnableVehicle
    {
        set
        {
            gameObject.SetActive(value);
        }
    }

    public void ResetVehicle(Vector3 position)
    {
        // The rigidbody is looked up lazily on first reset, so TurnOffPhysics must not run before
        // this.
        if (vehicleRigidbody == null)
        {
            vehicleRigidbody = vehicle.GetComponent<Rigidbody>();
        }

        TurnOffPhysics();

        transform.position = position;

        vehicle.transform.rotation = transform.rotation;

        vehicle.transform.localPosition = vehicleInitPosition;

        vehicle.transform.localRotation = vehicleInitRotation;

        // A reset at Time.time 10 snaps the root's facing until time 12, then switches to smooth
        // turning.
        rotationCorrectionTime = Time.time + ROTATION_CORRECTION_TIME;

        // Update returns early while stopped, so the root stays where it was placed for this one
        // second.
        Invoke("TurnOnPhysics", 1.0f);
    }

    private void TurnOffPhysics()
    {
        stopped = true;

        vehicleRigidbody.useGravity = false;

        vehicleRigidbody.isKinematic = true;
    }

    private void TurnOnPhysics()
    {
        stopped = false;

        vehicleRigidbody.useGravity = true;

        vehicleRigidbody.isKinematic = false;
    }

    private void FixedUpdate()
    {
        // Pulls the model's local rotation back toward its initial pose a small fraction each
        // physics step, undoing tilt from collisions.
        vehicle.transform.localRotation = Quaternion.Lerp(vehicle.transform.localRotation, vehicleInitRotation, Time.deltaTime);
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }

        // The comparison uses squared distances to avoid a square root, which matches the squared
        // threshold field.
        if ((agent.transform.position - transform.position).sqrMagnitude > agentVehicleSqrDistance)
        {
            if (Time.time < rotationCorrectionTime)
            {
                transform.rotation = Quaternion.LookRotation(agent.transform.position - transform.position);
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(agent.transform.position - transform.position), Time.deltaTime * agentRotationSpeed);
            }
                
            // MoveTowards never overshoots the agent, moving at most agentFollowSpeed times the
            // frame time.
            transform.position = Vector3.MoveTowards(transform.position, agent.transform.position, Time.deltaTime * agentFollowSpeed);
        }

        // The agent's Velocity is its squared speed, so at 3 units per second the wheels turn 9 ×
        // 100 × deltaTime degrees per frame.
        wheelRotation.x += Time.deltaTime * MAX_WHEEL_SPIN_SPEED * agent.Velocity;

        for (int i = 0; i < wheels.Count; ++i)
        {
            wheels[i].localRotation = Quaternion.Euler(wheelRotation);
        }

        // The front wheels are optional, and each one copies the agent's world rotation to show
        // steering. If a front wheel is also in wheels, this later assignment replaces its spin.
        if (frontLeftWheel != null)
        {
            frontLeftWheel.rotation = agent.transform.rotation;
        }

        if (frontRightWheel != null)
        {
            frontRightWheel.rotation = agent.transform.rotation;
        }
    }
}
