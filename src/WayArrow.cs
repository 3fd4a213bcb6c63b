/*
 * Slides two UI arrow images rightward at 25 units per second, wrapping each back after 100 units
 * so they loop as a continuous moving strip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WayArrow : MonoBehaviour
{
    public Image Arrow1;
    public Image Arrow2;

    private float speed = 25f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Arrow1 travels 0 → 100 and Arrow2 travels -100 → 0. Each covers 100 units in 4 s,
        // staying 100 apart, with y pinned to 0.
        if (Arrow1.transform.localPosition.x >= 100)
        {
            Arrow1.transform.localPosition = new Vector2(0, 0);
        }
        else
        {
            Arrow1.transform.localPosition = new Vector2(
                Arrow1.transform.localPosition.x + Time.deltaTime * speed, 0);
        }

        if (Arrow2.transform.localPosition.x >= 0)
        {
            Arrow2.transform.localPosition = new Vector2(-100, 0);
        }
        else
        {
            Arrow2.transform.localPosition = new Vector2(
                Arrow2.transform.localPosition.x + Time.deltaTime * speed, 0);
        }
    }
}
