// Plays Unity's part, which can't run here: builds the start scene as objects, runs frames at
// Application.targetFrameRate and turns typed lines into button presses and keys.
// Usage: dotnet run --project example [prefs file]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// The objects whose names can appear in the "shown" state, in the order they were built, which
    /// is also the order State lists them. Screen and Panel add to this list, and Build clears it
    /// so a rebuilt scene doesn't list stale objects.
    /// </summary>
    static readonly List<GameObject> screens = new List<GameObject>();

    public static void Main(string[] args)
    {
        // With no argument, progress is read from and written to prefs.json in the working
        // directory.
        Start(args.Length > 0 ? args[0] : "prefs.json");
        Print();
        string line;
        // Reading stops at end of input or once a handler has quit the game. A failing line prints
        // only its message, and the state is still printed after it, so a bad command doesn't end
        // the session.
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            Print();
        }
    }

    // A launch: progress from the prefs file (null keeps them in memory), then the start scene.
    public static void Start(string prefsFile)
    {
        // Prefs must be open before the scene's scripts wake, because their Awake and Start read
        // them.
        PlayerPrefs.Open(prefsFile);
        // A previous run may have left the game paused, so time is set back to normal speed.
        Time.timeScale = 1;
        Application.quit = false;
        // Index 0 is the start scene and index i is "Level" + i, so loading "Level7" sets
        // loadedLevel to 7, which State turns back into a name.
        Application.levels = new[] { "StartScene" }.Concat(Enumerable.Range(1, 45).Select(i => "Level" + i)).ToArray();
        // Loading a level keeps the objects, as the level's own scene is not rebuilt here.
        Application.loader = scene => { if (scene == "StartScene") Build(); };
        Application.LoadLevel(0);
        // Build only creates the objects; this frame runs their Awake and Start, which set the
        // static instances that State reads.
        Engine.Frame();
    }

    // One typed line: `HandlerName [ButtonName]`, `Escape`, `wait SECONDS` or `score N`.
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        if (words[0] == "wait")
        {
            // Seconds become whole frames at the target rate, rounding up because the loop runs
            // while frame < frames: at 60 fps "wait 1.5" runs 90 frames and "wait 0.01" runs one.
            // Each frame adds timeScale / targetFrameRate of game time, so waiting while paused
            // barely advances coroutines or tweens.
            float frames = float.Parse(words[1], CultureInfo.InvariantCulture) * Application.targetFrameRate;
            for (int frame = 0; frame < frames; frame++)
                Engine.Frame();
            // The wait's own frames are enough, so no extra frame runs after them.
            return;
        }
        if (words[0] == "Escape")
            Input.pressed.Add(KeyCode.Escape);
        else if (words[0] == "score")
            BikeController.score = int.Parse(words[1]);
        else
        {
            // Only public instance methods declared on UIManager itself count as handlers. A name
            // that doesn't match one is rejected before any button is looked up or anything runs.
            if (typeof(UIManager).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) == null)
                throw new ArgumentException("no handler " + words[0]);
            // The button is the first object with that name that has a UIButton, for example
            // "Level3" or "ON". Without a second word, UIButton.current keeps whatever the last
            // line set.
            if (words.Length > 1)
                UIButton.current = Engine.objects.FirstOrDefault(o => o.name == words[1])?.GetComponent<UIButton>()
                    ?? throw new ArgumentException("no button " + words[1]);
            // The handler runs by name, as a button message would, and then one frame lets its
            // effects start.
            Engine.Call(UIManager.instance, words[0]);
        }
        Engine.Frame();
    }

    /// <summary>
    /// Each value is a display string. Every entry reads a static instance that is set in Awake, so
    /// State only works after the first frame of Start. "stars" counts the level complete stars
    /// that are shown with a scale above zero. "unlocked" lists each level whose lock is inactive:
    /// the name without "Level", then one '*' per active star, for example "1 2*** 3".
    /// </summary>
    public static Dictionary<string, string> State()
    {
        UIManager ui = UIManager.instance;
        return new Dictionary<string, string>
        {
            ["scene"] = Application.levels[Application.loadedLevel],
            ["shown"] = string.Join(", ", screens.Where(o => Shown(o.transform)).Select(o => o.name)),
            ["level"] = ui.levelDisplay.text,
            ["coins"] = ui.collectedCoins.text,
            ["score"] = ui.scoreDisplay.text,
            ["complete score"] = LevelComplete.instance.score.text,
            ["stars"] = LevelComplete.instance.stars.Select(s => s.transform.GetChild(0)).Count(s => Shown(s) && s.localScale.x > 0).ToString(),
            ["unlocked"] = string.Join(" ", ui.Levels.Select(l => l.GetComponent<LevelEditor>())
                .Where(l => !l.levelLock.activeSelf).Select(l => l.name.Substring(5) + new string('*', l.stars.Count(s => s.activeSelf)))),
            ["SOUND"] = PlayerPrefs.GetString("SOUND"),
            ["engine sound"] = SoundManger.instance.engineSound.isPlaying ? "on" : "off",
            ["time scale"] = Time.timeScale.ToString(CultureInfo.InvariantCulture),
            ["level page"] = SpringPanel.instance.target.x.ToString(CultureInfo.InvariantCulture),
            ["bike"] = ui.bikeCounter.ToString(),
        };
    }

    static void Print()
    {
        // Prints every state entry on one line and adds a note once the game has quit.
        Console.WriteLine(string.Join(" | ", State().Select(s => s.Key + ": " + s.Value)) + (Application.quit ? " | the player quit" : ""));
    }

    // Seen by the player: active, not faded out, on screen, and so are its parents.
    static bool Shown(Transform t) => t == null || t.gameObject.activeSelf && (t.GetComponent<UIPanel>()?.alpha ?? 1) > 0
        && Math.Abs(t.localPosition.x) < 1 && Shown(t.parent);

    static GameObject Make(string name, bool active, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        o.SetActive(active);
        if (parent != null)
            o.transform.SetParent(parent);
        return o;
    }

    /// <summary>
    /// Same as Make, but the object can appear in the "shown" state.
    /// </summary>
    static GameObject Screen(string name, bool active, Transform parent = null)
    {
        GameObject o = Make(name, active, parent);
        screens.Add(o);
        return o;
    }

    static UIPanel Panel(string name, bool active, float alpha = 1)
    {
        UIPanel panel = Screen(name, active).AddComponent<UIPanel>();
        panel.alpha = alpha;
        return panel;
    }

    /// <summary>
    /// The object starts at `from`, and its tween factor starts at 0, so Play moves it to `to` and
    /// PlayReverse moves it back.
    /// </summary>
    static Transform Slide(GameObject o, Vector3 from, Vector3 to)
    {
        TweenPosition tween = o.AddComponent<TweenPosition>();
        tween.from = from;
        tween.to = to;
        o.transform.localPosition = from;
        return o.transform;
    }

    // The start scene as a fresh start shows it, with the level's objects.
    static void Build()
    {
        // Dropping every object and behaviour first means the previous scene's scripts stop
        // updating. Their static instances are replaced when the new scene's Awake runs in the
        // next frame.
        Engine.Clear();
        screens.Clear();
        UIManager ui = Make("UI Root", true).AddComponent<UIManager>();
        // The tag lets the game's scripts find the ad object with FindGameObjectWithTag.
        Make("ads", true).AddComponent<GoogleMobileAdsImplementation>().gameObject.tag = "ads";
        ui.mainPanel = Panel("main", true);
        ui.homePanel = Panel("home panel", true);
        // Playing this tween forward slides the home panel off screen to x -1000, which hides it.
        Slide(ui.homePanel.gameObject, Vector3.zero, new Vector3(-1000, 0, 0));
        ui.home = Screen("home buttons", true, ui.homePanel.transform);
        // These three get tweens that start and end at zero, so playing them moves nothing.
        ui.play = Slide(Make("play", true), Vector3.zero, Vector3.zero);
        ui.settings = Slide(Make("settings", true), Vector3.zero, Vector3.zero);
        ui.upgrades = Slide(Make("upgrades", true), Vector3.zero, Vector3.zero);
        ui.setting = Screen("settings panel", false, ui.homePanel.transform);
        Make("ON", true, ui.setting.transform).AddComponent<UIButton>();
        Make("OFF", true, ui.setting.transform).AddComponent<UIButton>();
        ui.exitPanel = Screen("exit panel", false, ui.homePanel.transform);
        ui.instructionPanel = Panel("instructions", false);
        Make("instructions text", true, ui.instructionPanel.transform);
        Screen("help page", false, ui.instructionPanel.transform);

        ui.levelPanel = Panel("level panel", false);
        // The level list starts off screen at x 1000, and playing its tween forward brings it to
        // the centre.
        Slide(ui.levelPanel.gameObject, new Vector3(1000, 0, 0), Vector3.zero);
        ui.levelScrollView = Make("level scroll view", true).AddComponent<UIScrollView>();
        ui.levelScrollView.gameObject.AddComponent<SpringPanel>();
        ui.leftArrow = Screen("left arrow", true, ui.levelPanel.transform).transform;
        ui.rightArrow = Screen("right arrow", true, ui.levelPanel.transform).transform;
        ui.Levels = new GameObject[45];
        ui.minScore = new int[45];
        ui.coinsPerLevel = new int[45];
        for (int i = 0; i < 45; i++)
        {
            ui.Levels[i] = Make("Level" + (i + 1), true);
            ui.Levels[i].AddComponent<UIButton>();
            LevelEditor editor = ui.Levels[i].AddComponent<LevelEditor>();
            Make("number", true, ui.Levels[i].transform);
            editor.levelLock = Make("lock", true, ui.Levels[i].transform);
            // ToArray runs the Select at once, so each star is parented to the current level, even
            // though the lambda captures the loop variable.
            editor.stars = Enumerable.Range(0, 3).Select(s => Make("star", false, ui.Levels[i].transform)).ToArray();
            // Score thresholds rise by 100 per level: level 1 gets 2000 and level 45 gets 6400.
            ui.minScore[i] = 2000 + 100 * i;
            // Coins per level: level 1 gets 10 and level 2 gets 11, so the coins label reads
            // "0/10" or "0/11".
            ui.coinsPerLevel[i] = 10 + i;
        }

        ui.bikeSelectionPanel = Panel("bike selection", false);
        ui.Bikes = Enumerable.Range(0, 3).Select(i => Make("bike " + i, true, ui.bikeSelectionPanel.transform).transform).ToList();
        for (int i = 0; i < ui.Bikes.Count; i++)
            ui.Bikes[i].localPosition = new Vector3(-1000 * i, 0, 0);
        ui.bikeLeftArrow = Screen("bike left arrow", true, ui.bikeSelectionPanel.transform).transform;
        ui.bikeRightArrow = Screen("bike right arrow", true, ui.bikeSelectionPanel.transform).transform;

        ui.loadingpanel = Panel("loading", false);
        ui.loadingSlider = Make("loading bar", true, ui.loadingpanel.transform).AddComponent<UISlider>();
        ui.inGamePlayPanel = Panel("in game", false);
        ui.levelDisplay = Make("level", true, ui.inGamePlayPanel.transform).AddComponent<UILabel>();
        ui.collectedCoins = Make("coins", true, ui.inGamePlayPanel.transform).AddComponent<UILabel>();
        ui.scoreDisplay = Make("score", true, ui.inGamePlayPanel.transform).AddComponent<UILabel>();
        ui.pausePanel = Panel("pause", false);
        ui.gameOverPanel = Panel("game over", false);
        ui.fadepanel = Panel("fade", false, 0);
        // The level complete panel is active but hidden by an alpha of 0, so raising its alpha is
        // enough to show it.
        ui.levelCompletePanel = Panel("level complete", true, 0);
        ui.NextlevelButton = Screen("next level button", true, ui.levelCompletePanel.transform);
        LevelComplete complete = ui.levelCompletePanel.gameObject.AddComponent<LevelComplete>();
        complete.score = Make("score", true, ui.levelCompletePanel.transform).AddComponent<UILabel>();
        complete.stars = Enumerable.Range(0, 3).Select(s => Make("star place", true, ui.levelCompletePanel.transform)).ToArray();
        foreach (GameObject place in complete.stars)
        {
            GameObject star = Make("star", false, place.transform);
            star.AddComponent<TweenScale>();
            // Each star starts at scale zero under its place, and its tween grows it to full size.
            // State counts a star only once its scale is above zero.
            star.transform.localScale = Vector3.zero;
        }

        GameObject bike = Make("player bike", true);
        bike.AddComponent<BikeController>().characterRagdoll = Make("ragdoll", false, bike.transform);
        Make("game manager", true).AddComponent<GameManager>();
        SoundManger sound = Make("sound", true).AddComponent<SoundManger>();
        sound.engineSound = Make("engine sound", true, sound.transform).AddComponent<AudioSource>();
        sound.starSound = Make("star sound", true, sound.transform).AddComponent<AudioSource>();
    }
}
