using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gravity;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The "GameScene" as its scene file would hold it: the level chosen in GameController (component
/// LevelN) with a blank placeholder for every object it serializes, the bag, the lenses, the
/// camera, the click detection and the in-game screens. Click and Drag act as a touch would.
/// </summary>
public static class GameSceneBuilder
{
    // Steps on each level's winning path (index = level id); levels 20 and 22 win by their own call.
    static readonly int[] MaxSteps = { 0, 2, 2, 3, 2, 6, 2, 3, 3, 3, 3, 3, 3, 5, 3, 8, 3, 3, 3, 6, 2, 7, 5, 2, 6, 8, 1 };

    // Objects that the level shows later, and colliders that it enables later.
    static readonly Dictionary<int, string> Hidden = new Dictionary<int, string>
    {
        [3] = "bone bone2 dog2 bang", [4] = "lollipop kid2 bang", [5] = "loudspeaker",
        [6] = "button_R1 button_R2 button_G", [7] = "basketball basketball2 bang", [9] = "sword sword2 sword3 sword4",
        [10] = "dryLand tree", [11] = "bang", [12] = "hotPot hotPotInit hotPotCooked eruption",
        [13] = "gum bubble bubbleEx bang bubbleLeakage", [14] = "button trash2", [15] = "rocket3 rocket4 gaiLun xiaoMing2 rockets",
        [17] = "scissors bamboo gaiLun soccer bang", [18] = "crevice xiaoMing2 xiaoMing3", [19] = "xiaoMing3 bang",
        [21] = "coin nekophones", [22] = "xiaoMing1 light monsterLeg", [23] = "basketball basketball2 paper2 bang",
        [24] = "popsicle popsicle2 shower rainbow bang", [25] = "key coins1 coins2 coins3",
    };
    static readonly Dictionary<int, string> ColliderOff = new Dictionary<int, string>
    {
        [2] = "loudspeaker", [5] = "loudspeaker", [8] = "loudspeaker", [19] = "loudspeaker", [21] = "loudspeaker audience",
        [24] = "rainbow", [25] = "loudspeaker key coins2",
    };

    public const int BagSize = 5;
    static int slot;

    public static void Build()
    {
        slot = 0;
        int level = GameController.Instance.selectedLevelData.levelId;

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().orthographicSize = 9.6f;
        camera.transform.position = new Vector3(0, 0, -10);

        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("ParticalPool");
        new GameObject("RaycastDetection").AddComponent<RaycastDetection>();
        // Before the sounds, whose objects are named like some level objects (Coin, Grass, Sword ...).
        BuildLevel(level);

        var bag = new GameObject("ItemManager");
        bag.transform.SetParent(camera.transform, false);
        bag.transform.localPosition = new Vector3(0, -8, 10);
        var items = bag.AddComponent<ItemManager>();
        items.grids = new Transform[BagSize];
        for (int i = 0; i < BagSize; i++)
        {
            var grid = new GameObject("Grid" + i).transform;
            grid.SetParent(bag.transform, false);
            grid.localPosition = new Vector3(-4 + 2 * i, 0, 0);
            items.grids[i] = grid;
        }

        var lens = new GameObject("LevelManager").AddComponent<LevelManager>();
        lens.moveTransform = camera.transform;
        // The levels that pan back to their main lens have a lens on either side of it.
        lens.lensNum = new[] { 6, 7, 14, 23 }.Contains(level) ? 3 : 1;
        lens.mainLens = lens.lensNum / 2;

        AudioScene.Create(AudioUsage.InGameAudio, "Band");
        BuildScreens();
    }

    static void BuildLevel(int level)
    {
        var type = typeof(LevelFrame).Assembly.GetType("Level" + level);
        var frame = (LevelFrame)new GameObject("Level" + level).AddComponent(type);
        frame.maxStep = MaxSteps[level];
        var hidden = Hidden.TryGetValue(level, out var h) ? h.Split(' ') : new string[0];
        var off = ColliderOff.TryGetValue(level, out var o) ? o.Split(' ') : new string[0];

        GameObject Make(string field, string name = null)
        {
            var go = Place(name ?? Capital(field));
            if (hidden.Contains(field)) go.SetActive(false);
            if (off.Contains(field)) go.GetComponent<Collider2D>().enabled = false;
            return go;
        }

        frame.loudspeaker = Make("loudspeaker");
        frame.xiaoMing0 = Make("xiaoMing0");
        frame.ending = Make("ending");
        frame.ending.SetActive(false);
        frame.mamason = BuildMamason();

        foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (f.FieldType == typeof(GameObject))
            {
                // Level 15's four rockets are all picked up under the name of the first.
                var name = level == 15 && f.Name.StartsWith("rocket") ? "Rocket" : null;
                f.SetValue(frame, Make(f.Name, name));
            }
            else if (f.FieldType == typeof(ActionTrigger))
            {
                f.SetValue(frame, Make(f.Name).GetComponent<ActionTrigger>());
            }
            else if (f.FieldType == typeof(GameObject[]))
            {
                // Level 25's coins: the first flies, the others lie about.
                f.SetValue(frame, Enumerable.Range(0, 4).Select(i =>
                    Rename(Make(f.Name + i), i == 0 ? "CoinFly" : "Coin")).ToArray());
            }
            else if (f.FieldType == typeof(Transform[]))
            {
                f.SetValue(frame, Enumerable.Range(0, 4).Select(i => Make(f.Name, Capital(f.Name) + i).transform).ToArray());
            }
            else if (f.FieldType == typeof(float))
            {
                // Level 20's appearTime: the UFO takes the loudspeaker after 10 s.
                f.SetValue(frame, 10f);
            }
        }

        // Objects whose parent the level reaches: level 16's sale sits on a shelf, level 18's poster on a wall.
        if (level == 16) Parent(((Level16)frame).sale, true);
        if (level == 18) Parent(((Level18)frame).poster, false);
    }

    // Scene objects are named as their field, capitalised: the item data knows them by these names.
    static string Capital(string field)
    {
        return char.ToUpperInvariant(field[0]) + field.Substring(1);
    }

    static GameObject Rename(GameObject go, string name)
    {
        go.name = name;
        return go;
    }

    static void Parent(GameObject go, bool collider)
    {
        var parent = new GameObject(go.name + "Parent");
        parent.transform.position = go.transform.position;
        if (collider)
        {
            // Enabled by the level once the child is taken.
            parent.AddComponent<Collider2D>().enabled = false;
        }
        go.transform.SetParent(parent.transform, true);
    }

    /// <summary>
    /// A placeholder: a clickable box with a renderer, an animator, an action trigger and six
    /// child states (child 0 shown).
    /// </summary>
    static GameObject Place(string name)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(-4 + 2 * (slot % 5), 6 - 2 * (slot / 5), 0);
        slot++;
        go.AddComponent<Collider2D>().size = Vector2.one;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        var trigger = go.AddComponent<ActionTrigger>();
        trigger.HideGameObject = new GameObject[0];
        trigger.ShowGameObject = new GameObject[0];
        trigger.showFadeObjs = new ActionTrigger.ShowFadeObj[0];
        trigger.moveObjs = new ActionTrigger.MoveObj[0];
        trigger.jumpObjs = new ActionTrigger.JumpObj[0];
        for (int i = 0; i < 6; i++)
        {
            var child = new GameObject(i.ToString());
            child.transform.SetParent(go.transform, false);
            child.SetActive(i == 0);
        }
        return go;
    }

    static GameObject BuildMamason()
    {
        var go = new GameObject("Mamason");
        go.transform.position = new Vector3(-4 + 2 * (slot % 5), 6 - 2 * (slot / 5), 0);
        slot++;
        go.AddComponent<Collider2D>().size = Vector2.one;
        var mamason = go.AddComponent<Mamason>();
        for (int i = 0; i < 4; i++)
        {
            var dama = new GameObject("dama" + i);
            dama.transform.SetParent(go.transform, false);
            var body = new GameObject("body");
            body.transform.SetParent(dama.transform, false);
            body.AddComponent<Animator>();
            if (i == 0) mamason.frontDama = dama;
        }
        return go;
    }

    // The in-game screens: the HUD ("GamePlay"), the level-over panel ("GameOver") and the boxes,
    // with their view models on objects of their own, as binding sources.
    static void BuildScreens()
    {
        var canvas = new GameObject("Canvas");
        GameObject Panel(string name, string source)
        {
            var panel = new GameObject(name);
            panel.transform.SetParent(canvas.transform, false);
            panel.AddComponent<DataContext>().sourcePath = source;
            return panel;
        }
        var hud = Panel("InGamePanel", "InGameViewModel");
        var over = Panel("GameOverPanel", "LevelOverViewModel");
        var boxes = new[] { "ItemMessagebox", "FullMessagebox", "ClueMessagebox", "HelpMessagebox", "MenuMessagebox", "SettingMessagebox" }
            .Select(name => Panel(name, null)).ToArray();
        var screens = canvas.AddComponent<ScreenManagerEx>();
        screens.panels = new[] { hud, over }.Concat(boxes).ToArray();
        screens.screenStates = new[]
        {
            new ScreenManagerEx.ScreenState { name = ScreenStates.GamePlay, panels = new List<GameObject> { hud } },
            new ScreenManagerEx.ScreenState { name = ScreenStates.GameOver, panels = new List<GameObject> { over } },
        };
        screens.startState = ScreenStates.GamePlay;
        canvas.AddComponent<MessageBoxManager>().messageBoxList = boxes;

        var instances = new GameObject("InstanceManager").AddComponent<InstanceManager>();
        instances.inGameModel = new GameObject("InGameViewModel").AddComponent<InGameViewModel>();
        instances.levelOverViewModel = new GameObject("LevelOverViewModel").AddComponent<LevelOverViewModel>();
        instances.performance = new GameObject("Performance");
        instances.performance.SetActive(false);
        new GameObject("MenuBoxViewModel").AddComponent<MenuBoxViewModel>();
        new GameObject("ClueBoxViewModel").AddComponent<ClueBoxViewModel>();
        new GameObject("HelpBoxViewModel").AddComponent<HelpBoxViewModel>();
        new GameObject("GameSettingViewModel").AddComponent<GameSettingViewModel>();
        new GameObject("AdvertisementViewModel").AddComponent<AdvertisementViewModel>();
    }

    /// <summary>
    /// A click on the object: the mouse goes down on its screen point for a frame and is released.
    /// </summary>
    public static void Click(string objectName)
    {
        var point = ScreenPoint(Find(objectName));
        Input.SetMouse(point, true);
        EngineLoop.Step();
        Input.SetMouse(point, false);
        EngineLoop.Step();
    }

    /// <summary>
    /// Drops the bag item (by item name) on the object: press on the item, move onto the object, release.
    /// </summary>
    public static void Drag(string itemName, string targetName)
    {
        var from = ScreenPoint(Find(itemName + ItemManager.Suffix));
        var to = ScreenPoint(Find(targetName));
        Input.SetMouse(from, true);
        EngineLoop.Step();
        Input.SetMouse(to, true);
        EngineLoop.Step();
        Input.SetMouse(to, false);
        EngineLoop.Step();
    }

    // By name as typed, or capitalised as the scene names its objects.
    static GameObject Find(string name)
    {
        var go = GameObject.Find(name) ?? GameObject.Find(Capital(name));
        if (go == null) throw new InvalidOperationException("no object " + name);
        return go;
    }

    static Vector3 ScreenPoint(GameObject go)
    {
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }
}
