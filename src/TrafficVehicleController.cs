using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hands out inactive traffic cars from a fixed pool when a spawn point asks for one.
/// </summary>
public class TrafficVehicleController : MonoBehaviour
{
    [SerializeField]
    private Transform player;

    [SerializeField]
    private List<TrafficVehicleAgent> trafficVehicleAgents;

    private TrafficVehicleAgent trafficVehicleAgent;

    private void Start()
    {
        StartCoroutine(FindPlayer());
    }

    private IEnumerator FindPlayer()
    {
        // The player is looked up after a delay; a spawn before then passes a null player, and
        // that car withdraws on its next update.
        yield return new WaitForSeconds(1.5f);

        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    public void SetPlayer(Transform player)
    {
        this.player = player;
    }

    // Chiamato da uno spawnController per far spawnare un auto di traffico
    public void SpawnVehicle(TrafficVehicleSpawnController spawnController)
    {
        // Recupera un veicolo libero
        trafficVehicleAgent = GetRandomTrafficVehicle();

        if (trafficVehicleAgent != null)
        {
            // Attiva il veicolo recuperato
            trafficVehicleAgent.StartVehicle(player, spawnController);
        }
    }

    // Restituisce un veicolo di traffico libero
    private TrafficVehicleAgent GetRandomTrafficVehicle()
    {
        if (trafficVehicleAgents == null || trafficVehicleAgents.Count < 1)
        {
            return null;
        }

        TrafficVehicleAgent agent;

        // From a random start, each car is looked at once, so a free one is always found.
        int start = Random.Range(0, trafficVehicleAgents.Count);

        for (int i = 0; i < trafficVehicleAgents.Count; ++i)
        {
            agent = trafficVehicleAgents[(start + i) % trafficVehicleAgents.Count];

            // Se l'agent del veicolo è disabilitato allora il veicolo è libero
            if (!agent.gameObject.activeSelf)
            {
                // Attiva l'agent per utilizzare il veicolo
                agent.gameObject.SetActive(true);

                return agent;
            }
        }

        return null;
    }
}
