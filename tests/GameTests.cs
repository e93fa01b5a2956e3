using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

// One test a job, in the example's scenes, one at a time: the scripts keep static state.
public class GameTests
{
    static GameObject Player => GameManager.instance.player;
    static Collider2D PlayerCollider => Player.GetComponent<Collider2D>();
    static T Find<T>() where T : Component => Object.FindObjectOfType<T>();
    static bool Param(Component owner, string name) => owner.GetComponentInChildren<Animator>().GetBool(name);

    static void Load(string scene)
    {
        Example.Register();
        SceneManager.LoadScene(scene);
        Engine.Run(0.02f);
    }

    static void AssertAt(GameObject owner, float x, float y)
    {
        Assert.AreEqual(x, owner.transform.position.x, 0.01f);
        Assert.AreEqual(y, owner.transform.position.y, 0.01f);
    }

    [Test]
    public void RescuedLambRisesFadesAndLeavesOnce()
    {
        Load("Game");
        var lamb = Cordeiro.allCordeiros[0];
        var trigger = lamb.GetComponent<Collider2D>();
        Engine.Touch(trigger, Find<Lever>().GetComponent<Collider2D>());
        Assert.IsFalse(Param(lamb, "Got"));
        Engine.Touch(trigger, PlayerCollider);
        Engine.Touch(trigger, PlayerCollider);
        Assert.IsTrue(Param(lamb, "Got"));
        Engine.Run(1);
        Assert.AreEqual(0.5f, lamb.GetComponent<SpriteRenderer>().color.a, 0.01f);
        Engine.Run(0.5f);
        AssertAt(lamb.gameObject, 4, 3);
        Assert.AreEqual(1, Cordeiro.allCordeiros.Count);
    }
}
