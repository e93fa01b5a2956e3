/*
 * Places the player at this object's position on Start and whenever Respawn is called, clearing
 * its Die animation. It reads GameManager.instance, so a GameManager must have run Awake first.
 */
using UnityEngine;

public class Respawner : MonoBehaviour {
    
    public Transform player;
    public iTween.EaseType easeFade;
    public float fadeTime;
    public static Respawner instance;



    void Awake()
    {
        instance = this;
        
    }

    

    void Start()
    {
        Respawn();
    }

    [ContextMenu("Respawn")]
    public void Respawn()
    {
        // Lives are negative after game over, so no respawn happens while the level restarts.
        if (GameManager.instance.lives < 0)
        {
            return;
        }
        player.position = transform.position;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.one;
        player.GetComponentInChildren<Animator>().SetBool("Die", false);
    }

    public void SetAlpha(GameObject gameObject, float value)
    {
        foreach (var ren in gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            ren.color = new Color(ren.color.r, ren.color.g, ren.color.b, value);
        }
    }
}
