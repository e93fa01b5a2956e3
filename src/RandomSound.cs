/*
 * Plays a randomly chosen clip at the camera forever, pausing a random time between minDelay and
 * maxDelay before each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomSound : MonoBehaviour {
    public AudioClip[] sounds;
    public AudioSource source;
    public float minDelay;
    public float maxDelay;
    IEnumerator Start()
    {
        while (true)                                  
        {
            
            yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));
            // The integer Range excludes its upper bound, so sounds must hold at least one clip.
            AudioSource.PlayClipAtPoint(sounds[Random.Range(0, sounds.Length)], Camera.main.transform.position, 0.75f);
        }
    }
}
