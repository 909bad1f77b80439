// The scenes, built in code as the editor would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code when the host loads it, and records which action each
/// tappable button runs. Every play scene is rebuilt from the current Layout and CharacterCell.
/// </summary>
public class Scenes
{
    /// <summary>
    /// One block cell of the play layout, with its kind and surface axis.
    /// </summary>
    public class BlockSpec
    {
        public Vector3 Cell;
        public string Kind;     // "", "wall", "goal" or "surface"
        public Vector3 Axis;    // _changeSurface of a surface block
    }

    /// <summary>
    /// Play scenes are Stage1 to Stage35. The stage select builds one more button, StageButton0.
    /// </summary>
    public const int StageCount = 35;

    /// <summary>
    /// Shared by all play scenes and read each time one is built, so "block" commands take effect
    /// at the next load.
    /// </summary>
    public readonly List<BlockSpec> Layout = new List<BlockSpec>();
    /// <summary>
    /// One cell above the origin until a "character" command changes it.
    /// </summary>
    public Vector3 CharacterCell = new Vector3(0f, 1f, 0f);
    public readonly List<string> Names = new List<string>();

    /// <summary>
    /// Button actions keyed by scene name. Begin replaces a scene's entry on every build, so
    /// actions always point at the objects of the latest build.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, Action>> _buttons = new Dictionary<string, Dictionary<string, Action>>();
    /// <summary>
    /// The action dictionary of the scene being built. Begin must run before Common or any Tap call
    /// writes into it.
    /// </summary>
    private Dictionary<string, Action> _taps;
    private GameObject _fadePanel;
    /// <summary>
    /// Set by Common for the scene builder that called it. Builders copy them to locals before
    /// making lambdas, because later builds overwrite these fields.
    /// </summary>
    private GameObject _seObject;

    public void Register()
    {
        Add("StartScene", BuildStart);
        Add("StageChooseScene", BuildStageChoose);
        for (int i = 1; i <= StageCount; i++)
        {
            string name = "Stage" + i;
            // name is declared inside the loop body, so each lambda captures its own "StageN".
            Add(name, () => BuildPlay(name));
        }
    }

    private void Add(string name, Action build)
    {
        // Names keeps each scene once, while EngineHost.RegisterScene is still called on every
        // Add.
        if (!Names.Contains(name))
        {
            Names.Add(name);
        }
        EngineHost.RegisterScene(name, build);
    }

    // What each tappable button of the scene does; null for an unknown scene.
    public IReadOnlyDictionary<string, Action> ButtonsOf(string scene)
    {
        Dictionary<string, Action> taps;
        // A null scene gives null here rather than reaching TryGetValue, which does not accept a
        // null key.
        return scene != null && _buttons.TryGetValue(scene, out taps) ? taps : null;
    }

    public void AddBlock(Vector3 cell, string kind, Vector3 axis)
    {
        // A later block on an equal cell replaces the earlier one, so each cell holds at most one
        // spec. A null kind is stored as "".
        Layout.RemoveAll(b => b.Cell == cell);
        Layout.Add(new BlockSpec { Cell = cell, Kind = kind ?? "", Axis = axis });
    }

    public static string BlockName(Vector3 cell)
    {
        // Formats each component with the invariant culture: cell (1, 0, -2.5) gives
        // "Block_1_0_-2.5".
        return "Block_" + Num(cell.x) + "_" + Num(cell.y) + "_" + Num(cell.z);
    }

    private static string Num(float f)
    {
        return f.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    // ---- small builders ----

    private static GameObject Obj(string name, GameObject parent = null, Vector3 local = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
            // local applies only with a parent. A root object stays where the GameObject
            // constructor puts it.
            go.transform.localPosition = local;
        }
        return go;
    }

    private static GameObject Img(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        // An inactive button is not found by GameObject.Find, so Commands.Click reports it as not
        // active until a script shows it.
        go.SetActive(active);
        return go;
    }

    private static Sprite Spr(string name)
    {
        return new Sprite { name = name };
    }

    private static void Audio(GameObject go, params string[] clips)
    {
        foreach (string c in clips)
        {
            // Adds one AudioSource per clip, in the order given, each with a named clip.
            go.AddComponent<AudioSource>().clip = new AudioClip { name = c };
        }
    }

    private static GameObject Checker(string name, GameObject parent, Vector3 local)
    {
        GameObject go = Obj(name, parent, local);
        BoxCollider box = go.AddComponent<BoxCollider>();
        // A half-size trigger box. The kinematic Rigidbody lets trigger events fire without
        // physics moving the checker.
        box.size = Vector3.one * 0.5f;
        box.isTrigger = true;
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<GetStageBlock>();
        return go;
    }

