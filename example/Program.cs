// The example host does the engine's part: it builds in code the objects that the game's scene
// would hold, starts them, runs frames, takes the player's taps and swipes as typed commands and
// prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Holds the canvas of the current scene, so that the next Build can destroy it before building
    /// its replacement.
    /// </summary>
    static GameObject root;
    /// <summary>
    /// Each swipe word gives the pointer offset that a drag adds between its start and its end: 100
    /// units along one axis, with +y meaning up.
    /// </summary>
    static Dictionary<string, Vector3> dragWays = new Dictionary<string, Vector3>
    {
        { "up", new Vector3(0, 100) }, { "down", new Vector3(0, -100) }, { "left", new Vector3(-100, 0) }, { "right", new Vector3(100, 0) },
    };

    /// <summary>
    /// Builds the scene, replacing the one before, and starts it as Unity would: Awake and
    /// OnEnable, then Start in a first frame.
    /// </summary>
    public static GameManager Build(bool isEditMode, int width, int height)
    {
        // A second Build destroys the old canvas first. The stub's Destroy removes the old
        // behaviours from the frame loop and stops their coroutines, so only the new scene gets
        // Start, Update and coroutine steps.
        if (root != null)
        {
            GameObject.Destroy(root);
        }
        // The screen size is set before the canvas is activated, so the behaviours can already
        // read it when they wake and start. The tests expect matchWidthOrHeight to be 0 for
        // 1080x1920 and 1 for 1920x1080.
        Screen.width = width;
        Screen.height = height;
        root = new GameObject("Canvas");
        // The root stays inactive while it is wired up. AddComponent then calls no Awake or
        // OnEnable until every field below is assigned.
        root.SetActive(false);
        var gameManager = root.AddComponent<GameManager>();
        gameManager.isEditMode = isEditMode;
        gameManager.canvasScaler = root.AddComponent<CanvasScaler>();
        // The sound manager gets its audio source and both clips here, before anything can play.
        // The clip names are what the stub's AudioSource prints.
        var soundManager = gameManager.soundManager = root.AddComponent<SoundManager>();
        soundManager.audioSource = root.AddComponent<AudioSource>();
        soundManager.successAudio = new AudioClip { name = "successAudio" };
        soundManager.buttonAudio = new AudioClip { name = "buttonAudio" };
        // The prefabs lie under an inactive object out of the scene, for Instantiate to copy.
        var prefabs = Child("Prefabs", null, false);

        // All three panels are created inactive. The tests expect the start panel to be showing
        // once Build returns.
        var startPanel = gameManager.startPanel = Child("StartPanel", root, false).AddComponent<StartPanel>();
        // The level buttons end up as children of this grid. Do and Show take level N to be grid
        // child N-1.
        startPanel.grid = Child("Grid", startPanel.gameObject).AddComponent<GridLayoutGroup>();
        startPanel.grid.cellSize = new Vector2(200, 200);
        startPanel.grid.spacing = new Vector2(30, 30);
        startPanel.passLevlText = Text("PassLevlText", startPanel.gameObject);
        // The item's image and text fields point inside the prefab. When the stub's Instantiate
        // copies it, those fields are redirected to the copy's own image and text.
        var preLevelItem = Child("PreLevelItem", prefabs).AddComponent<PreLevelItem>();
        preLevelItem.levelBkImage = preLevelItem.gameObject.AddComponent<Image>();
        preLevelItem.levelText = Text("LevelText", preLevelItem.gameObject);
        startPanel.preLevelItem = preLevelItem.gameObject;

        var gamePanel = gameManager.gamePanel = Child("GamePanel", root, false).AddComponent<GamePanel>();
        // The flag starts hidden, and Show prints "[sound off]" only while it is active in the
        // hierarchy.
        gamePanel.closeSoundFlg = Child("CloseSoundFlg", gamePanel.gameObject, false);
        gamePanel.currentLevelText = Text("CurrentLevelText", gamePanel.gameObject);
        gamePanel.caoZuoRoot = Child("CaoZuoRoot", gamePanel.gameObject).transform;
        gamePanel.saveGuanKaButtonGo = Child("SaveGuanKaButton", gamePanel.gameObject);
        // The hint finger sits under a ZhiDao object that starts inactive. The finger counts as
        // shown only once ZhiDao is activated as well.
        gamePanel.zhiDaoShouZhi = Child("ZhiDaoShouZhi", Child("ZhiDao", gamePanel.gameObject, false)).transform;
        var preDiBanItem = Child("PreDiBanItem", prefabs).AddComponent<PreDiBanItem>();
        preDiBanItem.diBanText = Text("DiBanText", preDiBanItem.gameObject);
        gamePanel.preDiBanItem = preDiBanItem.gameObject;
        var preKuaiItem = Child("PreKuaiItem", prefabs).AddComponent<PreKuaiItem>();
        preKuaiItem.kuaiImage = preKuaiItem.gameObject.AddComponent<Image>();
        preKuaiItem.kuaiText = Text("KuaiText", preKuaiItem.gameObject);
        gamePanel.preKuaiItem = preKuaiItem.gameObject;

        var endPanel = gameManager.endPanel = Child("EndPanel", root, false).AddComponent<EndPanel>();
        endPanel.yongShiText = Text("YongShiText", endPanel.gameObject);
        endPanel.nextLevelButtonGo = Child("NextLevelButton", endPanel.gameObject);
        endPanel.chongZhiButtonGo = Child("ChongZhiButton", endPanel.gameObject);

        // The prompt text hangs directly off the canvas, so it can show over any panel. Show
        // prints it only while it is active.
        gameManager.promptText = Text("PromptText", root);
        gameManager.promptText.gameObject.SetActive(false);

        // Activating the canvas gives Awake and OnEnable to every behaviour under it that is
        // active. The prefabs are outside this tree, so they stay asleep. The frame of length 0
        // that follows then calls Start without moving Time.time.
        root.SetActive(true);
        MonoBehaviour.RunFrame(0);
        return gameManager;
    }

    /// <summary>
    /// With a null parent the object stays at the top of the scene. When active is false the object
    /// is created inactive, and so is everything later put under it.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.parent = parent?.transform;
        return go;
    }

    static Text Text(string name, GameObject parent)
    {
        return Child(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// Makes the tap or swipe that the command names. It returns a line to print, or null.
    /// </summary>
    public static string Do(string command)
    {
        // Each command looks up the panels afresh through the game's static manager instance. A
        // Build must therefore have run before Do.
        var gameManager = GameManager.gameManagerInsta;
        var gamePanel = gameManager.gamePanel;
        var endPanel = gameManager.endPanel;
        // A command that is empty or only spaces leaves no words, so words[0] throws
        // IndexOutOfRangeException. Main catches that, though it skips blank lines before calling
        // Do.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each command pairs the object that must be on screen with the handler to call. For home,
        // sound, restart and menu, that object is the whole panel, so only the panel's visibility
        // is checked.
        var buttons = new Dictionary<string, (GameObject, Action)>
        {
            { "home", (gamePanel.gameObject, gamePanel.OnHomeButtonClick) },
            { "sound", (gamePanel.gameObject, gamePanel.OnSoundClick) },
            { "save", (gamePanel.saveGuanKaButtonGo, gamePanel.OnSaveGuanKaButtonClick) },
            { "restart", (endPanel.gameObject, endPanel.OnRestartButtonClick) },
            { "next", (endPanel.nextLevelButtonGo, endPanel.OnNextLevelButtonClick) },
            { "menu", (endPanel.gameObject, endPanel.OnFanHuiZhuYeClick) },
            { "reset", (endPanel.chongZhiButtonGo, endPanel.OnChongZhiJinDuClick) },
        };
        GameObject button;
        Action tap;
        switch (words[0])
        {
            case "level":
                var grid = gameManager.startPanel.grid.transform;
                // A word that is not a number throws FormatException, and a missing word throws
                // IndexOutOfRangeException. Main turns both into the usage line.
                int level = int.Parse(words[1]);
                // A level outside 1 to childCount, such as 0 or 101 when there are 100 buttons,
                // gives a null button. The visibility check then answers "not on screen" before
                // tap could run.
                button = level >= 1 && level <= grid.childCount ? grid.GetChild(level - 1).gameObject : null;
                tap = () => button.GetComponent<PreLevelItem>().OnLevelClick();
                break;
            case "drag":
                // The cell number is parsed inside the search, once for each block it checks. No
                // matching block gives a null button, which reports "not on screen".
                var kuaiItem = gamePanel.kuaiItemList.Find(item => item.currentPosition == int.Parse(words[1]));
                // A direction other than up, down, left or right throws KeyNotFoundException,
                // which Main reports with the usage line.
                var way = dragWays[words[2]];
                button = kuaiItem?.gameObject;
                tap = () =>
                {
                    // The drag is made by moving the pointer between the two handler calls. It
                    // starts at the centre of the screen and ends 100 units away in the named
                    // direction.
                    Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
                    kuaiItem.OnStartDrag();
                    Input.mousePosition = Input.mousePosition + way;
                    kuaiItem.OnEndDrag();
                };
                break;
            case "wait":
                // Time advances in frames of 0.02 s, and the last frame takes whatever is left.
                // For "wait 0.05" that is 0.02, 0.02, then about 0.01. A zero or negative wait
                // runs no frame, and no tap or extra frame follows.
                for (float left = float.Parse(words[1]); left > 0; left -= 0.02f)
                {
                    MonoBehaviour.RunFrame(Math.Min(left, 0.02f));
                }
                return null;
            default:
                if (!buttons.TryGetValue(words[0], out var entry))
                {
                    return "unknown command: " + command;
                }
                (button, tap) = entry;
                break;
        }

        // The end panel lies over the game panel, so nothing on the game panel can be reached.
        bool covered = false;
        // Walks from the button up through its ancestors. The button counts as covered when the
        // game panel is among them, itself included, while the end panel's own active flag is set.
        for (var parent = button?.transform; parent != null; parent = parent.parent)
        {
            covered |= parent == gamePanel.transform && endPanel.gameObject.activeSelf;
        }
        // activeInHierarchy is false when any ancestor is inactive. A button under a hidden panel
        // therefore cannot be tapped.
        if (button == null || !button.activeInHierarchy || covered)
        {
            return command + ": not on screen";
        }
        tap();
        // A frame of no length follows, so that what the tap started is drawn.
        MonoBehaviour.RunFrame(0);
        return null;
    }

    /// <summary>
    /// What the screen shows, read from the objects as a renderer would.
    /// </summary>
    public static string Show()
    {
        var gameManager = GameManager.gameManagerInsta;
        var screen = new StringBuilder();
        var startPanel = gameManager.startPanel;
        // Each panel is printed only while it is active in the hierarchy, so several panels can
        // appear together.
        if (startPanel.gameObject.activeInHierarchy)
        {
            screen.AppendLine("== levels, passed " + startPanel.passLevlText.text);
            var grid = startPanel.grid.transform;
            for (int i = 0; i < grid.childCount; i++)
            {
                var item = grid.GetChild(i).GetComponent<PreLevelItem>();
                // Each level shows its padded text and its background colour. A line ends after
                // every fourth item (i = 3, 7, 11, ...).
                screen.Append(item.levelText.text.PadLeft(4) + " " + Hex(item.levelBkImage.color) + (i % 4 == 3 ? "\n" : " "));
            }
        }

        var gamePanel = gameManager.gamePanel;
        if (gamePanel.gameObject.activeInHierarchy)
        {
            screen.AppendLine("== " + gamePanel.currentLevelText.text + (gamePanel.closeSoundFlg.activeInHierarchy ? "  [sound off]" : "")
                + (gamePanel.zhiDaoShouZhi.gameObject.activeInHierarchy ? "  [hint: drag left]" : "")
                + (gamePanel.saveGuanKaButtonGo.activeInHierarchy ? "  [save]" : ""));
            // Floor tiles show [number], blocks their number and colour; a cell with no floor is blank.
            var cells = new Dictionary<(int, int), string>();
            for (int i = 0; i < gamePanel.caoZuoRoot.childCount; i++)
            {
                var item = gamePanel.caoZuoRoot.GetChild(i);
                // The row comes from the downward distance and the column from the rightward one,
                // both counted in floor tiles and rounded. Say diBanSize were 200: localPosition
                // (400, -200) lands in row 1, column 2, and a block halfway through a move snaps
                // to the nearest cell.
                var cell = ((int)Math.Round(-item.localPosition.y / gamePanel.diBanSize), (int)Math.Round(item.localPosition.x / gamePanel.diBanSize));
                var kuaiItem = item.GetComponent<PreKuaiItem>();
                // A later child overwrites an earlier one in the same cell. A block placed after
                // its floor tile therefore replaces the floor tile's text. Any child without a
                // block is read as a floor tile.
                cells[cell] = kuaiItem != null ? kuaiItem.kuaiText.text + Hex(kuaiItem.kuaiImage.color) : "[" + item.GetComponent<PreDiBanItem>().diBanText.text.PadLeft(2) + "]";
            }
            // The grid runs from row 0 and column 0 up to the largest index used. Cells that
            // nothing occupies print as 9 spaces.
            for (int hang = 0; hang <= cells.Keys.Max(cell => cell.Item1); hang++)
            {
                for (int lie = 0; lie <= cells.Keys.Max(cell => cell.Item2); lie++)
                {
                    screen.Append((cells.TryGetValue((hang, lie), out var text) ? text : "").PadRight(9));
                }
                screen.AppendLine();
            }
        }

        var endPanel = gameManager.endPanel;
        if (endPanel.gameObject.activeInHierarchy)
        {
            // Restart and menu are always listed, because their button object is the end panel
            // itself. Next and reset appear only while their own objects are active.
            screen.AppendLine("== end: " + endPanel.yongShiText.text + "  [restart] [menu]" + (endPanel.nextLevelButtonGo.activeInHierarchy ? " [next]" : "")
                + (endPanel.chongZhiButtonGo.activeInHierarchy ? " [reset]" : ""));
        }
        if (gameManager.promptText.gameObject.activeInHierarchy)
        {
            screen.AppendLine("prompt: " + gameManager.promptText.text + " " + Hex(gameManager.promptText.color));
        }
        return screen.ToString();
    }

    static string Hex(Color color)
    {
        // Each of r, g and b (0 to 1) is scaled to 0 to 255, rounded, and written as two hex
        // digits; alpha is dropped. For example, (1, 0, 0) gives #FF0000.
        return "#" + string.Concat(new[] { color.r, color.g, color.b }.Select(part => ((int)Math.Round(part * 255)).ToString("X2")));
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        int width = 1080;
        int height = 1920;
        // The "--screen" option takes the following argument as WIDTHxHEIGHT, for example
        // "--screen 1920x1080". Without it the screen is 1080x1920.
        int screenArg = Array.IndexOf(args, "--screen");
        if (screenArg >= 0)
        {
            var size = args[screenArg + 1].Split('x');
            width = int.Parse(size[0]);
            height = int.Parse(size[1]);
        }
        // "--edit" anywhere among the arguments builds the scene in edit mode.
        var gameManager = GameScene.Build(args.Contains("--edit"), width, height);
        Console.WriteLine("screen " + width + "x" + height + ", matchWidthOrHeight " + gameManager.canvasScaler.matchWidthOrHeight);
        Console.Write(GameScene.Show());

        // A frame of the real time since the last one runs before each command.
        var clock = Stopwatch.StartNew();
        string line;
        // The loop ends at the end of input or on a line that is "quit" apart from surrounding
        // spaces.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() == "")
            {
                continue;
            }
            // The first frame also covers the time since the scene was first shown. Time-based
            // coroutines therefore move on with the wall clock between commands.
            MonoBehaviour.RunFrame((float)clock.Elapsed.TotalSeconds);
            clock.Restart();
            Console.WriteLine("> " + line);
            try
            {
                string message = GameScene.Do(line);
                if (message != null)
                {
                    Console.WriteLine(message);
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException)
            {
                Console.WriteLine("usage: level N | drag CELL up|down|left|right | home | sound | save | restart | next | menu | reset | wait S | quit");
            }
            Console.Write(GameScene.Show());
        }
    }
}
