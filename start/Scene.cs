/*
 * Builds, as plain GameObjects with their fields set in code, the cameras, the UI under
 * UIRoot/Canvas, the player, the two cars, the map and the GameManager, and registers the prefabs
 * and assets kept in Resources. Each root is made inactive by Node, and its components are added
 * and set while it stays inactive; Load activates all roots together at its end, in one fixed
 * order. Prefabs are registered with Resources before they are activated. Ui, Label and Button
 * build on Node, putting a RectTransform first and, for buttons, adding the press wiring that
 * Host.Click fires.
 */
using Tween;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds what the scene and the Resources folder hold in the editor, with the
/// inspector values set, then activates the scene as loading it would. No art: sprites and clips
/// are blank placeholders.
/// </summary>
public static class Scene
{
    public static void Load()
    {
        // Layer 8 must be named before RegisterResources puts the Wall prefab child on
        // NameToLayer("Wall").
        LayerMask.layerNames[8] = "Wall";
        // Resources are filled before any scene object exists, so nothing can look for a prefab or
        // clip before it is there.
        RegisterResources();

        GameObject mainCamera = Node("Main Camera", null, typeof(Camera));
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(-7, 9, 0);
        mainCamera.transform.eulerAngles = new Vector3(50, 90, 0);
        GameObject uiCamera = Node("UI Camera", null, typeof(Camera));

        GameObject uiRoot = Node("UIRoot", null);
        GameObject canvas = Ui("Canvas", uiRoot);
        BuildMainUI(Ui("MainUI", canvas, typeof(MainUI)));
        // ResultUI is turned off before its children are built, and SetActive(false) on a child
        // persists, so it stays hidden when UIRoot is activated at the end.
        GameObject result = Ui("ResultUI", canvas, typeof(ResultUI));
        result.SetActive(false);
        BuildResultUI(result);

        GameObject player = Node("Player", null, typeof(BoxCollider), typeof(PlayerController));
        // A solid collider 0.6 by 1.6 by 0.6 centred at height 0.8, so its bottom rests at y = 0.
        Box(player, new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f), false);
        PlayerController controller = player.GetComponent<PlayerController>();
        // The actor and the box each get their own Animator, handed to the controller's separate
        // fields.
        controller.actor = Node("actor", player.transform, typeof(Animator)).transform;
        controller.Animator = controller.actor.GetComponent<Animator>();
        controller.box = Node("box", player.transform, typeof(Animator)).transform;
        controller.boxAni = controller.box.GetComponent<Animator>();
        controller.bag = Node("bag", player.transform).transform;
        controller.bag.localPosition = new Vector3(0, 2, 0);
        // These and the values below are the inspector settings, copied as numbers.
        controller.ObsScale = 0.5f;
        controller.ObsScaleTime = 0.3f;
        controller.ObsRotation = 180;
        controller.ObsRotationTime = 0.3f;
        controller.ObsPos = 1.5f;
        controller.ObsPosTime = 0.2f;
        controller.FlySpeed = 5;

        GameObject car = Node("PlayerCar", null, typeof(BoxCollider));
        car.tag = "PlayerCar";
        car.transform.position = new Vector3(-1.5f, 0, 0);
        // The car's collider is a trigger, so entering it raises trigger events instead of
        // blocking.
        Box(car, new Vector3(0, 0.6f, 0), new Vector3(2, 1.2f, 1.2f), true);
        // Each Drive call adds another TweenPosition, so the player car carries two: group 1
        // brings it from x = -20 to -1.5 in 1 s, group 2 takes it from -1.5 to -25 in 1.5 s.
        Drive(car, 1, new Vector3(-20, 0, 0), new Vector3(-1.5f, 0, 0), 1);
        Drive(car, 2, new Vector3(-1.5f, 0, 0), new Vector3(-25, 0, 0), 1.5f);

        GameObject policeCar = Node("PoliceCar", null);
        // The police car's single drive, group 0, is returned so the GameManager can be given it
        // directly.
        TweenPosition policeDrive = Drive(policeCar, 0, new Vector3(25, 0, -4), new Vector3(8, 0, -4), 1.5f);

