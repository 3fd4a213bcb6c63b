// Stand-in for the orbit camera asset (bl_CameraOrbit): the distance and its limits only.
using UnityEngine;

public class bl_CameraOrbit : MonoBehaviour
{
    public float Distance = 5f;
    public Vector2 DistanceClamp;
}
