// The host's part: builds the scene that the editor would hold, then plays it from commands on
// standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Scene
{
    /// <summary>
    /// Tags of the four enemy prefabs made in Build; Status counts the active objects under each
    /// one, and the tests loop over them, so a new enemy kind needs its tag here too.
    /// </summary>
    public static readonly string[] EnemyTags = { "Bacteria", "Ass", "Giant", "Stay" };
    public TapToPlay tapToPlay;
    public SpawnEnermies spawner;

    public static Scene Build()
    {
        // Engine state is static, so each Build (every test makes its own) must clear the objects,
        // coroutines, pending destroys and time left by the one before, or their objects would
        // still turn up in tag searches.
        Engine.Reset();
        // Made first, so that its Start hides the game elements before they start.
        var tap = new GameObject("TapToPlay").AddComponent<TapToPlay>();
        tap.tapToPlayUI = new GameObject("TapScreen");
        tap.endUI = new GameObject("EndUI");
        tap.endUI.SetActive(false);
        tap.buttom = new GameObject("Button");
        tap.gameElements = new GameObject("GameElements");
        // Bubble, Player and Spawner sit under GameElements, so hiding that holder also hides them
        // from activeInHierarchy, from tag searches and from the engine's Start and Update calls.
        tap.bubble = Child("Bubble", tap.gameElements);
        tap.bubble.AddComponent<Collider2D>();
        tap.bubbleExpand = tap.bubble.AddComponent<BubbleExpand>();
        tap.player = Child("Player", tap.gameElements, "Player");
        var spawner = Child("Spawner", tap.gameElements).AddComponent<SpawnEnermies>();
        spawner.bubble = tap.bubble;
        spawner.minSpawnDistance = 0.5f;
        // Under an inactive holder, only the prefabs' copies take part.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Each prefab carries its enemy tag, which Instantiate copies to the clones, so Status and
        // the tests count spawned enemies by tag.
        spawner.bacteriaEnemyPrefab = Child("BacteriaEnemy", prefabs, "Bacteria");
        spawner.assEnemyPrefab = Child("AssEnemy", prefabs, "Ass");
        var giant = spawner.giantEnemyPrefab = Child("GiantEnemy", prefabs, "Giant");
        giant.AddComponent<EnemyBig>().animator = giant.AddComponent<Animator>();
        spawner.stayEnemyPrefab = Child("StayEnemy", prefabs, "Stay");
        return new Scene { tapToPlay = tap, spawner = spawner };
    }

    /// <summary>
    /// The default tag keeps plain children out of the enemy and player tag searches.
    /// </summary>
    static GameObject Child(string name, GameObject parent, string tag = "Untagged")
    {
        var child = new GameObject(name) { tag = tag };
        child.transform.parent = parent.transform;
        return child;
    }

    public void Command(string line)
    {
        // Removing empty entries lets extra spaces pass; an empty line gives no words, so
        // FirstOrDefault returns null and the help text is printed.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // The input flag lasts exactly one frame and is then cleared, so a click is seen by
            // one round of Update only.
            case "click": Input.mouseButton0Down = true; Engine.Frame(); Input.mouseButton0Down = false; break;
            case "touch": Input.touchCount = 1; Engine.Frame(); Input.touchCount = 0; break;
            // The seconds become whole frames: "wait 1" runs 50 frames of 0.02 s. A "wait" with no
            // number throws, because words[1] does not exist.
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            // Any word other than "player" destroys the bubble. The frame that follows applies the
            // queued destroy.
            case "destroy": UnityEngine.Object.Destroy(words[1] == "player" ? tapToPlay.player : tapToPlay.bubble); Engine.Frame(); break;
            // Only an active Giant is found, so the prefab under its hidden holder is skipped and,
            // with no spawned giant, the command does nothing; no frame is run here.
            case "die": GameObject.FindGameObjectWithTag("Giant")?.GetComponent<EnemyBig>().Die(); break;
            default: Console.WriteLine("commands: click, touch, wait SECONDS, destroy bubble|player, die"); break;
        }
    }

    public string Status()
    {
        var t = tapToPlay;
        var shown = new[] { t.tapToPlayUI, t.gameElements, t.endUI, t.buttom }.Where(o => o.activeInHierarchy).Select(o => o.name);
        var enemies = EnemyTags.Select(tag => tag + "=" + GameObject.FindGameObjectsWithTag(tag).Length);
        // The invariant format keeps '.' as the decimal mark whatever the machine's culture, so
        // the output is the same everywhere.
        return FormattableString.Invariant($"shown: {string.Join(",", shown)} | scale={t.bubble.transform.localScale.x:0.00} area={spawner.spawnAreaFactor:0.00} assTime={spawner.assSpawnTime:0.00} | {string.Join(" ", enemies)}");
    }

    public static void Main()
    {
        var scene = Build();
        // The first pass runs one frame without input, so Start methods run and a status line is
        // printed before anything is read; end of input makes ReadLine return null and ends the
        // loop.
        for (string line = "wait 0.02"; line != null; line = Console.ReadLine())
        {
            scene.Command(line);
            Console.WriteLine(scene.Status());
        }
    }
}
