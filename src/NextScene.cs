/*
 * Loads the Menu scene after delay seconds, with Start itself running as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextScene : MonoBehaviour {

    public float delay;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene("Menu");
    }
	
}
