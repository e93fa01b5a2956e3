/*
 * NUnit tests load the example's scenes through Example.Register and the stub SceneManager, then
 * drive the stub Engine in 0.02 s frames and check the results. They check positions, Animator
 * flags, the shared mixer's volume, the fade overlay's colour and the printed sound lines. Each
 * test starts with Load, which rebuilds a scene and runs one frame so that the new behaviours have
 * had Awake and Start before anything is asserted. The helpers read state only through the stubs:
 * Param takes the first active Animator under an object, and Printed captures what the console
 * receives.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

// One test a job, in the example's scenes, one at a time: the scripts keep static state.
public class GameTests
{
    /// <summary>
    /// Reached through GameManager.instance, so it is only meaningful after a Game scene has been
    /// loaded.
    /// </summary>
    static GameObject Player => GameManager.instance.player;
    static Collider2D PlayerCollider => Player.GetComponent<Collider2D>();
    static string Scene => SceneManager.GetActiveScene().name;
    static T Find<T>() where T : Component => Object.FindObjectOfType<T>();
    /// <summary>
    /// Reads the first Animator in the owner or its active children. For the player's transform
    /// this is the Body child's Animator.
    /// </summary>
    static bool Param(Component owner, string name) => owner.GetComponentInChildren<Animator>().GetBool(name);

    static void Load(string scene)
    {
        Example.Register();
        SceneManager.LoadScene(scene);
        Engine.Run(0.02f);
    }

    /// <summary>
    /// Gives NaN when "volume" was never set, so an assertion of 0 cannot pass just because nothing
    /// wrote the mixer.
    /// </summary>
    static float Volume() => Example.mixer.GetFloat("volume", out var volume) ? volume : float.NaN;

    static string Printed(System.Action act)
    {
        var console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        act();
        System.Console.SetOut(console);
        return output.ToString();
    }

    static void AssertFade(float colour, float alpha)
    {
        // Only the red channel stands for the colour here: 0 for black, 1 for white. Alpha is
        // compared within 0.01.
        var overlay = iTween.cameraFade.GetComponent<SpriteRenderer>().color;
        Assert.AreEqual(colour, overlay.r);
        Assert.AreEqual(alpha, overlay.a, 0.01f);
    }

    static void AssertAt(GameObject owner, float x, float y)
    {
        Assert.AreEqual(x, owner.transform.position.x, 0.01f);
        Assert.AreEqual(y, owner.transform.position.y, 0.01f);
    }

    static Killzone FallingHazard()
    {
        var hazard = Find<Killzone>();
        hazard.rb2D.velocity = new Vector2(0, -40);
        Engine.Run(0.02f);
        // Moving the player to (10, 0) after the frame gives a known place.
        // HitWithNoLivesLeftEndsAndReloadsTheGame checks the player is still there after the hit.
        Player.transform.position = new Vector3(10, 0);
        return hazard;
    }

    [Test]
    public void LevelStartFadesInAndSpawnsThePlayer()
    {
        // -80 is written before loading, so reading 0 afterwards shows that the level start set
        // the volume.
        Example.mixer.SetFloat("volume", -80);
        Load("Game");
        Assert.AreEqual(0, Volume());
        AssertAt(Player, -4, 1);
        Assert.AreEqual(Vector2.one, Player.GetComponent<Rigidbody2D>().velocity);
        // The overlay starts opaque black and is clear again after 1 s.
        AssertFade(0, 1);
        Engine.Run(1);
        AssertFade(0, 0);
    }

    [Test]
    public void RescuedLambRisesFadesAndLeavesOnce()
    {
        Load("Game");
        var lamb = Cordeiro.allCordeiros[0];
        var trigger = lamb.GetComponent<Collider2D>();
        // A touch by something other than the player, here the lever's collider, leaves the lamb's
        // Got flag unset.
        Engine.Touch(trigger, Find<Lever>().GetComponent<Collider2D>());
        Assert.IsFalse(Param(lamb, "Got"));
        Engine.Touch(trigger, PlayerCollider);
        // The player touches twice, and the count still only drops from 2 to 1, so a lamb is
        // rescued once.
        Engine.Touch(trigger, PlayerCollider);
        Assert.IsTrue(Param(lamb, "Got"));
        Engine.Run(1);
        Assert.AreEqual(0.5f, lamb.GetComponent<SpriteRenderer>().color.a, 0.01f);
        Engine.Run(0.5f);
        // 0.5 s delay plus 1 s rise after the touch puts the lamb at its full rise of 3 above y =
        // 0.
        AssertAt(lamb.gameObject, 4, 3);
        Assert.AreEqual(1, Cordeiro.allCordeiros.Count);
    }

    [Test]
    public void LastLambStartsTheWinThenTheMenu()
    {
        Load("Game");
        var arco = Player.GetComponentInChildren<ArcoIris>().transform;
        Cordeiro.allCordeiros.ToList().ForEach(lamb => Engine.Touch(lamb.GetComponent<Collider2D>(), PlayerCollider));
        Engine.Run(4.6f);
        Assert.AreEqual(-80, Volume());
        Assert.IsNull(arco.parent);
        Assert.IsTrue(arco.GetComponent<SpriteRenderer>().flipX);
        Assert.AreEqual(180, arco.eulerAngles.z);
        Assert.Greater(arco.position.y, 100);
        Assert.AreEqual(1, arco.localScale.y, 0.01f);
        // The player's y of 6 is the spawn height 1 plus the win rise of 5.
        AssertAt(Player, -4, 6);
        Engine.Run(1);
        AssertFade(0, 1);
        Engine.Run(2);
        Assert.AreEqual("Menu", Scene);
    }

    [Test]
    public void TestEndStartsTheWinAndAnUnloadDoesNot()
    {
        Load("Game");
        var animator = Player.GetComponentInChildren<Animator>();
        // The animator is taken before the unload. The stub's Destroy only flags it, so its Win
        // flag can still be read afterwards and must still be false.
        SceneManager.LoadScene("Menu");
        Assert.IsFalse(animator.GetBool("Win"));
        Load("Game");
        GameManager.instance.gameObject.SendMessage("TestEnd");
        Assert.IsTrue(Param(Player.transform, "Win"));
    }

    [Test]
    public void FastHazardCostsALifeAndRespawns()
    {
        Load("Game");
        var hazard = Find<Killzone>();
        // At rest the hazard costs no life; only after FallingHazard gives it speed does the same
        // touch take one.
        Engine.Touch(hazard.killerCollider, PlayerCollider);
        Assert.AreEqual(3, GameManager.instance.lives);
        FallingHazard();
        Engine.Touch(hazard.killerCollider, PlayerCollider);
        Assert.AreEqual(2, GameManager.instance.lives);
        Assert.IsTrue(Param(Player.transform, "Die"));
        // 1.02 s after the hit the player is back at the spawn and the Die flag is cleared.
        Engine.Run(1.02f);
        AssertAt(Player, -4, 1);
        Assert.IsFalse(Param(Player.transform, "Die"));
    }

    [Test]
    public void HitWithNoLivesLeftEndsAndReloadsTheGame()
    {
        Load("Game");
        var manager = GameManager.instance;
        manager.lives = 0;
        var hazard = FallingHazard();
        Engine.Touch(hazard.killerCollider, PlayerCollider);
        // With 0 lives a hit takes the count to -1, which leads to the ending path rather than a
        // respawn.
        Assert.AreEqual(-1, manager.lives);
        Engine.Run(2.02f);
        Assert.AreEqual(-80, Volume());
        AssertAt(Player, 10, 0);
        Assert.IsTrue(Param(Player.transform, "Die"));
        Engine.Run(4);
        AssertFade(0, 0.5f);
        Engine.Run(2.02f);
        // After the reload the lives are 3 again, the value BuildGame sets.
        Assert.AreEqual(3, GameManager.instance.lives);
    }

    [Test]
    public void LivesShownNeverBelowZero()
    {
        Load("Game");
        GameManager.instance.lives = 2;
        // The counter only updates on a frame, so each change is followed by one Run before
        // reading. -1 is shown as "0".
        Engine.Run(0.02f);
        Assert.AreEqual("2", Find<LiveCounter>().text.text);
        GameManager.instance.lives = -1;
        Engine.Run(0.02f);
        Assert.AreEqual("0", Find<LiveCounter>().text.text);
    }

    [Test]
    public void LeverOpensTheDoorOnceForThePlayerOnly()
    {
        Load("Game");
        var lever = Find<Lever>();
        var porta = Find<Porta>();
        Engine.Touch(lever.GetComponent<Collider2D>(), Cordeiro.allCordeiros[0].GetComponent<Collider2D>());
        Assert.IsFalse(Param(lever, "On"));
        Engine.Touch(lever.GetComponent<Collider2D>(), PlayerCollider);
        Assert.IsTrue(Param(lever, "On"));
        Assert.IsNull(lever.GetComponentInChildren<ParticleSystem>());
        Assert.IsTrue(Param(porta, "Open"));
        // Once closed, the door stays closed on a second pull, so the lever acts only once.
        porta.Close();
        Engine.Touch(lever.GetComponent<Collider2D>(), PlayerCollider);
        Assert.IsFalse(Param(porta, "Open"));
    }

    [Test]
    public void DoorOpensClosesAndToggles()
    {
        Load("Game");
        var porta = Find<Porta>();
        porta.Open();
        Assert.IsTrue(Param(porta, "Open"));
        porta.Close();
        // Toggle from closed opens the door.
        porta.Toggle();
        Assert.IsTrue(Param(porta, "Open"));
    }

    [Test]
    public void PortalMovesWhatEntersToItsDestination()
    {
        Load("Game");
        Engine.Touch(Find<Portal>().GetComponent<Collider2D>(), PlayerCollider);
        AssertAt(Player, 30, 5);
    }

    [Test]
    public void AmbientSoundPlaysARandomClipAtTheCamera()
    {
        Load("Game");
        var output = Printed(() => Engine.Run(12.2f));
        // Ambient sounds play at the camera's position with volume 0.75. Delays of 3 to 6 s over
        // 12.2 s give the two to four matches allowed.
        Assert.That(Regex.Matches(output, @"sound (wind|bird) at \(0, 0, -10\) volume 0.75").Count, Is.InRange(2, 4));
    }

    [Test]
    public void SetAlphaKeepsEachSpriteColour()
    {
        Load("Game");
        var arco = Player.GetComponentInChildren<ArcoIris>();
        arco.GetComponent<SpriteRenderer>().color = new Color(1, 0.5f, 0.25f, 1);
        arco.SetAlpha(0.5f);
        Assert.AreEqual(new Color(1, 0.5f, 0.25f, 0.5f), arco.GetComponent<SpriteRenderer>().color);
        Respawner.instance.SetAlpha(Player, 0.25f);
        // The player has two SpriteRenderers, Body and the rainbow, and both get the alpha.
        CollectionAssert.AreEqual(new[] { 0.25f, 0.25f }, Player.GetComponentsInChildren<SpriteRenderer>().Select(s => s.color.a));
    }

    [Test]
    public void PrintCordeirosListsTheLambsInPlay()
    {
        Load("Game");
        var output = Printed(() => Cordeiro.allCordeiros[0].gameObject.SendMessage("PrintCordeiros"));
        // The order follows BuildGame, lamb 4 then lamb 12. Removing carriage returns makes the
        // comparison independent of the platform's line ending.
        Assert.AreEqual("Cordeiro 4\nCordeiro 12\n", output.Replace("\r", ""));
    }

    [Test]
    public void MenuFadesInFromWhiteAtDepth100()
    {
        Load("Menu");
        // Half a second in, the overlay is white (red 1) at half alpha, and its depth is its z
        // position.
        Engine.Run(0.5f);
        AssertFade(1, 0.5f);
        Assert.AreEqual(100, iTween.cameraFade.transform.position.z);
    }

    [Test]
    public void StartFadesToBlackThenLoadsTheGame()
    {
        Load("Menu");
        Engine.Run(1);
        Find<Menu>().StartGameFade();
        Engine.Run(4.5f);
        AssertFade(0, 0.5f);
        // The scene has changed to Game by about 9 s after the start was clicked; this total is
        // also the 9.1 s that Main waits.
        Engine.Run(4.52f);
        Assert.AreEqual("Game", Scene);
    }

    [Test]
    public void CreditsScrollRestartOnShowAndEscapeHidesThem()
    {
        Load("Menu");
        var menu = Find<Menu>();
        menu.credits.SetActive(true);
        Engine.Run(10.02f);
        menu.credits.SetActive(false);
        Engine.Run(0.02f);
        menu.credits.SetActive(true);
        // After 10 s shown, a hide and a fresh 20 s, y is -300 + 400 = 100. A scroll continuing
        // from the first 10 s would not end there, so this shows the scroll restarts when the
        // credits are shown again.
        Engine.Run(20.02f);
        Assert.AreEqual(100, menu.credits.transform.position.y, 0.1f);
        Engine.keys.Add(KeyCode.Escape);
        Engine.Run(0.02f);
        Engine.keys.Clear();
        Assert.IsFalse(menu.credits.activeInHierarchy);
        Assert.IsTrue(menu.menu.activeInHierarchy);
    }

    [Test]
    public void MenuWinShowsThePlayerRisingWithTheRainbow()
    {
        Load("Menu");
        var menu = Find<Menu>();
        menu.TestEnd();
        Assert.IsTrue(Param(menu.player.transform, "Win"));
        Engine.Run(3.1f);
        // The menu player rises from (8, 6) by 5 within 0.5 + 2 s, and by then the rainbow is no
        // longer among its children.
        AssertAt(menu.player, 8, 11);
        Assert.IsNull(menu.player.GetComponentInChildren<ArcoIris>());
    }

    [Test]
    public void IntroLoadsTheMenuAfterItsDelay()
    {
        Load("Intro");
        // Together with the frame run by Load, the intro has run 2.0 s here and is still active.
        // One more frame loads the menu.
        Engine.Run(1.98f);
        Assert.AreEqual("Intro", Scene);
        Engine.Run(0.02f);
        Assert.AreEqual("Menu", Scene);
    }
}