        GameObject map = Node("Map", null, typeof(MapController));
        // One level, matching the single Lvl1 prefab that RegisterResources adds.
        map.GetComponent<MapController>().maxLevel = 1;
        // The curve rises past its end to 1.15 at 0.7 and settles at 1 at time 1.
        map.GetComponent<MapController>().AnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.15f), new Keyframe(1, 1));

        GameObject manager = Node("GameManager", null, typeof(GameManager));
        GameManager gameManager = manager.GetComponent<GameManager>();
        // References are set while every root is still inactive, before any component wakes.
        gameManager.uiCamera = uiCamera.GetComponent<Camera>();
        gameManager._camera = mainCamera.GetComponent<Camera>();
        gameManager.PoliceCar = policeDrive;
        gameManager.PlayerCar = car.transform;
        gameManager.player = controller;

        // The roots are activated one after another in this order, with the GameManager last.
        foreach (GameObject root in new[] { mainCamera, uiCamera, uiRoot, player, car, policeCar, map, manager })
        {
            root.SetActive(true);
        }
    }

    static void RegisterResources()
    {
        Resources.Add("circular", new Sprite { name = "circular" });
        // The clip names are the members of SoundName.
        foreach (string clip in new[] { "BGM", "BoxClicked_1", "BoxClicked_2" })
        {
            Resources.Add(clip, new AudioClip { name = clip });
        }

        // SectorDetect gets a shared material and two half-transparent colours: yellow for search,
        // red for normal, both with alpha 0.3.
        GameObject sector = Prefab("SectorDetect", typeof(MeshFilter), typeof(MeshRenderer), typeof(SectorDetect));
        SectorDetect detect = sector.GetComponent<SectorDetect>();
        detect.material = new Material { name = "Sector" };
        detect.searchColor = new Color(1, 1, 0, 0.3f);
        detect.normalColor = new Color(1, 0, 0, 0.3f);

        // RectTransform comes first so Node creates GoldItem with one; the item scales up from
        // half size in 0.3 s and its AutoDeSpawn time is 1.
        GameObject gold = Prefab("GoldItem", typeof(RectTransform), typeof(Text), typeof(TweenScale), typeof(TweenPosition), typeof(AutoDeSpawn));
        gold.GetComponent<TweenScale>().from = Vector3.one * 0.5f;
        gold.GetComponent<TweenScale>().duration = 0.3f;
        gold.GetComponent<AutoDeSpawn>().time = 1;

        GameObject level = Prefab("Lvl1", typeof(LevelItem));
        GameObject boxes = Node("Boxes", level.transform);
        // Ten 0.8-sized trigger boxes in a row along x, from local x = 2 to 11 at height 0.4;
        // their Trigger tag is what Host counts.
        for (int i = 0; i < 10; i++)
        {
            GameObject box = Node("box" + i, boxes.transform, typeof(BoxCollider));
            box.tag = "Trigger";
            box.transform.localPosition = new Vector3(2 + i, 0.4f, 0);
            Box(box, Vector3.zero, Vector3.one * 0.8f, true);
        }
        // The wall sits on the Wall layer named in Load, at local (6, 0.5, 7), between the row of
        // boxes at z = 0 and the patrol at z = 8.
        GameObject wall = Node("Wall", level.transform, typeof(BoxCollider));
        wall.tag = "Wall";
        wall.layer = LayerMask.NameToLayer("Wall");
        wall.transform.localPosition = new Vector3(6, 0.5f, 7);
        Box(wall, Vector3.zero, Vector3.one, true);

        GameObject point = Node("point", level.transform);
        // Three patrol points, made children p0 to p2 of the point object that the guard is given.
        Vector3[] waypoints = { new Vector3(2, 0, 8), new Vector3(10, 0, 8), new Vector3(10, 0, 11) };
        for (int i = 0; i < waypoints.Length; i++)
        {
            Node("p" + i, point.transform).transform.localPosition = waypoints[i];
        }
        GameObject guard = Node("Police", level.transform, typeof(Animator), typeof(LineRenderer), typeof(NavMeshAgent), typeof(Police));
        Police police = guard.GetComponent<Police>();
        police.point = point.transform;
        police.line = guard.GetComponent<LineRenderer>();
        police.agent = guard.GetComponent<NavMeshAgent>();
        // The guard's NavMeshAgent starts disabled; its speed is set anyway.
        police.agent.enabled = false;
        police.agent.speed = 3;
        police.Animator = guard.GetComponent<Animator>();
        police.Range = 5;
        police.Angle = 60;
        police.MoveSpeed = 1.5f;
        police.rotationSpeed = 5;
        // The alert sprite scales up from zero in 0.3 s on every enable; Host reads an active
        // sprite as an alerted guard.
        police.Sprite = Node("alert", guard.transform, typeof(SpriteRenderer), typeof(TweenScale));
        police.Sprite.transform.localPosition = new Vector3(0, 2.5f, 0);
        TweenScale alert = police.Sprite.GetComponent<TweenScale>();
        alert.TriggerType = TriggerType.OnEnable;
        alert.from = Vector3.zero;
        alert.duration = 0.3f;
    }

    static void BuildMainUI(GameObject main)
    {
        Label(main, "lblLevel");
        Label(Button(main, "btnStart"), "Text").text = "开始";
        Ui("picMask", main, typeof(Image));
        Ui("picFinger", main, typeof(Image));
        Label(Ui("GroupGold", main), "lblGold");
        GameObject slider = Ui("picSlider", main, typeof(Image));
        // The slider fill starts empty.
        Ui("picSliderValue", slider, typeof(Image)).GetComponent<Image>().fillAmount = 0;
        for (int i = 1; i <= 3; i++)
        {
            // Each star is an inner picStar under its own picStar1 to picStar3 holder, scaling up
            // from zero on every enable.
            TweenScale star = Ui("picStar", Ui("picStar" + i, slider), typeof(Image), typeof(TweenScale)).GetComponent<TweenScale>();
            star.TriggerType = TriggerType.OnEnable;
            star.from = Vector3.zero;
            star.duration = 0.3f;
        }
        // The settings group is a child of btnSetting, hidden at start, and pops up from zero in
        // 0.2 s each time it is shown.
        GameObject setting = Ui("GroupSetting", Button(main, "btnSetting"), typeof(TweenScale));
        setting.GetComponent<TweenScale>().TriggerType = TriggerType.OnEnable;
        setting.GetComponent<TweenScale>().from = Vector3.zero;
        setting.GetComponent<TweenScale>().duration = 0.2f;
        setting.SetActive(false);
        // btnV and btnS each hold an on and an off image.
        foreach (string name in new[] { "btnV", "btnS" })
        {
            GameObject toggle = Button(setting, name);
            Ui("on", toggle, typeof(Image));
            Ui("off", toggle, typeof(Image));
        }
        Label(Ui("GroupReward", main), "lblReward");
        GameObject rating = Ui("GroupResult", main);
        foreach (string name in new[] { "zhua", "wanmei", "piaoliang", "miss" })
        {
            Ui(name, rating, typeof(Image));
        }
        Button(main, "btnRestart");
    }

    static void BuildResultUI(GameObject result)
    {
        // Complete and Fail stay active themselves; they are hidden only through ResultUI being
        // off.
        GameObject complete = Ui("Complete", result);
        Label(Button(complete, "btnVideo"), "Text");
        Button(complete, "btnNext");
        Label(complete, "lblGold");
        GameObject title = Ui("GroupTitle", complete);
        Label(title, "lblLevel");
        Label(title, "lblText");
        GameObject stars = Ui("GroupStar", complete);
        for (int i = 1; i <= 3; i++)
        {
            Ui("star", Ui("picStar" + i, stars), typeof(Image));
        }
        GameObject fail = Ui("Fail", result);
        Button(fail, "btnRestart");
        Button(fail, "btnJump");
        Label(Ui("GroupTitle", fail), "lblText");
    }

    /// <summary>
    /// A scene root is made inactive until the whole scene is built; a child takes its parent's
    /// state. Components are added after that, so nothing wakes early.
    /// </summary>
    static GameObject Node(string name, Transform parent, params System.Type[] components)
    {
        // A RectTransform counts only as the first type; anywhere in the list it is skipped by the
        // loop below instead of added.
        bool rect = components.Length > 0 && components[0] == typeof(RectTransform);
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            // worldPositionStays false keeps the local values a child is given afterwards as set.
            go.transform.SetParent(parent, false);
        }
        foreach (System.Type type in components)
        {
            if (type != typeof(RectTransform))
            {
                go.AddComponent(type);
            }
        }
        return go;
    }

    /// <summary>
    /// What the Resources folder holds: registered before it is activated, so it never wakes.
    /// </summary>
    static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject go = Node(name, null, components);
        Resources.Add(name, go);
        go.SetActive(true);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, params System.Type[] components)
    {
        // RectTransform is put first so Node creates the object with one: Ui("lblGold", group,
        // typeof(Text)) becomes Node with [RectTransform, Text].
        System.Type[] types = new System.Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        // A null parent makes the UI object an inactive root.
        return Node(name, parent == null ? null : parent.transform, types);
    }

    static Text Label(GameObject parent, string name)
    {
        // The Text is returned so a caller can set its text, as BuildMainUI does for the start
        // button.
        return Ui(name, parent, typeof(Text)).GetComponent<Text>();
    }

    /// <summary>
    /// A button with press feedback, its EventTrigger wired to ButtonPress as in the inspector.
    /// </summary>
    static GameObject Button(GameObject parent, string name)
    {
        GameObject go = Ui(name, parent, typeof(Image), typeof(Button), typeof(EventTrigger), typeof(ButtonPress));
        ButtonPress press = go.GetComponent<ButtonPress>();
        press.buttonState = new ButtonState { isOps = true };
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        // Pointer down and pointer up entries call ButtonPress; these are what Host.Click fires
        // through the trigger before the click.
        EventTrigger.Entry down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        down.callback.AddListener(data => press.OnPointerDown());
        EventTrigger.Entry up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
        up.callback.AddListener(data => press.OnPointerUp());
        trigger.triggers.Add(down);
        trigger.triggers.Add(up);
        return go;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger)
    {
        // The BoxCollider must already be on the object, as each caller lists it in its Node or
        // Prefab types.
        BoxCollider box = go.GetComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
    }

    static TweenPosition Drive(GameObject go, int group, Vector3 from, Vector3 to, float duration)
    {
        // A new component on every call, so one object can carry several drives, told apart only
        // by their TriggerGroup.
        TweenPosition drive = go.AddComponent<TweenPosition>();
        drive.TriggerGroup = group;
        drive.isWorld = true;
        drive.from = from;
        drive.to = to;
        drive.duration = duration;
        return drive;
    }
}