    private static string Letter(int d, string plus, string minus)
    {
        // Maps a direction to a name letter: Letter(1, "X", "x") gives "X", -1 gives "x" and 0
        // gives "".
        return d > 0 ? plus : d < 0 ? minus : "";
    }

    private void Tap(string name, Action action)
    {
        _taps[name] = action;
    }

    private void Begin(string scene)
    {
        _taps = new Dictionary<string, Action>();
        _buttons[scene] = _taps;
    }

    // FadePanel, SEObject and BGM with its SoundButton: in every scene.
    private void Common(int sceneType)
    {
        _fadePanel = Img("FadePanel");
        // The fade panel starts opaque black, with alpha 1.
        _fadePanel.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        _fadePanel.AddComponent<FadeScript>()._fadeSpeed = 1f;

        _seObject = Obj("SEObject");
        _seObject.AddComponent<SoundEffectScript>();
        Audio(_seObject, "se_button", "se_option", "se_clear", "se_start");

        GameObject bgm = Obj("BGM");
        SoundScript sound = bgm.AddComponent<SoundScript>();
        Audio(bgm, "bgm_start", "bgm_choose", "bgm_play");
        // Builders pass 0 for the start scene, 1 for stage choose and 2 for play scenes.
        sound._nowSceneType = sceneType;
        sound._soundOnImage = Spr("sound_on");
        sound._soundOffImage = Spr("sound_off");
        sound._soudButton = Img("SoundButton");
        Tap("SoundButton", () => sound.SoundButton());
    }

    // ---- the scenes ----

    public void BuildStart()
    {
        Begin("StartScene");
        Common(0);
        // Locals, so these lambdas keep this scene's objects even after another build changes the
        // fields.
        GameObject fade = _fadePanel;
        GameObject se = _seObject;

        GameObject start = Img("StartButton");
        start.AddComponent<FadeScript>()._fadeSpeed = 1f;
        start.AddComponent<StartButtonAction>();
        Tap("StartButton", () =>
        {
            se.GetComponent<SoundEffectScript>().SoundEffectButton(3);
            fade.GetComponent<FadeScript>().fadeOutReplacescene("StageChooseScene");
        });

        GameObject option = Img("OptionButton");
        StartSceneOptionScript options = option.AddComponent<StartSceneOptionScript>();
        // Back and Menu start hidden, so tapping them is refused until OptionButton shows them.
        options._optionButtons = new[] { Img("BackButton", null, false), Img("MenuButton", null, false) };
        Tap("OptionButton", () => options.OptionButton());
        Tap("BackButton", () => options.BackButton());
        Tap("MenuButton", () => options.MenuButton("StageChooseScene"));

        GameObject menu = Obj("MenuManager");
        menu.AddComponent<StageListManager>();
        menu.AddComponent<StartOptions>();
        ShowPanels panels = menu.AddComponent<ShowPanels>();
        panels.panels = new[] { Img("MenuPanel") };
        panels.toPauseButton = Img("PauseButton", null, false);
    }

    public void BuildStageChoose()
    {
        Begin("StageChooseScene");
        Common(1);

        GameObject select = Obj("StageSelect");
        StageSelect stageSelect = select.AddComponent<StageSelect>();
        select.AddComponent<LoadScript>();
        select.AddComponent<selectCubeImage>()._cubeImage = new[] { Spr("cube_open"), Spr("cube_gate"), Spr("cube_lock"), Spr("cube_cleared") };
        select.AddComponent<SaveLoad>();

        // StageCount + 1 slots, indices 0 to 35.
        stageSelect._stageButton = new GameObject[StageCount + 1];
        for (int i = 0; i <= StageCount; i++)
        {
            // A copy of i per iteration, because all lambdas would otherwise share the single loop
            // variable and see its final value.
            int n = i;
            GameObject button = Img("StageButton" + i);
            // Each button gets a Text child, which Commands.Show skips as a child of a stage
            // button.
            Obj("Text", button).AddComponent<Text>();
            stageSelect._stageButton[i] = button;
            Tap(button.name, () => stageSelect.StageButtonPush(n));
        }
        stageSelect._fadePanel = _fadePanel;
        stageSelect._scrollVar = Obj("Scrollbar").AddComponent<Scrollbar>();
    }

