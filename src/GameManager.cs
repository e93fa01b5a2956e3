/*
 * Tracks the player's remaining lives and drives the two endings. After too many kills it reloads
 * the level; once no collectibles remain it plays the win sequence and loads the menu. It
 * subscribes to Killzone.OnKill and Cordeiro.OnAnyCordeiroRemove in Awake and unsubscribes in
 * OnDestroy, because both events are static and outlive the scene. Music volume is faded through
 * the mixer by iTween value tweens that call SetVolume on each update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour
{
    public int lives;
    [Space(10)]
    public GameObject player;
    
    public Vector3 ascendAmount;
    public float ascendTime;
    public float ascendDelay;
    public iTween.EaseType easeAscend;
    public AudioClip ascendSound;
    public AudioClip loseSound;
    public AudioClip winSound;
    public AudioMixer mixer;
    public static GameManager instance;
    void Awake()
    {
        instance = this;
        Killzone.OnKill.AddListener(OnKill);
        Cordeiro.OnAnyCordeiroRemove.AddListener(OnAnyCordeiroRemove);
        iTween.CameraFadeAdd();
        iTween.CameraFadeFrom(1, 1);
        // This zero-time tween sets the mixer volume back to 0, undoing any earlier fade to -80.
        iTween.ValueTo(gameObject, iTween.Hash("from", -80, "to", 0, "onupdate", "SetVolume", "time", 0, "easetype", iTween.EaseType.easeInOutSine));

    }

    void OnDestroy()
    {
        Killzone.OnKill.RemoveListener(OnKill);
        Cordeiro.OnAnyCordeiroRemove.RemoveListener(OnAnyCordeiroRemove);
    }

    void OnKill()
    {
        // Game over comes only when lives go below zero: with lives at 2, the third kill makes it
        // -1.
        lives--;
        if (lives < 0)
        {
            print("GAMEOVER!");
            StartCoroutine(RestartDelayed(8));
            if(loseSound != null)
            {
                AudioSource.PlayClipAtPoint(loseSound, Camera.main.transform.position);
            }


            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", -80, "onupdate", "SetVolume", "time", 2));

        }
    }

    IEnumerator RestartDelayed(float delay)
    {
        
        // With delay 8, the first pass logs 8, waits 4 s, starts a 4 s camera fade, waits 4 s more
        // and then reloads the current scene.
        for (float k = delay; k > 0; k -= delay * 0.5f)
        {
            print("next load in " + k);
            yield return new WaitForSeconds(delay * 0.5f);
            iTween.CameraFadeTo(1, delay * 0.5f);
            yield return new WaitForSeconds(delay*0.5f);
            
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    void OnAnyCordeiroRemove()
    {
        // StartCoroutine cannot run on an inactive behaviour, so the win sequence starts only
        // while this manager is active.
        if (Cordeiro.allCordeiros.Count == 0 && isActiveAndEnabled)
        {
            StartCoroutine(AllCordeirosGot(4));
        }
    }

    [ContextMenu("TestEnd")]
    void TestEnd()
    {
        StartCoroutine(AllCordeirosGot(4));
    }
   

    IEnumerator AllCordeirosGot(float delay)
    {
        if (winSound != null)
        {
            AudioSource.PlayClipAtPoint(winSound, Camera.main.transform.position);
        }
        if (ascendSound != null)
        {
            AudioSource.PlayClipAtPoint(ascendSound, Camera.main.transform.position, 0.5f);
        }
        player.GetComponentInChildren<Animator>().SetBool("Win", true);
        iTween.MoveAdd(player, iTween.Hash("amount", ascendAmount, "time", ascendTime, "easetype", easeAscend, "delay", ascendDelay, "oncomplete", "AscendComplete"));
        player.BroadcastMessage("ArcoBegin");

        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", -80, "onupdate", "SetVolume", "time", 2));
        yield return new WaitForSeconds(delay * 0.5f);
        iTween.CameraFadeTo(1, delay * 0.5f);
        yield return new WaitForSeconds(delay);
        print("All Cordeiros Got!!");
        SceneManager.LoadScene("Menu");

    }

    void SetVolume(float value)
    {
        mixer.SetFloat("volume", value);
    }
}
