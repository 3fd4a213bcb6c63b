/*
 * Enumerates mouse button, scroll, touch and combined input choices for camera control.
 */
using UnityEngine;


public enum CameraMouseInputType
{
	LeftMouse,
	RightMouse,
	LeftAndRight,
	MouseScroll,
    MobileTouch,
	All
}
