/*
 * A hazard that kills the player on trigger contact. It raises the static OnKill event, plays the
 * Die animation and asks the Respawner to respawn the player one second later. Its separate killer
 * collider is enabled only while its rigidbody falls fast.
 */
using UnityEngine;
using UnityEngine.Events;

public class Killzone : MonoBehaviour
{
    public static UnityEvent OnKill = new UnityEvent();
    public Rigidbody2D rb2D;
    public Collider2D killerCollider;
    public AudioClip hitSound;
    public AudioClip colisionSound;
    public AudioClip laugh;

    void Awake()
    {
        rb2D = GetComponentInChildren<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (rb2D != null && killerCollider != null)
        {

            // The collider is enabled only below -30 units/s vertically: at -31 it is on, and at
            // -30 or anything slower it is off.
            killerCollider.enabled = rb2D.velocity.y < -30;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            OnKill.Invoke();
            other.GetComponentInChildren<Animator>().SetBool("Die", true);
            Invoke("Respawn", 1);
           
            if (hitSound != null)
            {
                AudioSource.PlayClipAtPoint(hitSound, Camera.main.transform.position, 0.5f);
            }

            if(laugh != null)
            {
                AudioSource.PlayClipAtPoint(laugh, Camera.main.transform.position, 0.5f);

            }
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if(colisionSound != null)
        {
            // The collision sound is skipped for contact with the player.
            if(!col.collider.CompareTag("Player"))
            AudioSource.PlayClipAtPoint(colisionSound, Camera.main.transform.position, 0.5f);
        }
    }

    void Respawn()
    {
        Respawner.instance.Respawn();
    }
}
