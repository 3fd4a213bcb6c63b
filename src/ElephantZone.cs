/*
 * Passes the player's presence in this trigger to the linked Elephant: a sound and a step on
 * entry, steps while inside, idling on exit.
 */
using UnityEngine;

public class ElephantZone : MonoBehaviour
{
    public GameObject ElephantObj;
    
    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            ElephantObj.GetComponent<Elephant>().AttackSound();
            ElephantObj.GetComponent<Elephant>().Attack();
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            // Runs on physics steps, where Time.deltaTime equals the fixed timestep.
            ElephantObj.GetComponent<Elephant>().Attack();
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            ElephantObj.GetComponent<Elephant>().Idle();
        }
    }
}
