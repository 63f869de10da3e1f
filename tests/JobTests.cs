/*
 * Drives the program through a Player, feeding it text commands (wait, click, hover, leave, drag,
 * slide, key, mouse) one after another, then checks scene objects found by name, material values,
 * Screen, AudioListener, PlayerPrefs, console output and the .png files written. Waits add up, so
 * each test picks sums that land mid-fade or just past a fade. The constructor sends Console into
 * a StringWriter before the Player exists, so click sounds are counted as "sound click" lines.
 * Screenshots are counted in the current directory, which each test replaces with a new empty
 * temporary folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through the player's own scenes and commands, in a fresh working folder.
public class JobTests
{
    /// <summary>
    /// Holds everything written to Console from the constructor on; Sounds reads it.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly Player player;

    public JobTests()
    {
        // Directory.GetFiles(".") in the screenshot test counts only files written during that
        // test because this folder starts empty.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        System.Console.SetOut(output);
        player = new Player(7);
    }

    /// <summary>
    /// Commands run in order and each finishes before the next, so "wait 1.1", "wait 1.6" advances
    /// 2.7 s in total.
    /// </summary>
    void Do(params string[] commands)
    {
        foreach (string command in commands)
            player.Do(command);
    }

    // Splash, title, BEGIN, the second chapter, and the pause menu's fade-in.
    void ToCreator() => Do("wait 2", "click Begin", "click Chapter2", "wait 1.1", "wait 1.6");

    /// <summary>
    /// If Find returns null, as it does for Splash once the title is loaded, this throws
    /// NullReferenceException instead of failing an assertion.
    /// </summary>
    static T Get<T>(string name) => Player.Find(name).GetComponent<T>();

    /// <summary>
    /// Counts occurrences by splitting: "x sound click y sound click" gives three pieces, so 2.
    /// Empty output gives one piece, so 0.
    /// </summary>
    int Sounds() => output.ToString().Split("sound click").Length - 1;

    static void Near(float x, float y, Vector3 actual)
    {
        // A precision of 2 rounds both sides to two decimals before comparing. z is never checked.
        Assert.Equal(x, actual.x, 2);
        Assert.Equal(y, actual.y, 2);
    }

    [Fact]
    public void SplashFadesInHoldsFadesOutAndLoadsTheTitleAtTheSavedResolution()
    {
        // Set after the Player is built but before any wait. The assertion at 0.1 s shows index 1
        // gives 1280 x 720 windowed.
        PlayerPrefs.SetInt("ResolutionPref", 1);
        PlayerPrefs.SetInt("FullscreenPref", 0);
        var fade = Get<CanvasGroup>("FadePanel");
        Do("wait 0.1");
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        var (alpha, volume) = (fade.alpha, AudioListener.volume);
        // At 0.3 s the fade panel is clearing while the volume rises. At 0.6 s it is clear at full
        // volume. At 1.3 s it is fading back. By 1.6 s the Menu has replaced the Splash.
        Do("wait 0.2");
        Assert.True(fade.alpha < alpha && AudioListener.volume > volume);
        Do("wait 0.3");
        Assert.Equal((0f, 1f), (fade.alpha, AudioListener.volume));
        Do("wait 0.7");
        Assert.True(fade.alpha > 0.5f && AudioListener.volume < 0.5f);
        Do("wait 0.3");
        Assert.Null(Player.Find("Splash"));
        Assert.NotNull(Player.Find("Menu"));
    }

    [Fact]
    public void SplashStillLoadsTheTitleWhenTheSavedResolutionIndexIsPastTheList()
    {
        // An index past the list must not stop the title from loading within 3 s.
        PlayerPrefs.SetInt("ResolutionPref", 5);
        Do("wait 3");
        Assert.NotNull(Player.Find("Menu"));
    }

    [Fact]
    public void TitleFadesInAfterTheWaitWhileTheVolumeRises()
    {
        Do("wait 1.6");
        var title = Get<CanvasGroup>("Title");
        // At 3.5 s the title cover is still opaque and silent. Half a second later alpha and
        // volume sum to 1. After another second it is clear, at full volume, and lets clicks
        // through.
        Do("wait 1.9");
        Assert.Equal((1f, 0f), (title.alpha, AudioListener.volume));
        Do("wait 0.5");
        Assert.InRange(title.alpha, 0.2f, 0.8f);
        Assert.Equal(1 - title.alpha, AudioListener.volume, 2);
        Do("wait 1");
        Assert.Equal((0f, 1f, false), (title.alpha, AudioListener.volume, title.blocksRaycasts));
    }

    [Fact]
    public void AClickSkipsTheTitleWait()
    {
        // Without the mouse press, alpha would still be 1 at 3.5 s, so being below 0.8 at 2.1 s
        // shows the wait was cut short.
        Do("wait 1.6", "mouse", "wait 0.5");
        Assert.True(Get<CanvasGroup>("Title").alpha < 0.8f);
    }

    [Fact]
    public void BeginShowsTheChaptersLockedOnesGreyAndChoosingOneLoadsTheCreator()
    {
        Do("wait 2", "click Begin");
        Assert.Equal("ChaptersPanel", Get<Animation>("Menu").playing);
        Assert.Equal(("5. MOTION", Color.white), (Get<Text>("Chapter5Text").text, Get<Text>("Chapter5Text").color));
        var locked = Get<Text>("Chapter6Text");
        // Locked chapters read "LOCKED", are grey and are not interactable, so
        // Button.OnPointerClick ignores them. Hovering one leaves its image black.
        Assert.Equal(("6. LOCKED", Color.gray, false), (locked.text, locked.color, Get<Button>("Chapter6").interactable));
        Do("hover Chapter6", "click Chapter6", "wait 1.1");
        Assert.Equal(Color.black, Get<Image>("Chapter6").color);
        Assert.Null(Player.Find("Control"));
        // The title cover is half faded at 0.5 s, and the creator's Control appears by 1.1 s.
        Do("click Chapter2", "wait 0.5");
        Assert.InRange(Get<CanvasGroup>("Title").alpha, 0.3f, 0.7f);
        Do("wait 0.6");
        Assert.NotNull(Player.Find("Control"));
    }

    [Fact]
    public void ASavedChapterUnlocksTheChaptersUpToIt()
    {
        // A saved chapter of 7 unlocks chapter 7, names it and enables its ButtonInvert.
        PlayerPrefs.SetInt("ChapterPref", 7);
        Do("wait 2");
        Assert.Equal("7. ENDING", Get<Text>("Chapter7Text").text);
        Assert.True(Get<ButtonInvert>("Chapter7").enabled);
    }

    [Fact]
    public void SettingsCycleTheResolutionToggleTheLabelsApplyAndQuit()
    {
        Do("wait 5", "click SettingsButton");
        var resolution = Get<Text>("Resolution");
        // From the asserts, the default resolution is 1920 x 1080. Next gives 800 x 600, and Prev
        // twice from there gives 1280 x 720, saved as index 1.
        Assert.Equal(("1920 X 1080", "-FULLSCREEN", "-NORMAL MOUSE"), (resolution.text, Get<Text>("FullscreenText").text, Get<Text>("MouseText").text));
        Do("click NextRes");
        Assert.Equal("800 X 600", resolution.text);
        Do("click PrevRes", "click PrevRes", "click Fullscreen", "click Mouse");
        Assert.Equal(("1280 X 720", "-WINDOWED", "-INVERTED MOUSE"), (resolution.text, Get<Text>("FullscreenText").text, Get<Text>("MouseText").text));
        Do("click Apply");
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        // A default of 9 would show up if Apply had not written a key.
        Assert.Equal((1, 0, 1), (PlayerPrefs.GetInt("ResolutionPref", 9), PlayerPrefs.GetInt("FullscreenPref", 9), PlayerPrefs.GetInt("InvertPref", 9)));
        // A Mouse toggle closed with Back is not kept, so the label still shows the applied
        // INVERTED setting.
        Do("click SettingsButton", "click Mouse", "click Back", "click SettingsButton");
        Assert.Equal("-INVERTED MOUSE", Get<Text>("MouseText").text);
        // Volume applies at once, with no Apply.
        Do("slide Volume 0.3");
        Assert.Equal(0.3f, AudioListener.volume);
        Do("click Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EscapeTogglesThePauseMenuAndClosingItAfterAResizeKeepsTheNodesInPlace()
    {
        Do("wait 2", "click Begin", "click Chapter2", "wait 1.1", "key Escape");
        var settings = Get<CanvasGroup>("Settings");
        var creator = Get<CanvasGroup>("Creator");
        // An Escape before the 1.6 s wait leaves the menu shut. After it, Escape opens the menu
        // fully, stops the creator taking raycasts and plays one click.
        Assert.Equal(0, settings.alpha);
        Do("wait 1.6");
        int sounds = Sounds();
        Do("key Escape");
        Assert.Equal((1f, false, sounds + 1), (settings.alpha, creator.blocksRaycasts, Sounds()));
        var node = Player.Find("Saturation").transform;
        var spot = node.position;
        // The drag does nothing while paused, because events stop at a CanvasGroup that blocks no
        // raycasts.
        Do("drag Saturation 528 378");
        Assert.Equal(spot, node.position);
        Do("key Escape");
        Assert.Equal((0f, true), (settings.alpha, creator.blocksRaycasts));
        Do("key Escape", "click Resume");
        Assert.Equal((0f, true), (settings.alpha, creator.blocksRaycasts));
        // Three quarters across the left panel and a quarter up, at 1920 x 1080 and then at 800 x 600.
        Do("drag Saturation 528 378", "key Escape", "click SettingsButton", "click NextRes", "click Apply", "key Escape");
        // 528 is (528-96)/576 = 0.75 across and 378 is (378-216)/648 = 0.25 up. Scaled by 800/1920
        // and 600/1080, the panel spans x 40 to 280 and y 120 to 480, giving 40+0.75*240 = 220 and
        // 120+0.25*360 = 210.
        Near(220, 210, node.position);
    }

    [Fact]
    public void MenuButtonsInvertOnHoverClickAtARandomPitchAndTheClickerLivesOn()
    {
        Do("wait 2", "hover Begin");
        Assert.Equal((Color.magenta, Color.black), (Get<Image>("Begin").color, Get<Text>("BeginText").color));
        Do("leave Begin");
        Assert.Equal((Color.black, Color.white), (Get<Image>("Begin").color, Get<Text>("BeginText").color));
        var clicker = Player.Find("Clicker");
        Do("click SettingsButton");
        Assert.Equal(1, Sounds());
        // One click is counted, at a pitch between 0.8 and 1.1.
        Assert.InRange(clicker.GetComponent<AudioSource>().pitch, 0.8f, 1.1f);
        Do("click Begin", "click Chapter1", "wait 1.1");
        Assert.NotNull(Player.Find("Control"));
        // The same Clicker object survives the change to the creator.
        Assert.Same(clicker, Player.Find("Clicker"));
    }

    [Fact]
    public void TooltipSwapsItsTextAndColoursWhileHovered()
    {
        Do("wait 2", "hover Volume");
        var text = Get<Text>("HintText");
        // Hovering swaps both the wording and the colours, and leaving restores them.
        Assert.Equal(("-DRAG TO SET THE VOLUME", Color.black, Color.magenta), (text.text, text.color, Get<Image>("Hint").color));
        Do("leave Volume");
        Assert.Equal(("-VOLUME", Color.white, Color.black), (text.text, text.color, Get<Image>("Hint").color));
    }

    [Fact]
    public void IdeologyIsANewAdjectiveAndNounWithinTheLimit()
    {
        ToCreator();
        var control = Get<CreationControl>("Control");
        var text = Get<Text>("Ideology");
        // No word is empty or padded, so splitting on a space yields the adjective first and the
        // noun second.
        Assert.DoesNotContain(control.adjArray.Concat(control.nounArray), word => word.Length == 0 || word.Trim() != word);
        void Check()
        {
            string[] words = text.text.Split(' ');
            Assert.Contains(words[0], control.adjArray);
            Assert.Contains(words[1], control.nounArray);
            Assert.True(text.text.Length <= control.maxIdeologyLength);
        }
        Check();
        // Each randomizer, and dragging Hue, must give a new ideology that still passes Check.
        foreach (string command in new[] { "click RandomizeAll", "click RandomizeForm", "click RandomizeColours", "click RandomIdeology", "drag Hue 300 400" })
        {
            string before = text.text;
            Do(command);
            Assert.NotEqual(before, text.text);
            Check();
        }
    }

    [Fact]
    public void EachSliderSetsItsMaterialValueAndAllAreRandomAtStart()
    {
        ToCreator();
        // Each tuple is a slider, the material it drives and the property it sets.
        var wiring = new[] { ("Mat1Fade", "ShapeMat1", "_PalFade"), ("Mat2Fade", "ShapeMat2", "_PalFade"), ("Mat1Max", "ShapeMat1", "_Max"),
            ("Mat2Max", "ShapeMat2", "_Max"), ("SaturationFade", "ShowCharMat", "_Saturation"), ("InvertFade", "ShowCharMat", "_Invert") };
        foreach (var (slider, material, key) in wiring)
        {
            var values = player.materials[material].values;
            // At start each property equals its slider's random value, and sliding to 1 writes 1.
            Assert.Equal(Get<Slider>(slider).value, (float)values[key]);
            Do($"slide {slider} 1");
            Assert.Equal(1f, (float)values[key]);
        }
    }

    [Fact]
    public void DraggingANodeKeepsItInsideTheMarginsAndSetsItsParameters()
    {
        ToCreator();
        var values = player.materials["ShapeMat1"].values;
        var node = Player.Find("Offset1");
        // The left panel spans x 96 to 672 and y 216 to 864; the margin is 20.
        Do("drag Offset1 2000 2000");
        // 2000 clamps to 672-20 = 652 and 864-20 = 844. The material's x is (652-96)/576 and its y
        // is 20/648 from the top. The colour matrix y is (844-216)/648 from the bottom.
        Near(652, 844, node.transform.position);
        Near(556f / 576, 20f / 648, new Vector3((float)values["_XOffset1"], (float)values["_YOffset1"], 0));
        var matrix = (Vector4)player.materials["ColourMatrix"].values["_Offset1"];
        Near(556f / 576, 628f / 648, new Vector3(matrix.x, matrix.y, 0));
        Do("drag Offset1 0 0");
        // 0,0 clamps to 96+20 and 216+20.
        Near(116, 236, node.transform.position);
        Do("hover Offset1");
        Assert.Equal((Color.magenta, "-OFFSET1"), (node.GetComponent<Image>().color, Get<Text>("TooltipText").text));
        Do("drag Offset1 300 400");
        // The node stays magenta during the drag until the pointer leaves.
        Assert.Equal(Color.magenta, node.GetComponent<Image>().color);
        Do("leave Offset1");
        Assert.Equal((Color.white, "-DRAG A NODE"), (node.GetComponent<Image>().color, Get<Text>("TooltipText").text));
    }

    [Fact]
    public void FormNodesReachTheFigureTheVortexAndTheTiling()
    {
        ToCreator();
        // Each maps the clamped fractions onto a parameter range. For example, Turn gives 0 + 360
        // * 556/576 ≈ 347.5 degrees, and Human's y gives -1 + 2 * 20/648 ≈ -0.94.
        float X(float min, float max) => min + (max - min) * 556f / 576;
        float Y(float min, float max) => min + (max - min) * 20f / 648;
        Do("drag Turn 2000 2000", "drag Vortex2 2000 2000", "drag Spread 2000 2000", "drag Tiling 2000 2000");
        var human = Player.Find("Human").transform;
        Near(Y(-1, 1), X(0, 360), new Vector3(human.position.y, human.rotation.eulerAngles.y, 0));
        // The second Vortex on the camera is the one the nodes drive.
        var vortex = Player.Find("PersonCamera").GetComponents<Vortex>()[1];
        Near(X(-360, 360), Y(0, 1), new Vector3(vortex.angle, vortex.center.y, 0));
        Near(X(-2, 0), Y(0, 2), new Vector3(Player.Find("Person1").transform.localPosition.x, Player.Find("Person2").transform.localPosition.x, 0));
        Near(X(0.5f, 4), Y(0.5f, 4), new Vector3(((Vector2)player.materials["ShapeMat1"].values["mainTextureScale"]).x,
            ((Vector2)player.materials["ShapeMat2"].values["mainTextureScale"]).x, 0));
    }

    [Fact]
    public void RandomizeMovesAllOrOnlyTheFormOrTheColoursWithTheFaders()
    {
        ToCreator();
        var control = Get<CreationControl>("Control");
        Vector3[] Spots(DragImage[] nodes) => nodes.Select(n => n.transform.localPosition).ToArray();
        float[] Faders() => control.sliders.Select(s => s.value).ToArray();
        foreach (var (button, colours, form) in new[] { ("RandomizeForm", false, true), ("RandomizeColours", true, false), ("RandomizeAll", true, true) })
        {
            var (colourSpots, formSpots, faders) = (Spots(control.colourNodes), Spots(control.formNodes), Faders());
            Do("click " + button);
            // Each button moves only its own group of nodes. The faders move exactly when the
            // colours do.
            Assert.Equal(colours, !colourSpots.SequenceEqual(Spots(control.colourNodes)));
            Assert.Equal(form, !formSpots.SequenceEqual(Spots(control.formNodes)));
            Assert.Equal(colours, !faders.SequenceEqual(Faders()));
        }
    }

    [Fact]
    public void AScreenshotWithoutTheUiHidesThePanelsForTheCaptureAndASecondWaits()
    {
        ToCreator();
        var left = Player.Find("LeftPanel");
        Do("click ScreenshotNoUI");
        // Without the UI, the first click only hides the panels and writes no file.
        Assert.False(left.activeSelf);
        Assert.Empty(Directory.GetFiles(".", "*.png"));
        Do("click Screenshot");
        // The capture is written at once, and the panels stay hidden until 0.2 s later.
        Assert.Single(Directory.GetFiles(".", "*.png"));
        Assert.False(left.activeSelf || Player.Find("RightPanel").activeSelf);
        Do("wait 0.2");
        Assert.True(left.activeSelf && Player.Find("RightPanel").activeSelf);
        Assert.Single(Directory.GetFiles(".", "*.png"));
        // A plain screenshot keeps the panels visible, and its file only appears after the 0.2 s
        // wait.
        Do("click Screenshot");
        Assert.True(left.activeSelf);
        Do("wait 0.2");
        Assert.Equal(2, Directory.GetFiles(".", "*.png").Length);
    }

    [Fact]
    public void TheFigureScrollsItsOffsetsWithinOneAndDriftsUp()
    {
        Do("wait 2");
        var person = Player.Find("Person").transform;
        float start = person.position.y;
        Do("wait 10");
        // The figure rises about 5 units in 10 s, checked to one decimal.
        Assert.Equal(start + 5, person.position.y, 1);
        foreach (var material in new[] { "CharMat1", "CharMat2" })
            foreach (var key in new[] { "_HeadChange", "_BodyChange" })
            {
                var offset = (Vector4)player.materials[material].values[key];
                // Both offsets of every head and body change stay in [0, 1).
                Assert.True(offset.x >= 0 && offset.x < 1 && offset.y >= 0 && offset.y < 1);
            }
    }

    [Fact]
    public void TheLineFollowsTheNodesAtItsDepth()
    {
        ToCreator();
        Do("drag Saturation 300 400", "drag Hue 500 600");
        // Points 0 and 1 are the Saturation and Hue nodes, and point 2 is Offset1 at the line's
        // depth of 5.
        var points = Get<LineRenderer>("Line").positions;
        Near(300, 400, points[0]);
        Near(500, 600, points[1]);
        var offset = Player.Find("Offset1").transform.position;
        Assert.Equal(new Vector3(offset.x, offset.y, 5), points[2]);
    }
}
