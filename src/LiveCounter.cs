/*
 * Shows the manager's lives in a UI text and redraws it when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveCounter : MonoBehaviour {
    public GameManager manager;
    public Text text;
    public int lives;
    void Start()
    {
        UpdateLives();
    }

    void Update()
    {
        if(manager.lives != lives)
        {
            UpdateLives();
        }
    }

    void UpdateLives()
    {
        // The value is clamped, so a game-over value of -1 shows as 0.
        lives = Mathf.Max(0, manager.lives);
        text.text = lives.ToString();
    }
}
