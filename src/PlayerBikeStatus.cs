/*
 * Player bike stages valued zero to three: Idle, GettingOn, Sit, GettingOff.
 */
using UnityEngine;

public enum PlayerBikeStatus
{
    Idle,
    GettingOn,
    Sit,
    GettingOff,
}