    public void BuildPlay(string scene)
    {
        Begin(scene);
        Common(2);
        GameObject fade = _fadePanel;

        // Blocks first, each with its corners and neighbour checkers.
        GameObject surface = EngineHost.CreatePrefab("Surface");
        // min and max start from the first cell, so an empty layout leaves both at zero and the
        // centre at the origin.
        Vector3 min = Vector3.zero, max = Vector3.zero;
        for (int i = 0; i < Layout.Count; i++)
        {
            BlockSpec s = Layout[i];
            min = i == 0 ? s.Cell : new Vector3(Mathf.Min(min.x, s.Cell.x), Mathf.Min(min.y, s.Cell.y), Mathf.Min(min.z, s.Cell.z));
            max = i == 0 ? s.Cell : new Vector3(Mathf.Max(max.x, s.Cell.x), Mathf.Max(max.y, s.Cell.y), Mathf.Max(max.z, s.Cell.z));
            // Blocks are made in Layout order.
            GameObject block = Block(s, surface);
            if (s.Kind == "goal")
            {
                // Small spheres on the goal and the cube, so the spinning goal is touched as the
                // cube arrives on its cell (a sphere under a block would be switched off).
                GameObject goal = Obj("Goal");
                // The goal's sphere sits one cell above its block, where the cube stands on
                // arrival.
                goal.transform.position = s.Cell + Vector3.up;
                SphereCollider sphere = goal.AddComponent<SphereCollider>();
                sphere.radius = 0.02f;
                sphere.isTrigger = true;
                goal.AddComponent<Goal>();
                goal.AddComponent<SaveScript>();
            }
        }
        // Centre of the layout's bounding box: blocks at (0, 0, 0) and (2, 0, 4) give (1, 0, 2).
        Vector3 centre = (min + max) * 0.5f;

        GameObject cameraCenter = Obj("CameraCenter");
        cameraCenter.transform.position = centre;

        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // Rotating (0, 0, -12) by 30 degrees about x gives (0, 6, -10.39): the camera sits 6 units
        // above and about 10.4 behind the centre, and LookAt-style rotation faces it.
        cam.transform.position = centre + Quaternion.Euler(30f, 0f, 0f) * new Vector3(0f, 0f, -12f);
        cam.transform.rotation = Quaternion.LookRotation(centre - cam.transform.position);
        cam.AddComponent<RenriNia.CameraController2>()._cameraCenter = cameraCenter;

        GameObject conection = Obj("StageBlockConection");
        StageBlockConection links = conection.AddComponent<StageBlockConection>();
        links._mainCamera = cam;
        links._cameraCenter = cameraCenter;

        GameObject colorSet = Obj("ColorSet");
        // One Standard material per ColorMaterialNumber name, in enum order, named after that
        // entry.
        string[] colours = Enum.GetNames(typeof(ColorSet.ColorMaterialNumber));
        Material[] materials = new Material[colours.Length];
        for (int i = 0; i < colours.Length; i++)
        {
            materials[i] = new Material(Shader.Find("Standard")) { name = colours[i] };
        }
        colorSet.AddComponent<ColorSet>()._colorMaterials = materials;

        // The character needs the link object, colour set and camera centre, so it is built after
        // all three.
        Character(conection, colorSet, cameraCenter);

        // Play buttons, then the clear panel that hides them.
        GameObject stop = Img("StopButton");
        stop.transform.position = new Vector3(700f, 50f, 0f);
        GameObject speed = Img("SpeedButton");
        GameObject option = Img("OptionButton");
        GameObject back = Img("BackButton", null, false);
        GameObject menu = Img("MenuButton", null, false);
        GameObject retry = Img("RetryButton", null, false);
        GameObject number = Obj("StageNumber");
        number.AddComponent<OptionStageNumber>();
        Obj("Text", number).AddComponent<Text>();
        // The stage number, like Back, Menu and Retry, starts hidden until OptionButton shows it.
        number.SetActive(false);

        GameObject play = Obj("PlayButtons");
        PlaySceneButtonAction action = play.AddComponent<PlaySceneButtonAction>();
        action._stopButton = stop;
        action._speedButton = speed;
        action._move1 = Spr("move1");
        action._move1_5 = Spr("move1_5");
        action._move2 = Spr("move2");
        action._stopImage = Spr("stop");
        action._startImage = Spr("start");
        // The option buttons are made before PlaySceneButtonAction so it can be handed all four.
        action._optionButtons = new[] { back, menu, retry, number };
        Tap("StopButton", () => action.StopButton());
        Tap("SpeedButton", () => action.SpeedButton());
        Tap("OptionButton", () => action.OptionButton());
        Tap("BackButton", () => action.BackButton());
        Tap("MenuButton", () => action.MenuButton("StageChooseScene"));
        Tap("RetryButton", () => action.Retry());

        // Built after the play buttons so it can be given the stop, speed and option buttons to
        // hide.
        GameObject clearPanel = Img("ClearPanel");
        ClearPanelScript clear = clearPanel.AddComponent<ClearPanelScript>();
        GameObject clearImage = Img("ClearImage", clearPanel);
        FadeImageScript fadeImage = clearImage.AddComponent<FadeImageScript>();
        fadeImage._fadeSpeed = 1f;
        clear._clearImage = clearImage;
        clear._stopButton = stop;
        clear._speedButton = speed;
        clear._option2Button = option;
        string[] clearButtons = { "HomeButton", "NextButton" };
        foreach (string name in clearButtons)
        {
            GameObject button = Img(name, clearPanel);
            ClearButtonScript script = button.AddComponent<ClearButtonScript>();
            script._fadepanel = fade;
            script._fadeSpeed = 1f;
            // Home and Next start hidden. fadeImage holds both, which links them to the clear
            // image.
            button.SetActive(false);
            if (name == "HomeButton")
            {
                fadeImage._fadeHome = button;
                Tap(name, () => script.homeButtonPush());
            }
            else
            {
                fadeImage._fadeNext = button;
                Tap(name, () => script.nextStageButtonPush());
            }
        }

        GameObject tutorial = Img("TutorialPanel");
        GameObject finger = Img("Finger", tutorial);
        finger.transform.position = new Vector3(400f, 300f, 0f);
        Tutorealscript tutor = tutorial.AddComponent<Tutorealscript>();
        tutor._finger = finger;
        tutor._startButton = stop;
        tutor._tutorealPanel = tutorial;
        // Uses the same stop button as the play controls for its start button.
        tutor._moveSpeed = 300;
        Tap("TutorialPanel", () => tutor.SetNonActive());

        UICreate ui = Obj("UICreate").AddComponent<UICreate>();
        ui._canvasPre = EngineHost.CreatePrefab("Canvas");
        ui._eventSystemPre = EngineHost.CreatePrefab("EventSystem");
    }

