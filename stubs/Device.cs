// Stand-in for the Unity engine's screen, saved prefs, sound, application, assets and materials.
// No device is driven: what one would do is printed as one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height;
    }

    // The stand-in monitor: three modes, smallest first, starting at the largest.
    public static class Screen
    {
        public static Resolution[] resolutions =
        {
            new Resolution { width = 800, height = 600 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            Console.WriteLine($"resolution {width} x {height} {(fullscreen ? "fullscreen" : "windowed")}");
        }
    }

    // Kept as key=value lines in PlayerPrefs.txt in the working folder.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, int> Load() => !File.Exists(file) ? new Dictionary<string, int>()
            : File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

        public static int GetInt(string key, int defaultValue) => Load().TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value;
            // This stub writes each set to the file at once, while Unity keeps prefs in memory
            // until Save is called or the application quits.
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        public static void LoadLevel(int index) => Engine.level = index;

        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }

        // Writes a blank 1x1 picture, as nothing is rendered.
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
            Console.WriteLine("screenshot " + filename);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound {clip.name} at pitch {pitch:0.00}");
    }

    public enum PlayMode { StopSameLayer, StopAll }

    // Remembers the clip it was told to play; nothing is animated.
    public class Animation : Behaviour
    {
        public string playing;
        /// <summary>
        /// This stub records any name, while Unity plays only a clip the component holds and
        /// returns false otherwise.
        /// </summary>
        public void Play(string animation, PlayMode mode) => playing = animation;
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[0];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture2D : Object { }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    // Holds every value set on it, by property name.
    public class Material : Object
    {
        public readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string property, float value) => values[property] = value;
        public void SetVector(string property, Vector4 value) => values[property] = value;
        public Vector2 mainTextureScale { set => values["mainTextureScale"] = value; }
    }
}
