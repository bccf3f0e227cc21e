/*
 * Builds a fixed test scene in code and drives it from text commands. Build registers each object
 * it makes by name in Objects: a player with a child camera, a GameManager, two zombies (the
 * second flagged as eater), two food pieces, a wall, and a screamer with two doors and a hidden
 * ragdoll. Run parses a line into a closure and only then calls it, so a line with a bad word,
 * number, key or object name is reported as unknown and changes nothing. Build must run before
 * Run, since Parse and Show look objects up by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The host's part: builds the scene in code and runs frames of 1/30 s from commands.
/// </summary>
public static class Scene {

    /// <summary>
    /// These are layer numbers, not masks: AddZombie turns FoodLayer into the mask 1 &lt;&lt; 8 =
    /// 256.
    /// </summary>
    public const int FoodLayer = 8;
    public const int ZombieLayer = 9;

    /// <summary>
    /// Keyed by name, so a second object with the same name would replace the first entry here
    /// while the engine keeps both.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
    static readonly string[] zombies = { "Zombie", "Eater" };
    static readonly string[] moves = { "Walk", "Idle", "Run", "Eat" };

    /// <summary>
    /// Builds the scene afresh, with Random seeded for a repeatable run.
    /// </summary>
    public static void Build()
    {
        // Reset comes first, since each GameObject constructor adds itself to the engine's list.
        Engine.Reset();
        Objects.Clear();
        // Seeded before any component is added, as AddComponent runs Awake at once.
        Random.InitState(1);

        GameObject player = Make("Player", -8, 0);
        player.tag = "Player";
        player.AddComponent<SphereCollider>();
        player.AddComponent<PlayerManager>().sensitivity = 0.1f;
        player.AddComponent<PlayerMover>();
        // The camera is a child of the player, so it moves with the player and sits 1.6 above it;
        // the engine does not pass rotations down.
        GameObject camera = Make("Main Camera", 0, 0, player.transform);
        camera.transform.localPosition = new Vector3(0, 1.6f, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject manager = Make("GameManager", 0, 0);
        manager.AddComponent<AudioSource>();
        // AddComponent runs Awake here, so GameManager.Instance is set before the zombies below
        // are built, while the player and the screens are assigned only afterwards.
        GameManager gm = manager.AddComponent<GameManager>();
        gm.player = player;
        gm.controller2D = Make("Controller2D", 0, 0);
        gm.gameOverScreen = Make("GameOver", 0, 0);
        gm.gameOverScreen.SetActive(false);

        // Zombie starts about 4.24 from each food piece, beyond its trigger radius 3 plus the food
        // trigger's 0.5, so no food overlaps its trigger at first.
        AddZombie("Zombie", 0, -9, false);
        // Eater starts 0.9 from the Wall at the origin, which is inside 3 + 0.8, so that pair
        // overlaps from the first frame.
        AddZombie("Eater", 0, -0.9f, true);
        AddFood("Food1", 3, -12);
        AddFood("Food2", -3, -6);
        Make("Wall", 0, 0).AddComponent<SphereCollider>().radius = 0.8f;

        RagdollBagScreamer screamer = Make("Screamer", 0, 0).AddComponent<RagdollBagScreamer>();
        // The doors have no collider; the tap command sends OnMouseDown to them by name.
        screamer.leftDoor = Make("LeftDoor", -6, 6).AddComponent<DoorManager>();
        screamer.rightDoor = Make("RightDoor", -2, 6).AddComponent<DoorManager>();
        screamer.leftPos = Make("LeftPos", -6, 7).transform;
        screamer.rightPos = Make("RightPos", -2, 7).transform;
        screamer.ragdoll = Make("Ragdoll", -4, 10);
        screamer.ragdoll.SetActive(false);
    }

    /// <summary>
    /// This sets localPosition, so under a parent x and z are offsets from it; y is always 0.
    /// </summary>
    static GameObject Make(string name, float x, float z, Transform parent = null)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, 0, z);
        Objects[name] = obj;
        return obj;
    }

    static void AddZombie(string name, float x, float z, bool eater)
    {
        GameObject zombie = Make(name, x, z);
        zombie.layer = ZombieLayer;
        zombie.AddComponent<NavMeshAgent>();
        zombie.AddComponent<Swipe>();
        SphereCollider trigger = zombie.AddComponent<SphereCollider>();
        trigger.radius = 3;
        trigger.isTrigger = true;

        GameObject grx = Make(name + "Graphics", 0, 0, zombie.transform);
        grx.AddComponent<Animator>();
        grx.AddComponent<SkinnedMeshRenderer>().material.SetFloat("_DissolvePower", 1);

        // Added after the agent, Swipe, trigger and Graphics child, so any Awake it has sees
        // those, but not the fields set below.
        ZombieManager manager = zombie.AddComponent<ZombieManager>();
        manager.eater = eater;
        manager.grx = grx.transform;
        manager.partPos = Make(name + "PartPos", 0, 0.5f, zombie.transform).transform;
        manager.attackPos = Make(name + "AttackPos", 0, 1, zombie.transform).transform;
        manager.attackPos.eulerAngles = new Vector3(0, 180, 0);
        // Five images; only index 4 gets an Animation, and Show reads it as the arrow.
        manager.imageHolders = Enumerable.Range(0, 5).Select(i => Make(name + "Image" + i, 0, 0, zombie.transform).AddComponent<Image>()).ToArray();
        manager.imageHolders[4].gameObject.AddComponent<Animation>();
        manager.arrows = new[] { "Up", "Down", "Left", "Right" }.Select(n => new Sprite { name = n }).ToArray();
        manager.step = zombie.AddComponent<AudioSource>();
        manager.steps = new[] { new AudioClip { name = "Step1" }, new AudioClip { name = "Step2" } };
        manager.look = new AudioClip { name = "Look" };
        manager.phrasesLookAt = new AudioClip { name = "Phrase" };
        manager.audioSwipe = new AudioClip { name = "Swipe" };
        manager.homePosition = Make(name + "Home", x, z).transform;
        // Mask 1 holds only layer 0, where the player, the wall and other unlayered objects are;
        // food is on 8 and zombies on 9.
        manager.layerMasks = 1;
        manager.foodLayer = 1 << FoodLayer;
    }

    static void AddFood(string name, float x, float z)
    {
        GameObject piece = Make(name, x, z);
        piece.layer = FoodLayer;
        piece.AddComponent<SphereCollider>().radius = 0.3f;
        piece.AddComponent<BodyParts>();
        GameObject smell = Make(name + "Trigger", 0, 0, piece.transform);
        smell.tag = "Food";
        // Layer 2 is bit 4, which is in neither mask 1 nor 256, so those masks find the solid
        // piece and not this trigger. The piece and this child overlap at distance 0 and, as
        // different objects, trade trigger messages every frame.
        smell.layer = 2;
        SphereCollider trigger = smell.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
    }

    /// <summary>
    /// Runs one command and gives what it prints, or null.
    /// </summary>
    public static string Run(string line)
    {
        // A blank line gives no words, and runs of spaces collapse, so "wait  1" becomes [wait,
        // 1].
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Func<string> command;
        try
        {
            command = Parse(w);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException || e is ArgumentException)
        {
            command = null;
        }
        // Blank lines print nothing; words beyond those a command reads are ignored.
        return command == null ? (w.Length == 0 ? null : "unknown command: " + line) : command();
    }

    static Func<string> Parse(string[] w)
    {
        switch (w.Length == 0 ? "" : w[0])
        {
            case "wait":
                // Rounded to whole 1/30 s frames: 0.5 gives 15 frames, and 0.01 gives 0 and runs
                // none.
                int frames = (int)Math.Round(Number(w[1]) * 30);
                return () => { for (int i = 0; i < frames; i++) Engine.Frame(1 / 30f); return null; };
            case "hold":
                KeyCode held = Enum.Parse<KeyCode>(w[1]);
                return () => { Input.SetKey(held, true); return null; };
            case "release":
                KeyCode released = Enum.Parse<KeyCode>(w[1]);
                return () => { Input.SetKey(released, false); return null; };
            case "press":
                KeyCode pressed = Enum.Parse<KeyCode>(w[1]);
                // Holds the key for exactly one frame, so GetKeyDown is true in it; a key already
                // held gets no GetKeyDown and ends released.
                return () => { Input.SetKey(pressed, true); Engine.Frame(1 / 30f); Input.SetKey(pressed, false); return null; };
            case "mouse":
                Vector3 mouse = new Vector3(Number(w[1]), Number(w[2]), 0);
                return () => { Input.mousePosition = mouse; return null; };
            case "touch":
                Vector2 touch = new Vector2(Number(w[1]), Number(w[2]));
                // Runs no frame: a swipe needs touch, wait, touch, wait, lift, wait, since each
                // phase is seen only on a frame.
                return () => { Input.SetTouch(touch); return null; };
            case "lift":
                return () => { Input.Lift(); return null; };
            case "tap":
                // Looked up when parsed, so an unknown name gives unknown command; the tap needs
                // no collider.
                GameObject tapped = Objects[w[1]];
                return () => { tapped.SendMessage("OnMouseDown"); return null; };
            case "goto":
                Vector3 point = new Vector3(Number(w[1]), 0, Number(w[2]));
                return () => { Objects["Player"].transform.position = point; return null; };
            case "show":
                return Show;
        }
        return null;
    }

    static float Number(string text) => float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

    static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##},{1:0.##},{2:0.##})", v.x, v.y, v.z);

    static string Show()
    {
        Transform player = Objects["Player"].transform;
        List<string> parts = new List<string>
        {
            string.Format(CultureInfo.InvariantCulture, "t={0:0.##} timeScale={1}", Time.time, Time.timeScale),
            "camera " + V(Objects["Main Camera"].transform.eulerAngles) + " player " + V(player.eulerAngles) + " at " + V(player.position),
        };
        foreach (string name in zombies)
        {
            GameObject zombie = Objects[name];
            GameObject grx = Objects[name + "Graphics"];
            Animator animator = grx.GetComponent<Animator>();
            Image arrow = zombie.GetComponent<ZombieManager>().imageHolders[4];
            // Uses activeSelf, not the hierarchy; the arrow part appears only when image 4 is
            // active and has a sprite, e.g. arrow=Left.
            parts.Add(name + " " + V(zombie.transform.position) + (zombie.activeSelf ? "" : " inactive")
                + " [" + string.Join(",", moves.Where(animator.GetBool)) + "]"
                + " dissolve=" + grx.GetComponent<SkinnedMeshRenderer>().material.GetFloat("_DissolvePower").ToString("0.##", CultureInfo.InvariantCulture)
                + (arrow.gameObject.activeSelf && arrow.sprite != null ? " arrow=" + arrow.sprite.name : ""));
        }
        parts.Add("controller=" + OnOff("Controller2D") + " gameOver=" + OnOff("GameOver"));
        parts.Add("LeftDoor=" + Objects["LeftDoor"].GetComponent<DoorManager>().DoorStatus() + " RightDoor=" + Objects["RightDoor"].GetComponent<DoorManager>().DoorStatus());
        parts.Add("ragdoll=" + OnOff("Ragdoll") + " at " + V(Objects["Ragdoll"].transform.position));
        parts.Add(string.Join(" ", new[] { "Food1", "Food2" }.Select(f => f + "=" + Objects[f].GetComponent<BodyParts>().health)));
        return string.Join(" | ", parts);
    }

    static string OnOff(string name) => Objects[name].activeSelf ? "on" : "off";
}
