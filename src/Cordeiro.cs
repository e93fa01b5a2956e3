/*
 * A collectible that, when the player touches it, plays sounds, rises, fades out and then destroys
 * itself. Every instance adds itself to a static list in Awake. In OnDestroy it removes itself and
 * fires OnAnyCordeiroRemove, so listeners can check whether any remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Cordeiro : MonoBehaviour {

    public Vector3 ascendAmount;
    public float ascendTime;
    public float ascendDelay;
    public iTween.EaseType easeAscend;
    Animator animator;
    public AudioClip saveSound;

    public static List<Cordeiro> allCordeiros = new List<Cordeiro>();
    private Respawner respawner;
    public static UnityEvent OnAnyCordeiroRemove = new UnityEvent();

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        allCordeiros.Add(this);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if(saveSound != null)
            {
                AudioSource.PlayClipAtPoint(saveSound, Camera.main.transform.position);
            }
            // Disabling the collider stops a second trigger from replaying the pickup while the
            // tween runs.
            GetComponent<Collider2D>().enabled = false;
            animator.SetTrigger("Got");
            
            // When the move completes it calls AscendComplete, which destroys the object. The fade
            // uses the same time and delay, so both finish together.
            iTween.MoveAdd(gameObject, iTween.Hash("amount", ascendAmount, "time", ascendTime, "easetype", easeAscend, "delay", ascendDelay, "oncomplete", "AscendComplete"));
            iTween.FadeTo(gameObject, iTween.Hash("to", 0, "time", ascendTime, "easetype", easeAscend, "delay", ascendDelay));
            GetComponent<AudioSource>().Play();
        }

    }
    void AscendComplete()
    {
        
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        allCordeiros.RemoveAll(c => c == this);
        OnAnyCordeiroRemove.Invoke();
    }

    [ContextMenu("Print Cordeiros")]
    void PrintCordeiros()
    {
        foreach (var item in allCordeiros)
        {
            print(item.gameObject);
        }
    }

}
