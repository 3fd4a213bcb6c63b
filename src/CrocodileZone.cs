/*
 * Reacts to the player near the crocodile on the same object. A trigger makes it walk slowly.
 * Solid contact starts a once-a-second random roll that picks between biting and walking until the
 * player leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrocodileZone : MonoBehaviour {

    Crocodile Crocodile;
    int randomNo;


    private void Start()
    {
        Crocodile = GetComponent<Crocodile>();
        
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Crocodile.Walk();
            Crocodile.AttackSound();
        }
    }


    private void OnTriggerStay(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Crocodile.Walk();
            // Slows the approach to 2 units per second while the player stays inside; leaving sets
            // it back to 5.
            Crocodile.speed = 2;
        }
    }


    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Crocodile.Idle();
            Crocodile.speed = 5;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Started by name so that OnCollisionExit can stop it by the same name.
            StartCoroutine("GetRandomNo");
        }
    }

    private void OnCollisionStay(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            // The sphere collider stays off during contact; OnCollisionExit turns it back on.
            GetComponent<SphereCollider>().enabled = false;
            // Only a roll of 3 bites, so about one second in three is spent attacking.
            if (randomNo == 3)
            {
                Crocodile.Attack();
                Crocodile.AttackSound();
                Crocodile.speed = 2;
            }

            else
            {
                Crocodile.Walk();
                Crocodile.speed = 2;
            }
        }
    }


    private void OnCollisionExit(Collision col)
    {
        if(col.gameObject.tag == "Player")
        {
            StopCoroutine("GetRandomNo");
            GetComponent<SphereCollider>().enabled = true;
            Crocodile.Idle();
            Debug.Log("CollisionOut");
        }
    }

    IEnumerator GetRandomNo()
    {
        while(true)
        {
            // The integer Random.Range excludes its upper bound, giving 1, 2 or 3.
            randomNo = Random.Range(1, 4);
            yield return new WaitForSeconds(1f);
        }
    }


}
