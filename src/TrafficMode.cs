/*
 * Traffic states Go, Wait and Stop numbered one to three, leaving zero unnamed.
 */
using UnityEngine;

public enum TrafficMode {
    Go = 1,
    Wait,
    Stop,
}
