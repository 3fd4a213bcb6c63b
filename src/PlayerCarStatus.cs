/*
 * Seven player car states valued zero through six, Idle to CloseDoor.
 */
using UnityEngine;

public enum PlayerCarStatus
{
    Idle,
    OpenDoor,
    inCar,
    RollDoor,
    Sit,
    OutCar,
    CloseDoor,
}
