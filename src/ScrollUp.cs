using UnityEngine;
using UnityEngine.UI;

public class ScrollUp : MonoBehaviour {

    ScrollRect scroll;
    public Vector3 amount;
    public float time;

    void Awake()
    {
        scroll = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Restarts the scroll each time the credits are shown; stopping the old tween first stops two
    /// moves from piling up.
    /// </summary>
    private void OnEnable()
    {
        iTween.Stop(gameObject);
        iTween.MoveAdd(gameObject, iTween.Hash("amount", amount, "time", time, "easetype", "linear", "looptype", iTween.LoopType.none, "space", Space.Self));
        
    }
}
