// Stand-in for the Unity engine (Unity can't run here): PlayerPrefs in one plain file, Resources
// from the folder beside the program, and no sign-in service or device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Kept between runs in the file named by PLAYERPREFS_FILE (default PlayerPrefs.txt), a KEY=VALUE a line.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;
        private static string s_path;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
                if (s_values == null || path != s_path)
                {
                    s_path = path;
                    s_values = new Dictionary<string, string>();
                    foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0)
                        {
                            s_values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                    }
                }
                return s_values;
            }
        }

        private static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in s_values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(s_path, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // Ints are stored as text, so a number set with SetString also reads back through
            // GetInt, whereas Unity keeps value types apart.
            return Values.TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Every change is written to the file at once. Unity writes only on PlayerPrefs.Save
            // or on quitting, and this stub has no public Save.
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    /// <summary>Loads from the Resources folder beside the program: .xml/.txt text, .png images, .wav sounds.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            foreach (string file in files)
            {
                Object asset = Make(file, type);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            List<T> assets = new List<T>();
            foreach (string file in Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0])
            {
                if (Make(file, typeof(T)) is T asset)
                {
                    assets.Add(asset);
                }
            }
            return assets.ToArray();
        }

        private static Object Make(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file), ext = Path.GetExtension(file);
            if (type == typeof(TextAsset) && (ext == ".xml" || ext == ".txt"))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            if (type == typeof(AudioClip) && ext == ".wav")
            {
                return new AudioClip { name = name };
            }
            if ((type == typeof(Texture2D) || type == typeof(Sprite)) && ext == ".png")
            {
                // Width and height are read from the PNG header.
                byte[] head = new byte[24];
                using (FileStream stream = File.OpenRead(file))
                {
                    stream.ReadExactly(head, 0, 24);
                }
                Texture2D texture = new Texture2D { name = name, width = head[18] << 8 | head[19], height = head[22] << 8 | head[23] };
                return type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            return null;
        }
    }

    public class LocalUser
    {
        public bool authenticated { get { return false; } }
    }

    /// <summary>No sign-in service here: nobody is signed in and a reported score fails.</summary>
    public static class Social
    {
        public static LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>No device here: vibrations are counted.</summary>
    public static class Handheld
    {
        public static int Vibrations;

        public static void Vibrate()
        {
            Vibrations++;
        }
    }
}
