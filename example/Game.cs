// The example host: does the editor's and the engine's part for the game's scripts in src/. It
// builds each scene's objects, wires the scripts' fields as the inspector would, feeds typed keys
// and clicks to the engine stand-in's frame loop, and prints what the screen shows.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    const int GroundLayer = 6, LavaLayer = 7, FlagsLayer = 8, DamageLayer = 9, CheatLayer = 10;
    static readonly string[] Icons = { "Heart1", "Heart2", "Heart3", "Heart4", "Heart5", "GoldHeart1", "GoldHeart2" };

    public static Mainmenu menu;
    public static SettingsMenu settings;
    public static TMP_Dropdown drop;
    public static GameObject player;
    public static Death death;
    public static MovePlayer0 move;

    public static void Main()
    {
        Start();
        Console.WriteLine(Show());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string shown = Run(line);
            if (!Application.quitRequested) Console.WriteLine(shown);
        }
    }

    // Starts the game as the engine would: the display, the build list, then build index 0.
    public static void Start()
    {
        if (player != null) MonoBehaviour.DestroyImmediate(player);
        Application.quitRequested = false;
        Screen.resolutions = new[] { Mode(1280, 720), Mode(1920, 1080), Mode(1920, 1080), Mode(2560, 1440) };
        Screen.currentResolution = Mode(1920, 1080);
        Screen.fullScreen = true;
        SceneManager.buildList.Clear();
        SceneManager.buildList.Add(("Main Menu", MainMenu));
        for (int n = 1; n <= 8; n++)
        {
            int level = n;
            SceneManager.buildList.Add(("Level " + n, () => Level(level)));
        }
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    // Carries out one typed command, runs its frames and returns what the screen shows.
    public static string Run(string command)
    {
        var words = command.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        bool onMenu = SceneManager.GetActiveScene().buildIndex == 0;
        int frames = 1;
        switch (words)
        {
            case ["play"] when onMenu: menu.PlayGame(); break;
            case ["quit"] when onMenu: menu.QuitGame(); break;
            case ["res", var index] when onMenu:
                drop.value = int.Parse(index);
                drop.RefreshShownValue();
                settings.setres(drop.value);
                break;
            case ["fullscreen", "on" or "off"] when onMenu: settings.SetFullscreen(words[1] == "on"); break;
            case ["hold", var keys, var count]:
                foreach (var key in keys.Split('+')) Input.held.Add(Enum.Parse<KeyCode>(key, true));
                frames = int.Parse(count);
                break;
            case ["press", "r"]:
                Input.pressed.Add(KeyCode.R);
                Engine.Frame();
                break;
            case ["click"]:
                Input.mouseHeld = true;
                Engine.Frame();
                Input.mouseHeld = false;
                break;
            case ["wait", var count]: frames = int.Parse(count); break;
            default: return "no such command here; see the README";
        }
        for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame();
        Input.held.Clear();
        return Show();
    }

    public static string Show()
    {
        var scene = SceneManager.GetActiveScene();
        var res = Screen.currentResolution;
        if (scene.buildIndex == 0)
            return $"{scene.name}: resolution \"{drop.caption}\" of [{string.Join(", ", drop.options)}], screen {res.width} x {res.height}, fullscreen {(Screen.fullScreen ? "on" : "off")}";
        var at = player.transform.position;
        return $"{scene.name ?? "(loading)"}: player at ({at.x:0.00}, {at.y:0.00}), hearts {death.remainingHearts} "
            + string.Concat(Icons.Select(icon => GameObject.Find(icon) == null ? "-" : icon[0].ToString()))
            + (death.CHEATER.activeSelf ? " CHEATER" : "") + $", movement {(move.enabled ? "on" : "off")}";
    }

    static Resolution Mode(int width, int height) => new() { width = width, height = height };

    static void MainMenu()
    {
        var canvas = new GameObject("Canvas");
        menu = canvas.AddComponent<Mainmenu>();
        settings = canvas.AddComponent<SettingsMenu>();
        settings.resolutionDrop = drop = new GameObject("Resolution Dropdown").AddComponent<TMP_Dropdown>();
    }

    // Every level: ground from x -5 to 20 with its top at 0, a lava pit to the left of it, the spawns;
    // a flag at x 10 in levels 1 to 7, damage platforms in Level 8; the cheat and the player in Level 1.
    static void Level(int n)
    {
        Box("Ground", 7.5f, -0.5f, 25, 1, GroundLayer);
        Box("Lava", -15, -2.5f, 20, 1, LavaLayer);
        Place("Spawn", 1, 0.5f);
        Place("First Spawn", 0, 0.5f);
        if (n < 8) Box("Flag", 10, 1, 0.2f, 2, FlagsLayer).isTrigger = true;
        else
            foreach (var x in new[] { 5f, 14f })
                Box("Damage", x, -0.25f, 6, 0.5f, DamageLayer);
        if (n == 1)
        {
            Box("Cheat", 4, 2.5f, 1, 2, CheatLayer).isTrigger = true;
            Player();
        }
    }

    static void Player()
    {
        player = Box("Player", 0, 0.5f, 1, 1, 0).gameObject;
        var rig = player.AddComponent<Rigidbody2D>();
        death = player.AddComponent<Death>();
        move = player.AddComponent<MovePlayer0>();
        move.Rig = death.Rig = rig;
        move.player = death.player = player;
        move.Ground = death.Ground = 1 << GroundLayer;
        move.Damage = death.Damage = 1 << DamageLayer;
        move.moveSpeed = 250;
        move.jumpAmount = 3000;
        move.Cam = Icon("Main Camera").AddComponent<Camera>();
        death.move = move;
        death.Lava = 1 << LavaLayer;
        death.Flags = 1 << FlagsLayer;
        death.Cheat = 1 << CheatLayer;
        foreach (var icon in Icons.Append("CHEATER"))
            typeof(Death).GetField(icon).SetValue(death, Icon(icon));
    }

    static GameObject Place(string name, float x, float y)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector2(x, y);
        return o;
    }

    static BoxCollider2D Box(string name, float x, float y, float width, float height, int layer)
    {
        var o = Place(name, x, y);
        o.layer = layer;
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    // A child of the player, so that it is kept and destroyed with it.
    static GameObject Icon(string name)
    {
        var o = new GameObject(name);
        o.transform.parent = player.transform;
        return o;
    }
}
