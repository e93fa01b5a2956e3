/*
 * Teleports any collider that enters its trigger to destination's position, whether or not it is
 * the player.
 */
using UnityEngine;

public class Portal : MonoBehaviour {

    public Transform destination;

    void OnTriggerEnter2D(Collider2D other)
    {
        other.transform.position = destination.position;
    }

}
