// The three scenes that the scripts load by index, built in code as a scene would hold them. Art
// is a blank placeholder: materials hold values only, images colours only.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public partial class Player
{
    // name, xParam, xMin, xMax, yParam, yMin, yMax of each node in the creator's panels.
    static readonly (string, int, float, float, int, float, float)[] ColourNodes =
    {
        ("Saturation", 19, 0, 4, 20, 0, 4),
        ("Hue", 21, 0, 6.28f, 22, 0, 6.28f),
        ("Offset1", 5, 0, 1, 6, 0, 1),
        ("Offset2", 7, 0, 1, 8, 0, 1),
        ("Head", 25, 0, 1, 26, 0, 1),
        ("Body", 27, 0, 1, 28, 0, 1)
    };
    /// <summary>
    /// Same layout as ColourNodes. Creator makes one DragImage for each entry in the right panel
    /// with matrix number 1, while the colour nodes go to the left panel with matrix number 0.
    /// </summary>
    static readonly (string, int, float, float, int, float, float)[] FormNodes =
    {
        ("Turn", 2, 0, 360, 1, -1, 1),
        ("Tilt", 4, -30, 30, 3, -30, 30),
        ("Scale", 9, 0, 0.1f, 10, 0, 0.1f),
        ("Vortex1", 11, -360, 360, 12, 0, 1),
        ("Vortex2", 17, -360, 360, 18, 0, 1),
        ("Spread", 13, -2, 0, 14, 0, 2),
        ("Tiling", 15, 0.5f, 4, 16, 0.5f, 4)
    };

    /// <summary>
    /// The constructor calls this with 0, and Engine.Load calls it with the level index once the
    /// old objects are gone. Each scene starts with a fresh camera and listener, and any index but
    /// 0 and 1 builds the creator.
    /// </summary>
    void Build(int scene)
    {
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        if (scene == 0)
            Splash();
        else if (scene == 1)
            Title();
        else
            Creator();
    }

    void Splash()
    {
        // The canvas is a root RectTransform, so it covers the screen, and the black fade panel
        // covers the canvas.
        var fade = Ui("FadePanel", Ui("Canvas", null).transform);
        fade.AddComponent<Image>().color = Color.black;
        var splash = new GameObject("Splash").AddComponent<SplashControl>();
        splash.fadePanel = fade.AddComponent<CanvasGroup>();
        splash.loadNext = true;
        splash.fadeInTime = splash.fadeHoldTime = splash.fadeOutTime = 0.5f;
    }

    void Title()
    {
        var clicker = new GameObject("Clicker");
        clicker.AddComponent<AudioSource>();
        // The clips carry names only; the AudioSource prints the name of each clip it plays.
        clicker.AddComponent<Clicker>().clicks = new[] { "click1", "click2", "click3" }.Select(n => new AudioClip { name = n }).ToArray();
        clicker.AddComponent<DDestroy>();
        // The title menu gets no game canvas group and an empty subscriber list.
        Menu(Ui("Canvas", null).transform, true, null, new GameObject[0]);
        var figure = new GameObject("Figure").AddComponent<AutoMutate>();
        figure.charMat1 = Mat("CharMat1");
        figure.charMat2 = Mat("CharMat2");
        figure.RenderMat = Mat("RenderMat");
        // Person is a root object of its own, not a child of Figure.
        figure.person = new GameObject("Person");
        figure.movSpeed1 = 0.5f;
        figure.movSpeed2 = 0.1f;
    }

    void Creator()
    {
        var canvas = Ui("Canvas", null).transform;
        var control = new GameObject("Control").AddComponent<CreationControl>();
        var creator = Ui("Creator", canvas);
        // Anchors are fractions of the creator, which covers the screen. At 1920 x 1080 the left
        // panel is 0.3 x 1920 = 576 wide and 0.6 x 1080 = 648 high, centred 576 pixels left of the
        // middle. The right panel mirrors it, 576 pixels to the right.
        var left = Panel("LeftPanel", creator.transform, 0.05f, 0.2f, 0.35f, 0.8f);
        var right = Panel("RightPanel", creator.transform, 0.65f, 0.2f, 0.95f, 0.8f);
        control.leftPanel = left;
        control.rightPanel = right;
        control.screenshotBlank = Ui("ScreenshotBlank", canvas);
        control.screenshotBlank.AddComponent<Image>();
        // The blank stays hidden until a script activates it.
        control.screenshotBlank.SetActive(false);
        control.matrixMargin = 20;
        // Index 0 is the colour matrix and index 1 the form matrix, matching the matrix numbers
        // that Node gives the left and right nodes.
        control.matrixMaterials = new[] { Mat("ColourMatrix"), Mat("FormMatrix") };
        control.personCam = new GameObject("PersonCamera");
        control.personCam.AddComponent<Camera>();
        control.personCam.AddComponent<Vortex>();
        control.personCam.AddComponent<Vortex>();
        control.ideologyText = Label("Ideology", creator.transform, "");
        control.maxIdeologyLength = 18;
        // Read from the folder of the executable. A missing file throws partway through the build;
        // the command loop prints the error, and the objects made so far stay in place.
        control.adj = Words("adjectives.txt");
        control.noun = Words("nouns.txt");
        control.shapeMaterial1 = Mat("ShapeMat1");
        control.shapeMaterial2 = Mat("ShapeMat2");
        control.showCharMaterial = Mat("ShowCharMat");
        control.human = new GameObject("Human").transform;
        control.person1 = new GameObject("Person1");
        control.person2 = new GameObject("Person2");
        // Both figures hang under Human, so moving Human moves both.
        control.person1.transform.parent = control.person2.transform.parent = control.human;

        // faders, mins and maxes line up by index: for example, the third slider drives Mat1Max
        // over 1..4. Each slider is named after its method, so the command "slide Mat1Max 2"
        // reaches it.
        Action<float>[] faders = { control.Mat1Fade, control.Mat2Fade, control.Mat1Max, control.Mat2Max, control.SaturationFade, control.InvertFade };
        float[] mins = { 0, 0, 1, 1, 0, 0 }, maxes = { 1, 1, 4, 4, 4, 1 };
        control.sliders = faders.Select((fader, n) =>
        {
            var slider = Ui(fader.Method.Name, creator.transform).AddComponent<Slider>();
            slider.minValue = mins[n];
            slider.maxValue = maxes[n];
            slider.onValueChanged = fader;
            return slider;
        }).ToArray();

        Button("RandomizeAll", creator.transform, "-RANDOMIZE", control.RandomizeAll);
        Button("RandomizeForm", creator.transform, "-FORM", control.RandomizeForm);
        Button("RandomizeColours", creator.transform, "-COLOURS", control.RandomizeColours);
        Button("RandomIdeology", creator.transform, "-NAME", control.RandomIdeology);
        // Lambdas, as CaptureScreenshot takes a flag: true for the plain button and false for the
        // one without UI.
        Button("Screenshot", creator.transform, "-SCREENSHOT", () => control.CaptureScreenshot(true));
        Button("ScreenshotNoUI", creator.transform, "-SCREENSHOT WITHOUT UI", () => control.CaptureScreenshot(false));

        // One tooltip bar is shared by every node.
        var tooltip = Bar("Tooltip", creator.transform, "-DRAG A NODE");
        control.colourNodes = ColourNodes.Select(n => Node(n, left, 0, tooltip)).ToArray();
        control.formNodes = FormNodes.Select(n => Node(n, right, 1, tooltip)).ToArray();

        var line = new GameObject("Line");
        // Three positions, one for each of the first three colour nodes (Saturation, Hue, Offset1)
        // that are given to the LineScript below.
        line.AddComponent<LineRenderer>().positions = new Vector3[3];
        var lineScript = line.AddComponent<LineScript>();
        lineScript.nodes = control.colourNodes.Take(3).Select(n => n.transform).ToArray();
        lineScript.zPos = 5;

        // All 13 nodes, six colour and seven form, go to the pause menu. The menu gets the
        // creator's own canvas group as its game canvas group.
        var nodes = control.colourNodes.Concat(control.formNodes).Select(n => n.gameObject).ToArray();
        Menu(canvas, false, creator.AddComponent<CanvasGroup>(), nodes);
    }

    // The title menu, or with isStart off the pause menu over the game's canvas group.
    static void Menu(Transform canvas, bool isStart, CanvasGroup game, GameObject[] subscribers)
    {
        // The menu object is a root, not a child of the canvas; only its MenuCanvas is placed
        // under the canvas.
        var menu = new GameObject("Menu").AddComponent<SettingsControl>();
        menu.gameObject.AddComponent<Animation>();
        menu.isStart = isStart;
        menu.gameCanvasGroup = game;
        menu.changeResSubscribers = subscribers;
        menu.fadeWaitTime = isStart ? 2 : 0.5f;
        menu.fadeInTime = 1;
        menu.fadeOutColor = Color.black;
        menu.thisCanvas = Ui("MenuCanvas", canvas);
        // Built inactive, so the menu canvas and everything under it stay hidden until something
        // activates it.
        menu.thisCanvas.SetActive(false);

        var settings = Ui("Settings", menu.thisCanvas.transform);
        menu.settingsCanvasGroup = settings.AddComponent<CanvasGroup>();
        var main = Ui("MainPanel", settings.transform);
        var options = Ui("SettingsPanel", settings.transform);
        var chapters = Ui("ChaptersPanel", settings.transform);
        menu.leftPanel = main;
        menu.rightPanel = options;

        // The label is left empty here, and the returned Text is stored so that the menu can set
        // it. The object is named Begin or Resume, and the player's click command uses that name.
        menu.startText = Button(isStart ? "Begin" : "Resume", main.transform, "", menu.ChaptersMenu);
        Button("SettingsButton", main.transform, "-SETTINGS", menu.SettingsMenu);
        Button("Quit", main.transform, "-QUIT", menu.QuitGame);

        menu.resText = Label("Resolution", options.transform, "");
        Button("PrevRes", options.transform, "<", menu.PrevRes);
        Button("NextRes", options.transform, ">", menu.NextRes);
        menu.fullscreenText = Button("Fullscreen", options.transform, "", menu.ToggleFullscreen);
        menu.mouseText = Button("Mouse", options.transform, "", menu.ToggleMouse);
        Button("Apply", options.transform, "-APPLY", menu.ApplySettings);
        Button("Back", options.transform, "-BACK", menu.MainMenu);
        var volume = Ui("Volume", options.transform).AddComponent<Slider>();
        volume.value = 1;
        volume.onValueChanged = menu.ChangeVolume;
        var tip = volume.gameObject.AddComponent<ToolTip>();
        tip.tooltip = "-DRAG TO SET THE VOLUME";
        // The hint is a separate bar, and its label is its child Text.
        tip.tooltipImage = Bar("Hint", options.transform, "-VOLUME");
        tip.tooltipText = tip.tooltipImage.GetComponentInChildren<Text>();
        tip.onColour = Color.magenta;
        tip.onTextColour = Color.black;

        menu.chapterNames = new[] { "ORIGIN", "FORM", "COLOUR", "NAME", "MOTION", "MIRROR", "ENDING" };
        // Each Select call has its own n, so Chapter3 calls StartChapter(3); chapters are numbered
        // from 1.
        menu.chapterText = menu.chapterNames.Select((_, n) => Button("Chapter" + (n + 1), chapters.transform, "", () => menu.StartChapter(n + 1))).ToArray();
        Button("ChaptersBack", chapters.transform, "-BACK", menu.ChaptersBack);

        // Last, so it lies over the rest: the cover that fades out at the start and in at the end.
        var title = Ui("Title", menu.thisCanvas.transform);
        menu.titleCanvasGroup = title.AddComponent<CanvasGroup>();
        menu.fadeImage = title.AddComponent<Image>();
    }

    DragImage Node((string, int, float, float, int, float, float) spec, GameObject panel, int matrix, Image tooltip)
    {
        var (name, xParam, xMin, xMax, yParam, yMin, yMax) = spec;
        // All four anchors at 0.5 make a point-anchored node with no size. It sits at its own
        // localPosition, which starts at the panel's centre.
        var go = Panel(name, panel.transform, 0.5f, 0.5f, 0.5f, 0.5f);
        go.AddComponent<Image>();
        var node = go.AddComponent<DragImage>();
        node.tooltip = "-" + name.ToUpper();
        node.tooltipImage = tooltip;
        node.tooltipText = tooltip.GetComponentInChildren<Text>();
        node.onColour = Color.magenta;
        node.onTextColour = Color.black;
        node.matrixNum = matrix;
        // For Saturation this gives the tooltip -SATURATION and the pName _Saturation.
        node.pName = "_" + name;
        node.xParam = xParam;
        node.xMin = xMin;
        node.xMax = xMax;
        node.yParam = yParam;
        node.yMin = yMin;
        node.yMax = yMax;
        return node;
    }

    // A UI object that covers its parent.
    static GameObject Ui(string name, Transform parent) => Panel(name, parent, 0, 0, 1, 1);

    static GameObject Panel(string name, Transform parent, float x0, float y0, float x1, float y1)
    {
        // Passing RectTransform makes this a UI object. With a null parent it is a root, so it
        // covers the whole screen.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        var rect = (RectTransform)go.transform;
        rect.anchorMin = new Vector2(x0, y0);
        rect.anchorMax = new Vector2(x1, y1);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // A menu button: a bar inverted on hover, clicking as it is pressed; gives back its label.
    static Text Button(string name, Transform parent, string label, Action onClick)
    {
        // Bar returns its Image, and the Button and the invert script go on that same object.
        var go = Bar(name, parent, label).gameObject;
        go.AddComponent<Button>().onClick = onClick;
        go.AddComponent<ButtonInvert>();
        // The first Text under the bar is the label that Bar made, named after the button with
        // Text added.
        return go.GetComponentInChildren<Text>();
    }

    static Image Bar(string name, Transform parent, string text)
    {
        var bar = Ui(name, parent).AddComponent<Image>();
        bar.color = Color.black;
        Label(name + "Text", bar.transform, text);
        return bar;
    }

    /// <summary>
    /// Each call makes a new Material and replaces any entry with that name, so Show sees the one
    /// made last.
    /// </summary>
    Material Mat(string name) => materials[name] = new Material(name);

    /// <summary>
    /// The path is relative to the executable's folder, not to the working folder that PlayerPrefs
    /// uses.
    /// </summary>
    static TextAsset Words(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
}
