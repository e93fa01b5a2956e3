/*
 * A door driven by an Animator bool named Open. Open, Close and lever changes set it and play
 * openSound at the camera, while Toggle flips it silently.
 */
using UnityEngine;

public class Porta : MonoBehaviour
{
    Animator animator;
    public AudioClip openSound;



    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void Open()
    {
        animator.SetBool("Open", true);
        AudioSource.PlayClipAtPoint(openSound, Camera.main.transform.position);

    }

    public void Close()
    {
        animator.SetBool("Open", false);
        AudioSource.PlayClipAtPoint(openSound, Camera.main.transform.position);

    }

    public void Toggle()
    {
        animator.SetBool("Open", !animator.GetBool("Open"));
    }

    /// <summary>
    /// The lever state maps straight onto Open: true opens the door and false closes it.
    /// </summary>
    void OnLeverChange(bool on)
    {
        animator.SetBool("Open", on);
        AudioSource.PlayClipAtPoint(openSound, Camera.main.transform.position);

        
    }
}
