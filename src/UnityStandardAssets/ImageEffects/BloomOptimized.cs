/*
 * Bloom tweak modes Basic or Complex, and three lens flare styles valued zero to two.
 */
using UnityEngine;
namespace UnityStandardAssets.ImageEffects
{
    public enum TweakMode34
    {
        Basic = 0,
        Complex = 1,
    }

    public enum LensflareStyle34
    {
        Ghosting = 0,
        Anamorphic = 1,
        Combined = 2,
    }
}
