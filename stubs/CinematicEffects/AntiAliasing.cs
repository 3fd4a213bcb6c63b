// Stand-in for Unity's cinematic image effects (UnityStandardAssets.CinematicEffects): nothing is
// rendered here, so the anti-aliasing effect is an empty component.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class AntiAliasing : MonoBehaviour { }
}
