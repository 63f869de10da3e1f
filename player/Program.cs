// The player does the engine's part for the scripts in src/: it builds their scenes (Scenes.cs),
// runs frames of 1/60 s and passes typed commands to them as input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Player
{
    /// <summary>
    /// Filled by Mat in Scenes.cs whenever a scene is built, keyed by material name, so a rebuilt
    /// scene replaces the entries with the same names. Show looks here before it looks for an
    /// object, so a material hides an object that has the same name.
    /// </summary>
    public readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

    public static void Main(string[] args)
    {
        // The first argument, when given, seeds UnityEngine.Random, so the same seed and the same
        // input give the same run; without it the tick count is used.
        var player = new Player(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        string line;
        // Ends at the end of input, or once Application.Quit has set Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                // A bad line throws: a missing word, an unparsable number or an unknown key name.
                // An exception from a script during the frame ends up here too. Its message is
                // printed and the next line is read.
                player.Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    public Player(int seed)
    {
        // Engine keeps its objects and state in static fields, so they are cleared before the
        // first scene is built.
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        // Set before the first build, so that Application.LoadLevel later rebuilds through the
        // same method.
        Engine.loadScene = Build;
        Build(0);
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    public void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string command = words[0];
        if (command == "wait")
        {
            // Seconds become whole frames, rounded. For example, wait 0.5 runs 30 frames, and wait
            // 0.008 gives 0.48, which rounds to none. The loop stops early once a script quits.
            for (int n = (int)Math.Round(Number(words[1]) * 60); n > 0 && !Engine.quit; n--)
                Engine.Frame(1 / 60f);
            return;
        }
        if (command == "show")
        {
            Show(words[1]);
            return;
        }
        // Input sees the press in the single frame run below, and then Frame clears it.
        if (command == "key")
            Engine.pressed.Add(Enum.Parse<KeyCode>(words[1]));
        else if (command == "mouse")
            Engine.pressed.Add(0);
        else if (!Act(command, words))
            return;
        Engine.Frame(1 / 60f);
    }

    // The object of that name, or null after saying that there is none.
    static GameObject Named(string name)
    {
        var target = Find(name);
        if (target == null)
            Console.WriteLine("no object named " + name);
        return target;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // Pointer events and slider moves on the named object; false when nothing was done.
    static bool Act(string command, string[] words)
    {
        if (!new[] { "hover", "leave", "click", "drag", "slide" }.Contains(command))
        {
            Console.WriteLine("unknown command: " + command);
            return false;
        }
        var target = Named(words[1]);
        if (target == null)
            return false;
        var at = new PointerEventData { position = target.transform.position };
        if (command == "hover")
            ExecuteEvents.Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(at), true);
        else if (command == "leave")
            ExecuteEvents.Execute<IPointerExitHandler>(target, h => h.OnPointerExit(at), true);
        else if (command == "slide")
            target.GetComponent<Slider>().value = Number(words[2]);
        else
        {
            // A click or a drag also counts as mouse button 0 pressed in this frame, for scripts
            // that poll Input.
            Engine.pressed.Add(0);
            ExecuteEvents.Execute<IPointerDownHandler>(target, h => h.OnPointerDown(at));
            if (command == "drag")
            {
                // The drag target is given in screen pixels, and the same point then goes to the
                // up handler.
                at = new PointerEventData { position = new Vector2(Number(words[2]), Number(words[3])) };
                ExecuteEvents.Execute<IDragHandler>(target, h => h.OnDrag(at));
            }
            ExecuteEvents.Execute<IPointerUpHandler>(target, h => h.OnPointerUp(at));
            if (command == "click")
                ExecuteEvents.Execute<IPointerClickHandler>(target, h => h.OnPointerClick(at));
        }
        return true;
    }

    void Show(string name)
    {
        if (materials.TryGetValue(name, out Material material))
        {
            foreach (var value in material.values)
                Console.WriteLine($"{name} {value.Key} {value.Value}");
            return;
        }
        var target = Named(name);
        if (target == null)
            return;
        var t = target.transform;
        Console.WriteLine($"{name}: {(target.activeInHierarchy ? "active" : "inactive")} at {t.position} rotation {t.rotation.eulerAngles}");
        // The object's own Text is both among its components and among those in its children, so
        // Distinct keeps it from printing twice.
        foreach (var part in target.GetComponents<Component>().Concat(target.GetComponentsInChildren<Text>()).Distinct())
        {
            string shown = part switch
            {
                Text text => $"{text.name} text \"{text.text}\" {text.color}",
                Image image => $"image {image.color}",
                CanvasGroup group => $"alpha {group.alpha:0.###} blocks raycasts {group.blocksRaycasts}",
                Slider slider => $"slider {slider.value:0.###} of {slider.minValue}..{slider.maxValue}",
                Button button => $"button interactable {button.interactable}",
                AudioListener => $"listener volume {AudioListener.volume:0.###}",
                Animation animation => $"animation {animation.playing}",
                LineRenderer lineRenderer => "line " + string.Join(" ", lineRenderer.positions),
                _ => null
            };
            // Components of the types not listed above print nothing.
            if (shown != null)
                Console.WriteLine("  " + shown);
        }
    }
}
