/*
 * Holds one vehicle's settings as public fields and has no behaviour of its own. Unity serializes
 * these fields, so values set in the Inspector replace the initializers written here.
 */
using UnityEngine;

public class MyVehicleProp : MonoBehaviour {

/// <summary>
/// Because the enum is nested, other code names it MyVehicleProp.VehicleType; in declaration order,
/// Auto has value 0 and Truck has value 3.
/// </summary>
public enum VehicleType { Auto, Taxi, Bus, Truck};
public VehicleType vehicleType;
public string vehName;
public int vehId;
public int price;
public bool isUnlocked;
public float extraCashPercent;
public Transform vehDoor;
public Transform vehLeftDoor;
public Transform vehRightDoor;
/// <summary>
/// These values are only defaults for a newly added component; saved Inspector values override
/// them.
/// </summary>
public float maxSpeed = 5;
public float power = 5;
public float brake = 6;
public float handling = 6;
public int lives = 1;

public bool isABSEnabled;
public bool isAntiRollBarEnabled;
public bool isCrossPlyTyresEnabled;
public bool isFogLampEnabled;
public bool isRacingECUEnabled;
public bool isCustomExhaustEnabled;
public bool isNOS;
public GameObject body;
public int colorId;
public int hornId;
public GameObject shadow;
public Material vehMaterial;
public Material extraVehMaterial;
public Texture[] vehTextures;
public Texture[] extraVehTextures;
public Transform GoodsHolder;

/// <summary>
/// Starts false unless a value is set in the Inspector.
/// </summary>
public bool isLoadedWithGoods = false;
public bool isColorChangeable;

public GameObject[] HideInGame;
public GameObject[] HideInGarage;
public GameObject[] hornObjs;
public GameObject HeadLightProjector;
public Renderer glass;

public float camHeight = 2f;
public float camDistance = 6f;
}
