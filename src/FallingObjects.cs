/*
 * Plays the Animator's "fall" state when the player enters this trigger; Start caches any object
 * tagged "sfx".
 */
using UnityEngine;

public class FallingObjects : MonoBehaviour {

    GameObject sfxObj;
    // Use this for initialization
    void Start () {
        sfxObj = GameObject.FindGameObjectWithTag("sfx");
    }


    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            GetComponent<Animator>().Play("fall");
            AttackSound();
        }
    }

    public void AttackSound()
    {
        if (sfxObj)
        {
        }
    }
}