    private static GameObject Block(BlockSpec s, GameObject surface)
    {
        // The object's name is taken from the cell, as BlockName shows.
        GameObject block = Obj(BlockName(s.Cell));
        block.transform.position = s.Cell;
        // Wall blocks are tagged IsWall; every other kind is tagged StageBlock.
        block.tag = s.Kind == "wall" ? "IsWall" : "StageBlock";
        block.AddComponent<BoxCollider>().size = Vector3.one;
        block.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        StageBlockInfomation info = block.AddComponent<StageBlockInfomation>();
        info._isWallBlock = s.Kind == "wall";
        info._isGoalBlock = s.Kind == "goal";
        info._isSurfaceBlock = s.Kind == "surface";
        info._changeSurface = s.Axis;
        info._surfacePrefab = surface;
        // Visits the 27 offsets of a 3 x 3 x 3 cube around the block. The centre gives an empty
        // name and is skipped, leaving 26 neighbour checkers. Only the 8 offsets with all three
        // letters also get a corner vertex. For x = 1, y = -1, z = 1, the name is "XyZ", the
        // vertex sits at (0.5, -0.5, 0.5) and the checker at (1, -1, 1).
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                for (int z = -1; z <= 1; z++)
                {
                    string n = Letter(x, "X", "x") + Letter(y, "Y", "y") + Letter(z, "Z", "z");
                    Vector3 d = new Vector3(x, y, z);
                    if (n.Length == 3)
                    {
                        Obj("BlockVertex_" + n, block, d * 0.5f);
                    }
                    if (n.Length > 0)
                    {
                        Checker("BlockNearChecker_" + n, block, d);
                    }
                }
            }
        }
        return block;
    }

    private void Character(GameObject conection, GameObject colorSet, GameObject cameraCenter)
    {
        GameObject character = Obj("Character");
        character.transform.position = CharacterCell;
        character.tag = "Character";
        character.AddComponent<SphereCollider>().radius = 0.02f;
        CharacterInfomation info = character.AddComponent<CharacterInfomation>();
        info._stageBlockConectionObject = conection;
        info._colorSetObject = colorSet;
        info._cameraCenter = cameraCenter;
        // The names use Letter's scheme for the offsets in cells, so "yX" is (1, -1, 0): ahead,
        // above, below, and the four cells diagonally below.
        string[] names = { "Z", "Y", "y", "yX", "yx", "yZ", "yz" };
        Vector3[] cells = { Vector3.forward, Vector3.up, Vector3.down, new Vector3(1f, -1f, 0f), new Vector3(-1f, -1f, 0f), new Vector3(0f, -1f, 1f), new Vector3(0f, -1f, -1f) };
        for (int i = 0; i < names.Length; i++)
        {
            Checker("CharacterCheck_" + names[i], character, cells[i]);
        }
        // The visible cube is a child with its own Standard material, separate from the
        // character's collider.
        Obj("Cube", character).AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
    }
}
