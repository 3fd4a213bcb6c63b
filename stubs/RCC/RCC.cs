// Stand-in for the Realistic Car Controller asset (RCC_*): only the members the game's scripts use.
// No driving is simulated here; the host places the vehicle where the user drives it.
using UnityEngine;

/// <summary>Stand-in for RCC's car camera: keeps the car it follows and its offsets.</summary>
public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;
    public float height = 2f;
    public float distance = 6f;
    public bool thirdPerson;

    /// <summary>Goes back to the third-person view.</summary>
    public void CheckTPS() => thirdPerson = true;
}

/// <summary>Stand-in for RCC's car controller: gear direction and speed.</summary>
public class RCC_CarControllerV3 : MonoBehaviour
{
    public int direction = 1;
    public float speed;
}

/// <summary>Stand-in for RCC's settings asset.</summary>
public class RCC_Settings
{
    public enum ControllerType { Keyboard, Mobile }

    static RCC_Settings instance;

    public static RCC_Settings Instance => instance ??= new RCC_Settings();

    public ControllerType controllerType;
    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}

/// <summary>Stand-in for RCC's dashboard: the vehicle whose gauges it shows.</summary>
public class RCC_DashboardInputs : MonoBehaviour
{
    public RCC_CarControllerV3 vehicle;

    public void SetVehicle(RCC_CarControllerV3 carController) => vehicle = carController;
}
