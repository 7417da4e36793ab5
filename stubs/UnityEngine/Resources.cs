// Stand-in for UnityEngine.Resources. Load finds, in this order: the prefab template that the game's
// scene code registered under the path; a data file under src/Resources (copied next to the game)
// as a TextAsset, or, for a ScriptableObject type, that asset filled from the file's JSON; a blank
// Sprite, Texture2D, AudioClip or Material named after the path (an untyped Load takes the type from
// the folder: Audio/ or Textures/). Anything else is not there: null.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_Extensions = { ".json", ".txt", ".csv", ".bytes", ".xml" };
        private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> s_Blank = new Dictionary<string, Object>();

        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // The scene's part: what a prefab asset under Resources would hold.
        public static void Register(string path, Object template)
        {
            s_Registered[path] = template;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            Type type = null;
            if (path.StartsWith("Audio/"))
            {
                type = typeof(AudioClip);
            }
            else if (path.StartsWith("Textures/"))
            {
                type = typeof(Texture2D);
            }
            return Load(path, type ?? typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            if (s_Registered.TryGetValue(path, out var registered) && registered && type.IsInstanceOfType(registered))
            {
                return registered;
            }
            foreach (var ext in s_Extensions)
            {
                string file = Path.Combine(Folder, path + ext);
                if (!File.Exists(file))
                {
                    continue;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    var asset = ScriptableObject.CreateInstance(type);
                    JsonConvert.PopulateObject(File.ReadAllText(file), asset);
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
                if (type.IsAssignableFrom(typeof(TextAsset)))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(Material))
            {
                string key = type.Name + ":" + path;
                if (!s_Blank.TryGetValue(key, out var blank))
                {
                    blank = (Object)Activator.CreateInstance(type);
                    blank.name = path;
                    s_Blank[key] = blank;
                }
                return blank;
            }
            return null;
        }

        internal static void ClearRegistered()
        {
            s_Registered.Clear();
        }
    }
}
