/*
 * Plays a crocodile's animations and moves it when zone scripts call it. After a one-second start
 * delay it turns toward the player every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crocodile : MonoBehaviour {

    GameObject sfxObj;
    GameObject playerAuto;
    private Animation anim;
    public float speed;
    private bool isGetInTriggered = true; // 選手在生成時會觸發到, 先擋雷.

    // Use this for initialization
    void Start()
    {
        sfxObj = GameObject.FindGameObjectWithTag("sfx");
        anim = GetComponent<Animation>();
        anim.CrossFade("swim");

        StartCoroutine(InitDelay()); // 等選手生成完畢
    }

    IEnumerator InitDelay()
    {
        // The player is looked up only after this wait, so playerAuto stays null and no turning
        // happens in the first second.
        yield return new WaitForSeconds(1f);
        playerAuto = GameObject.FindGameObjectWithTag("Player");
        isGetInTriggered = false;
    }

    public void Attack()
    {
        anim.CrossFade("runBite");
    }

    public void Attack2()
    {
        anim.CrossFade("biteHigh");
    }

    public void Walk()
    {
        anim.CrossFade("walk");
        // Moves along the crocodile's own facing at speed units per second, so it must be called
        // every frame to keep it moving.
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
    }

    public void Idle()
    {
        anim.CrossFade("swim");
    }

    public void Idle2()
    {
        anim.CrossFade("idleStand");
    }


    private void LookAuto()
    {
        if (playerAuto)
        {
            Vector3 dir = playerAuto.transform.position - transform.position;
            // Zeroing y keeps the turn to a yaw, so the crocodile never tilts toward a player
            // above or below it.
            Quaternion rot = Quaternion.LookRotation(new Vector3(
                dir.x,
                0f,
                dir.z
            ));
            transform.rotation = rot;
        }
    }

    public void AttackSound()
    {
    }


    void Update () {
        if (isGetInTriggered == false)
            LookAuto();
    }
}
