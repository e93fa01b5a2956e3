// The start, doing the host's part: builds the scenes with their fields set as the inspector would, and
// plays the game through as a user would, standing in for clicks, keys and contacts.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    public static AudioMixer mixer = new AudioMixer { name = "Master" };

    /// <summary>
    /// Fills Engine.scenes, which SceneManager.LoadScene looks up by name, so it must run before
    /// any load. The keys must match the names passed to LoadScene. Calling it again only
    /// overwrites the same three entries, so the tests can call it before every load.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Intro"] = BuildIntro;
        Engine.scenes["Menu"] = BuildMenu;
        Engine.scenes["Game"] = BuildGame;
    }

    public static void BuildIntro()
    {
        MakeCamera();
        // With a delay of 2, IntroLoadsTheMenuAfterItsDelay expects the Menu scene to replace
        // Intro about 2 s after loading.
        Make("Intro", 0, 0).AddComponent<NextScene>().delay = 2;
    }

    public static void BuildMenu()
    {
        MakeCamera();
        var menu = Make("Menu", 0, 0).AddComponent<Menu>();
        menu.menu = Make("MenuPanel", 0, 0);
        // The credits start at y = -300 and ScrollUp moves them by (0, 400) over 20 s, so a full
        // scroll ends at -300 + 400 = 100. CreditsScrollRestartOnShowAndEscapeHidesThem checks
        // this value after showing the credits a second time.
        menu.credits = Make("Credits", 0, -300);
        menu.credits.AddComponent<ScrollRect>();
        var scroll = menu.credits.AddComponent<ScrollUp>();
        scroll.amount = new Vector3(0, 400);
        scroll.time = 20;
        // The credits and the menu's player are built and then hidden, so they are left out of
        // FindObjectOfType and GetComponentsInChildren until something activates them.
        menu.credits.SetActive(false);
        menu.player = MakePlayer();
        menu.player.SetActive(false);
        // The menu gets the same rise and sounds as the game's manager. The menu player starts at
        // (8, 6), so a rise of 5 puts it at (8, 11) once the 0.5 s delay and 2 s rise have passed.
        Win(menu);
    }

    /// <summary>The lambs come before the manager, so an unload destroys them while it still listens.</summary>
    public static void BuildGame()
    {
        MakeCamera();
        var player = MakePlayer();
        foreach (var x in new[] { 4, 12 })
        {
            // The lambs' names carry their x positions, "Cordeiro 4" then "Cordeiro 12".
            // PrintCordeiros prints them in this order.
            var lamb = Make("Cordeiro " + x, x, 0);
            lamb.AddComponent<Collider2D>();
            lamb.AddComponent<Animator>();
            lamb.AddComponent<SpriteRenderer>();
            lamb.AddComponent<AudioSource>().clip = Clip("baa");
            var cordeiro = lamb.AddComponent<Cordeiro>();
            // A rescued lamb rises 3 units in 1 s after a 0.5 s delay, so the lamb at (4, 0) ends
            // at (4, 3) about 1.5 s after the touch.
            Rise(cordeiro, 3, 1);
            cordeiro.saveSound = Clip("save");
        }
        var manager = Make("GameManager", 0, 0).AddComponent<GameManager>();
        manager.lives = 3;
        manager.player = player;
        manager.mixer = mixer;
        Win(manager);
        manager.loseSound = Clip("lose");
        // Spawn at (-4, 1) is where the tests expect the player after the level starts and after a
        // respawn.
        Make("Spawn", -4, 1).AddComponent<Respawner>().player = player.transform;
        var hazard = Make("Killzone", 0, 10);
        hazard.AddComponent<Rigidbody2D>();
        var killzone = hazard.AddComponent<Killzone>();
        // The hazard's own collider is the one the tests and Main pass to Engine.Touch. Its
        // Rigidbody2D velocity is what they raise to -40 to make a hit count.
        killzone.killerCollider = hazard.AddComponent<Collider2D>();
        killzone.hitSound = Clip("hit");
        killzone.colisionSound = Clip("thud");
        killzone.laugh = Clip("laugh");
        var door = Make("Porta", 16, 0);
        door.AddComponent<Animator>();
        door.AddComponent<Porta>().openSound = Clip("door");
        var lever = Make("Lever", 14, 0);
        lever.AddComponent<Collider2D>();
        lever.AddComponent<Animator>();
        lever.AddComponent<AudioSource>();
        Make("Sparks", 14, 1, lever).AddComponent<ParticleSystem>();
        var pull = lever.AddComponent<Lever>();
        pull.leverSound = Clip("lever");
        pull.targets = new[] { door };
        var portal = Make("Portal", 20, 0);
        portal.AddComponent<Collider2D>();
        // The exit is a separate object at (30, 5), and PortalMovesWhatEntersToItsDestination
        // expects the player there after the portal touch.
        portal.AddComponent<Portal>().destination = Make("Portal Exit", 30, 5).transform;
        var counter = Make("LiveCounter", 0, 0).AddComponent<LiveCounter>();
        counter.manager = manager;
        // The counter writes into a Text on its own object. Step and the tests read
        // counter.text.text for the lives shown.
        counter.text = counter.gameObject.AddComponent<Text>();
        var ambient = Make("Ambient", 0, 0).AddComponent<RandomSound>();
        ambient.sounds = new[] { Clip("wind"), Clip("bird") };
        // With delays between 3 and 6 s, a 12.2 s run gives from two to four ambient sounds, the
        // range the ambient test allows.
        ambient.minDelay = 3;
        ambient.maxDelay = 6;
    }

    /// <summary>
    /// The camera sits at z = -10. The ambient test expects its sound lines at (0, 0, -10), so
    /// moving the camera changes those lines.
    /// </summary>
    static void MakeCamera() => Make("Main Camera", 0, 0).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

    static GameObject MakePlayer()
    {
        var player = Make("Player", 8, 6);
        // The tag is set here so that code comparing tags with "Player" finds this object, as the
        // lever test shows by ignoring a lamb's touch.
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        var body = Make("Body", 8, 6, player);
        body.AddComponent<Animator>();
        body.AddComponent<SpriteRenderer>();
        // The rainbow starts one unit above the player, at (8, 7), as a child. Its own rise is 2
        // in 1 s.
        var rainbow = Make("ArcoIris", 8, 7, player);
        rainbow.AddComponent<SpriteRenderer>();
        Rise(rainbow.AddComponent<ArcoIris>(), 2, 1);
        return player;
    }

    /// <summary>
    /// The parameter is dynamic because GameManager and Menu are both passed here with the same
    /// field names. The fields are bound at run time, so a type missing one throws at the call
    /// rather than at compile time.
    /// </summary>
    static void Win(dynamic win)
    {
        Rise(win, 5, 2);
        win.ascendSound = Clip("ascend");
        win.winSound = Clip("win");
    }

    /// <summary>The rise fields that the lambs, the rainbow and both wins (GameManager, Menu) share.</summary>
    static void Rise(dynamic target, float amount, float time)
    {
        // The rise is given as a vertical offset only; x and z stay 0.
        target.ascendAmount = new Vector3(0, amount);
        target.ascendTime = time;
        target.ascendDelay = 0.5f;
        target.easeAscend = iTween.EaseType.easeInOutSine;
    }

    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        // The new GameObject adds itself to Engine.objects, which is what Run and FindObjectOfType
        // search.
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, y);
        // x and y are world coordinates even for children, because the stub's parent setter keeps
        // the world position when a parent is assigned.
        made.transform.parent = parent?.transform;
        return made;
    }

    /// <summary>
    /// A clip carries only a name, which is what the printed sound lines show.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    public static void Main()
    {
        Register();
        SceneManager.LoadScene("Intro");
        // 2.1 s runs just past the intro's 2 s delay, so the Menu scene is active when Menu is
        // looked up.
        Step("intro", 2.1f);
        var menu = Object.FindObjectOfType<Menu>();
        menu.credits.SetActive(true);
        Step("credits shown", 3);
        // Input.GetKey reads Engine.keys, so Escape counts as held for the five 0.02 s frames of
        // this step and is released by the Clear.
        Engine.keys.Add(KeyCode.Escape);
        Step("escape pressed", 0.1f);
        Engine.keys.Clear();
        menu.StartGameFade();
        Step("start clicked", 9.1f);
        var player = GameManager.instance.player.GetComponent<Collider2D>();
        // The second lamb's collider is taken before the first lamb is rescued, because a rescue
        // removes a lamb from allCordeiros and index 1 would then be out of range.
        var lamb = Cordeiro.allCordeiros[1].GetComponent<Collider2D>();
        Engine.Touch(Cordeiro.allCordeiros[0].GetComponent<Collider2D>(), player);
        Step("lamb rescued", 2);
        var hazard = Object.FindObjectOfType<Killzone>();
        hazard.rb2D.velocity = new Vector2(0, -40);
        // One 0.02 s frame runs with the new velocity before the touch, as the tests'
        // FallingHazard helper also does.
        Engine.Run(0.02f);
        Engine.Touch(hazard.killerCollider, player);
        Step("hazard falling at 40 hits the player", 1.1f);
        // A contact between the hazard and the second lamb is stood in for by sending the message
        // directly, with a Collision2D whose collider is that lamb's.
        hazard.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = lamb });
        Step("hazard hits a lamb", 0.1f);
        Engine.Touch(Object.FindObjectOfType<Lever>().GetComponent<Collider2D>(), player);
        Step("lever pulled", 0.1f);
        Engine.Touch(Object.FindObjectOfType<Portal>().GetComponent<Collider2D>(), player);
        Step("through the portal", 0.1f);
        Engine.Touch(lamb, player);
        Step("last lamb rescued", 2);
        Step("won", 6.1f);
    }

    /// <summary>Runs the engine, then prints the scene and, in Game, the lives, lambs, player and door.</summary>
    static void Step(string step, float seconds)
    {
        Engine.Run(seconds);
        var line = "[" + step + "] " + SceneManager.GetActiveScene().name;
        // A LiveCounter exists only in the Game scene, so the lives, lambs, player and door are
        // printed only there. That is also why GameManager.instance and Porta are read without
        // checks.
        var counter = Object.FindObjectOfType<LiveCounter>();
        if (counter != null)
        {
            line += $", lives {counter.text.text}, lambs {Cordeiro.allCordeiros.Count}, player at {GameManager.instance.player.transform.position}"
                + $", door open {Object.FindObjectOfType<Porta>().GetComponent<Animator>().GetBool("Open")}";
        }
        System.Console.WriteLine(line);
    }
}
