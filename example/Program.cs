// The start: does Unity's part and no more. It builds the prefabs and scenes from the names the
// scripts look up, runs 10 frames a second and takes typed commands, printing the screen after
// each wait. Run: dotnet run --project example [-- SCENE]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    public static void Main(string[] args) {
        // With no argument the run starts at SplashScene, reading commands from the console and
        // writing each screen to standard output.
        Run(args.Length > 0 ? args[0] : "SplashScene", Console.In, Console.Out);
    }

    /// <summary>Commands: wait SECONDS, hold KEY, release KEY, press Fire1, send OBJECT METHOD.</summary>
    public static void Run(string scene, TextReader input, TextWriter output) {
        // Start loads the first scene at once, so the screen written before any command already
        // shows that scene.
        Start(scene);
        output.Write(Screen());
        string line;
        // Reading stops at the end of input or once Application.Quit has set Engine.quit. Each
        // line is split on single spaces. An unknown first word is skipped, and a command missing
        // its argument throws.
        while (!Engine.quit && (line = input.ReadLine()) != null) {
            var word = line.Split(' ');
            switch (word[0]) {
                // The seconds are parsed with the invariant culture, so the decimal mark is a dot
                // whatever culture Start set. No screen is written after a wait during which the
                // game quit.
                case "wait": Wait(float.Parse(word[1], CultureInfo.InvariantCulture)); if (!Engine.quit) output.Write(Screen()); break;
                case "hold": Engine.Hold(word[1]); break;
                case "release": Engine.Release(word[1]); break;
                case "press": Engine.Press(word[1]); break;
                case "send": Send(word[1], word[2]); break;
            }
        }
    }

    /// <summary>Loads the scene as the first one; money shows as dollars.</summary>
    public static void Start(string scene) {
        // With en-US, currency formats as dollars, so 300 shows as $300.00. Prefabs and scenes are
        // registered first because this first LoadLevel builds the scene at once, and GameScene's
        // builder already loads the Death and XP prefabs.
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
        Prefabs();
        Scenes();
        Application.LoadLevel(scene);
    }

    public static void Wait(float seconds) {
        // Seconds become 0.1 s frames through Math.Round, which rounds halves to even: 2.9 gives
        // 29 frames, and 0.25 gives 2.5 and so 2 frames. A quit ends the wait between frames.
        for (int i = 0; i < Math.Round(seconds * 10) && !Engine.quit; i++) Engine.Frame(0.1f);
    }

    /// <summary>A button's click or a hit: the message to the active object of that name.</summary>
    public static void Send(string name, string method) {
        // Find takes the first active object of that name in hierarchy order. SendMessage calls
        // the method on every component of that object that has it, and logs an error if none
        // does.
        var target = GameObject.Find(name);
        if (target) target.SendMessage(method);
        else Debug.LogError("No active object " + name);
    }

    /// <summary>
    /// Only x is set; y and z stay 0. Without a parent the object becomes a scene root, or an asset
    /// when it is made inside Engine.Asset.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0) {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent);
        g.transform.position = new Vector3(x, 0);
        return g;
    }
    /// <summary>
    /// On scene objects AddComponent runs Awake at once. Fields set after Add therefore land after
    /// Awake but before Start, which comes on the next frame.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component { return Make(name, parent).AddComponent<T>(); }
    static Text Label(string name, Transform parent, string text) { var t = Add<Text>(name, parent); t.text = text; return t; }
    // Missing art is a blank placeholder sprite named for what it shows.
    static Image Picture(string name) { var i = Add<Image>(name); i.sprite = new Sprite { name = name }; return i; }
    static void Button(string name, string scene) { Add<OpenScene>(name).SceneToLoad = scene; }
    static Character Person(string name) { return new Character { Name = name, PortraitImage = new Sprite { name = name } }; }

    static void Prefabs() {
        // Each build runs with Engine.building on, so these objects stay out of the scene and get
        // neither Awake nor Update. They only serve as originals for Resources.Load and
        // Instantiate.
        Engine.Asset("Prefabs/Core", Core);
        Engine.Asset("Prefabs/UI/Notification", () => Label("Notification", null, "").gameObject);
        Engine.Asset("Prefabs/Box", () => Add<Box>("Box").gameObject);
        Engine.Asset("Prefabs/Death", () => Picture("Death").gameObject);
        Engine.Asset("Prefabs/XP", () => Picture("XP").gameObject);
    }

    /// <summary>
    /// The GUIManager fields set here point at children and components of core. When Engine.Copy
    /// instantiates this prefab, the copy's fields are redirected to the copy's own children before
    /// any copy hears Awake.
    /// </summary>
    static GameObject Core() {
        var core = Make("Core");
        core.AddComponent<Clock>();
        var gui = core.AddComponent<GUIManager>();
        core.AddComponent<NotificationManager>();
        core.AddComponent<GameStateFsm>();
        core.AddComponent<EventManager>();
        core.AddComponent<PlayerPlacement>();
        gui.BottomPanel = Make("BottomPanel", core.transform);
        // The Clock label carries two child labels, the am/pm text and the weekday, which J4 reads
        // by name.
        var clock = Label("Clock", gui.BottomPanel.transform, "").transform;
        Label("day and night", clock, "");
        Label("Calendar", clock, "");
        gui.FoodBarSlider = Add<Slider>("Food", gui.BottomPanel.transform);
        gui.FoodBarSlider.value = 0.5f;
        gui.EnergyBarSlider = Add<Slider>("Energy", gui.BottomPanel.transform);
        gui.EnergyBarSlider.value = 1;
        gui.MoneyBar = Label("Money", gui.BottomPanel.transform, "");
        gui.NotificationPanel = Make("NotificationPanel", core.transform);
        gui.DialogPanel = Make("DialogPanel", core.transform);
        Add<Image>("Image", gui.DialogPanel.transform);
        gui.DialogText = Label("DialogText", gui.DialogPanel.transform, "");
        gui.RentNotice = Label("RentNotice", core.transform, "Rent is due. Pay the landlord!").gameObject;
        // The rent notice starts inactive, so Find and Screen skip it until something activates
        // it.
        gui.RentNotice.SetActive(false);
        gui.Player = Person("You");
        gui.Boss = Person("Boss");
        gui.Landlord = Person("Landlord");
        gui.GuildLeader = Person("Guild Leader");
        gui.Merchant = Person("Merchant");
        gui.WoANotification = Person("WoA");
        return core;
    }

    /// <summary>
    /// Each builder runs inside Engine.Load after the unkept objects of the old scene are gone, and
    /// every scene but DeathScene gets a CoreLoader. The level index passed to OnLevelWasLoaded is
    /// this entry's place among the dictionary's keys.
    /// </summary>
    static void Scenes() {
        Engine.scenes["SplashScene"] = () => { Add<CoreLoader>("CoreLoader"); Add<LoadLevelOnTimer>("Splash"); };
        Engine.scenes["TitleScreenScene"] = () => {
            Add<CoreLoader>("CoreLoader");
            Button("Play", "HomeScene");
            Add<LoadLevel>("Quit");
        };
        Engine.scenes["HomeScene"] = () => {
            Add<CoreLoader>("CoreLoader");
            Picture("RoomBelongings");
            Picture("HallBelongings");
            Button("Work", "WorkScene");
            Add<LoadLevel>("Kitchen");
            Button("Computer", "GameScene");
            Button("Town", "TownScene");
        };
        Engine.scenes["FoodScene"] = () => { Add<CoreLoader>("CoreLoader"); Add<LoadLevel>("Home"); };
        Engine.scenes["WorkScene"] = () => {
            Add<CoreLoader>("CoreLoader");
            var spawn = Make("BoxSpawn", null, 200);
            spawn.AddComponent<AudioSource>();
            // The AudioSource goes on before BoxSpawn, so it already exists when BoxSpawn's Awake
            // runs inside AddComponent. The three clips are the ones a stamp may play.
            spawn.AddComponent<BoxSpawn>().stamp_sounds = new[] { new AudioClip { name = "stamp1" }, new AudioClip { name = "stamp2" }, new AudioClip { name = "stamp3" } };
            Label("Stamped", null, "Stamped: 0");
            Label("Missed", null, "Missed: 0");
            Add<Conveyor>("conveyor");
            Add<Conveyor>("conveyor2");
            // GUIText goes on first, so it is already there when AddComponent runs WorkScore's
            // Awake.
            Make("WorkScore").AddComponent<GUIText>().gameObject.AddComponent<WorkScore>();
            Add<LoadLevel>("Home");
            Button("Town", "TownScene");
        };
        Engine.scenes["GameScene"] = () => {
            Add<CoreLoader>("CoreLoader");
            // The Login LoadLevel holds the splash image, which J3 sees disappear after login.
            Add<LoadLevel>("Login").WoaSplashScreen = Picture("WoaSplashScreen").gameObject;
            Button("Logout", "HomeScene");
            var player = Make("Player");
            // The player stays at x 0 with the enemy 15 to its right. Screen and the tests find it
            // by this tag.
            player.tag = "Player";
            var enemy = Make("Enemy", null, 15);
            enemy.AddComponent<Rigidbody2D>();
            enemy.AddComponent<Animator>();
            var e = enemy.AddComponent<Enemy>();
            e.Player = player;
            // These loads return the asset prefabs registered in Prefabs; a path that was never
            // registered gives null.
            e.deathPrefab = Resources.Load<GameObject>("Prefabs/Death");
            e.XPprefab = Resources.Load<GameObject>("Prefabs/XP");
        };
        Engine.scenes["TownScene"] = () => {
            Add<CoreLoader>("CoreLoader");
            Make("Player").tag = "Player";
            Make("Home Enterance", null, -40);
            Make("Work Enterance", null, 40);
            // LeftHouse is set after Awake and before Start; J17 then expects the player at the
            // Home Enterance, x -40.
            Add<LetCoreKnow>("LetCoreKnow").LeftHouse = true;
            Button("Home", "HomeScene");
            Button("Work", "WorkScene");
        };
        Engine.scenes["DeathScene"] = () => { };
    }

    /// <summary>The scene, its buttons, then what the active objects show, in hierarchy order.</summary>
    public static string Screen() {
        var s = new StringWriter();
        s.WriteLine("== " + Application.loadedLevelName);
        // Buttons are the live objects carrying an OpenScene or a LoadLevel, listed in hierarchy
        // order.
        s.WriteLine("buttons: " + string.Join(", ", Engine.Live().Where(g => g.GetComponent<OpenScene>() || g.GetComponent<LoadLevel>()).Select(g => g.name)));
        // Live skips inactive objects and everything under them, so hidden panels print nothing;
        // one object may print several lines.
        foreach (var g in Engine.Live()) {
            var text = g.GetComponent<Text>();
            var guiText = g.GetComponent<GUIText>();
            var slider = g.GetComponent<Slider>();
            var image = g.GetComponent<Image>();
            if (text) s.WriteLine(g.name + ": " + text.text);
            if (guiText) s.WriteLine(g.name + ": " + guiText.text);
            if (slider) s.WriteLine(g.name + ": " + slider.value.ToString("0.00"));
            // A missing or destroyed sprite counts as false and prints none.
            if (image) s.WriteLine(g.name + ": image " + (image.sprite ? image.sprite.name : "none"));
        }
        // Boxes are listed in hierarchy order, which for spawned root objects is spawn order.
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Box>())
            s.WriteLine("box " + b.direction + (b.stamped ? " stamped" : " unstamped") + " x=" + b.transform.position.x.ToString("0.0"));
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player) s.WriteLine("player " + player.transform.position);
        foreach (var e in UnityEngine.Object.FindObjectsOfType<Enemy>()) {
            var a = e.GetComponent<Animator>();
            // Facing comes from rotating the unit x vector: a turn of 180° about y gives x -1 and
            // reads left.
            s.WriteLine("enemy " + e.transform.position + " facing " + ((e.transform.rotation * new Vector3(1, 0)).x < 0 ? "left " : "right ")
                + string.Join(" ", a.bools.Select(p => p.Key + "=" + p.Value).Concat(a.triggers)));
        }
        return s.ToString();
    }
}
