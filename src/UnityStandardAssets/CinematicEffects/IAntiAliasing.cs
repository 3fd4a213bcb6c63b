/*
 * Defines the contract for anti-aliasing techniques, which an AntiAliasing owner drives through
 * enable, disable, pre-cull, post-render and image callbacks.
 */
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public interface IAntiAliasing
    {
        void OnEnable(AntiAliasing owner);
        void OnDisable();
        void OnPreCull(Camera camera);
        void OnPostRender(Camera camera);
        void OnRenderImage(Camera camera, RenderTexture source, RenderTexture destination);
    }
}
