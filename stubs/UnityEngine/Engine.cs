// Stand-in for the Unity engine, not Unity: time, logging, saved settings, the application,
// and the components the game's prefabs carry. Sound is a printed line, art a named placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static double now;

        public static float time { get { return (float)now; } }

        internal static float deltaTime { get { return 1f / Application.targetFrameRate; } }

        internal static void Reset() { now = 0; }

        internal static void Advance() { now += deltaTime; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Kept in a small file in the working folder, so that a high score survives a restart.
    public static class PlayerPrefs
    {
        const string fileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(fileName))
                    {
                        foreach (string line in File.ReadAllLines(fileName))
                        {
                            string[] parts = line.Split('=');
                            values[parts[0]] = int.Parse(parts[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values) { lines.Add(pair.Key + "=" + pair.Value); }
            File.WriteAllLines(fileName, lines);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        internal static bool quitting;

        // ends the frame loop; settings are saved on the way out, as Unity does
        public static void Quit()
        {
            quitting = true;
            PlayerPrefs.Save();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float time;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        public bool useWorldSpace = true;
        public Color startColor = new Color(1, 1, 1, 1);
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { positions = new Vector3[value]; }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public Vector3 GetPosition(int index) { return positions[index]; }

        // the text picture draws a point a tile, so a width has nothing to change
        public void SetWidth(float start, float end)
        {
        }

        // the text picture draws a point in one colour, the line's start colour
        public void SetColors(Color start, Color end)
        {
            startColor = start;
        }
    }

    // A body moves by its velocity each frame; gravity is not modelled.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        // a force given once acts for one fixed step (0.02 s) on a mass of 1
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * 0.02f;
        }
    }

    // A circle around the object's position.
    public class Collider2D : Component
    {
        public float radius;
    }
}
