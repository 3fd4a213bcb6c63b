/*
 * Declares three camera movement modes, Normal, Dynamic and Towars, valued zero to two.
 */
using UnityEngine;

public enum CameraMovementType
{
	Normal,
	Dynamic,
    Towars,
}
