using UnityEngine;

/// <summary>
/// Three way directions numbered from one: Center, Right and Left.
/// </summary>
public enum WayMove
{
    Center = 1,
    Right,
    Left,
}
