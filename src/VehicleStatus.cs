/*
 * Vehicle states valued zero to three: EmptyOff, EmptyOn, AI and Player.
 */
using UnityEngine;

public enum VehicleStatus
{
    EmptyOff = 0,
    EmptyOn,
    AI,
    Player,
}
