/*
 * Runs the menu scene: it fades in from white, switches back to the menu panel on Escape, and
 * fades to black before loading the game. It can also replay the player's win ascent.
 * StartGameFade's tween calls StartGame on this object when the nine-second fade completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class Menu : MonoBehaviour
{
    public GameObject menu;
    public GameObject credits;
    [Space(20)]
    public GameObject player;
    public Vector3 ascendAmount;
    public float ascendTime;
    public float ascendDelay;
    public iTween.EaseType easeAscend;
    public AudioClip ascendSound;
    public AudioClip loseSound;
    public AudioClip winSound;
    public AudioMixer mixer;
    void Awake()
    {
        iTween.CameraFadeAdd();
        // A white fade texture at depth 100 makes the menu open from white over one second.
        iTween.CameraFadeSwap(iTween.CameraTexture(Color.white));
        iTween.CameraFadeDepth(100);
        iTween.CameraFadeFrom(1, 1);
    }

    public void StartGameFade()
    {
        // Swapping to black before fading makes the start transition go to black, unlike the white
        // opening.
        iTween.CameraFadeSwap(iTween.CameraTexture(Color.black));
        iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", 9, "oncomplete", "StartGame", "oncompletetarget", gameObject));
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            menu.SetActive(true);
            credits.SetActive(false);
        }
    }

    void StartGame()
    {
       
        SceneManager.LoadScene("Game");
        print("hoop!");
    }

    [ContextMenu("TestEnd")]
    public void TestEnd()
    {
        AllCordeirosGot(6);
    }
   

    /// <summary>
    /// Replays the game's win ascent here: it activates the player, plays the sounds, sets Win,
    /// moves the player up and broadcasts ArcoBegin, without loading a scene.
    /// </summary>
    public void AllCordeirosGot(float delay)
    {
        print("Hoop");
        player.SetActive(true);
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

    }
}
