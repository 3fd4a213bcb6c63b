/*
 * Cycles a renderer's main texture back and forth through an array, one frame every 0.2 seconds,
 * while enabled. Start switches the cycle on, and SetEnable pauses or resumes it.
 */
using UnityEngine;

public class AudienceAnimation : MonoBehaviour {

    private const float MAX_DELAY = 0.2f;

    [SerializeField]
    private Renderer renderer;

    [SerializeField]
    private string materialName;

    [SerializeField]
    private Texture[] textures;

    private Material material;
    private int texturePointer;

    private float delay;
    private bool enable;
    private bool grow = true;

    
    private void Start () {
        // Reading Renderer.material gives this renderer its own material instance, so the texture
        // swaps leave other objects alone.
        material = renderer.material;
        SetEnable(true);
    }

    public void SetEnable(bool enable) {
        this.enable = enable;
    }

    private void Update () {
        if (!enable)
            return;

        if (textures != null && Time.time > delay) {
            material.mainTexture = textures[texturePointer];
            if (grow)
                ++texturePointer;
            else
                --texturePointer;

            // With three textures the shown order is 0,1,2,2,1,0,0,1,2, because the pointer is
            // stepped back into range and each end frame repeats once.
            if (texturePointer >= textures.Length) {
                grow = false;
                --texturePointer;
            } else if (texturePointer < 0) {
                grow = true;
                ++texturePointer;
            }
                
            delay = Time.time + MAX_DELAY;
        }
    }

}
