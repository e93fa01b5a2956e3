/*
 * Animates a sprite that scales out when an ArcoBegin message reaches it, then detaches, flips and
 * lifts itself, and scales back in. ArcoBegin's tween calls Finish when it completes, so the
 * second half follows the first.
 */
using UnityEngine;

public class ArcoIris : MonoBehaviour
{
    public Vector3 ascendAmount;
    public float amountUp = 105;
    public float ascendTime;
    public float ascendDelay;
    public iTween.EaseType easeAscend;

   

    private void ArcoBegin()
    {
        // Stopping existing tweens first lets a repeated ArcoBegin restart the scale instead of
        // stacking another one on top.
        iTween.Stop(gameObject);
        iTween.ScaleAdd(gameObject, iTween.Hash("amount", ascendAmount, "time", ascendTime, "easetype", easeAscend, "delay", ascendDelay, "oncomplete", "Finish", "Space", Space.Self));
        
    }

    void Finish()
    {
        // Unparenting keeps the sprite where it is when the player moves on; it then rises
        // amountUp units (105 by default) and turns 180 degrees about Z.
        transform.parent = null;
        print("finish!");
        GetComponentInChildren<SpriteRenderer>().flipX = true;
        transform.position += Vector3.up * amountUp;
        transform.Rotate(Vector3.forward * 180);
        iTween.ScaleAdd(gameObject, iTween.Hash("amount", -ascendAmount, "time", ascendTime, "easetype", easeAscend, "delay", 0.5f, "oncomplete", "AscendComplete", "Space", Space.Self));
    }

    public void SetAlpha(float value)
    {
        foreach (var ren in gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            ren.color = new Color(ren.color.r, ren.color.g, ren.color.b, value);
        }
    }
}
