/*
 * Turns an elephant toward the player every frame once a one-second start delay ends. It offers
 * Attack, Idle and AttackSound for a zone script to call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Elephant : MonoBehaviour {

    private GameObject playerAuto;

    private Animation myAnim;
    GameObject sfxObj;
    public float speed = 5;
    private bool isGetInTriggered = true; // 選手在生成時會觸發到, 先擋雷.
    // Use this for initialization
    void Start()
    {
        sfxObj = GameObject.FindGameObjectWithTag("sfx");
        myAnim = GetComponent<Animation>();

        StartCoroutine(InitDelay()); // 等選手生成完畢
    }

    IEnumerator InitDelay()
    {
        yield return new WaitForSeconds(1f);
        // Until this lookup runs, playerAuto is null and LookAuto does nothing.
        playerAuto = GameObject.FindGameObjectWithTag("Player");
        isGetInTriggered = false;
    }

    private void LookAuto()
    {
        if (playerAuto)
        {
            Vector3 dir = playerAuto.transform.position - transform.position;
            Quaternion rot = Quaternion.LookRotation(new Vector3(
                dir.x,
                0f,
                dir.z
            ));
            transform.rotation = rot;
        }
    }

    public void Attack()
    {
        // Moves forward at speed units per second, so the elephant charges only while this is
        // called every frame.
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
        myAnim.CrossFade("walk");
    }

    public void Idle()
    {
        myAnim.CrossFade("idleLookAround");
    }

    private void Update()
    {
        if(isGetInTriggered == false)
            LookAuto();
    }

    public void AttackSound()
    {
        // The sound plays only if an object tagged "sfx" existed at Start; the shared SFXManager
        // instance plays it.
        if (sfxObj)
        {
            SFXManager.instance.PlayElephantSound();
        }
    }
}
