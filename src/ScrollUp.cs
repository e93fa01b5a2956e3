/*
 * Scrolls this object by amount over time each time it is enabled, starting from its original
 * local position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollUp : MonoBehaviour {

    ScrollRect scroll;
    public Vector3 amount;
    public float time;
    Vector3 start;

    void Awake()
    {
        scroll = GetComponent<ScrollRect>();
        start = transform.localPosition;
    }

    private void OnEnable()
    {
        // Stopping and resetting first makes each enable replay the scroll from the start.
        iTween.Stop(gameObject);
        transform.localPosition = start;
        iTween.MoveAdd(gameObject, iTween.Hash("amount", amount, "time", time, "easetype", "linear", "looptype", iTween.LoopType.none, "space", Space.Self));
        
    }
}
