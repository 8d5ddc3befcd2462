// Stand-in for UnityEngine.Resources and AssetBundle. There is no art: Resources.Load of a
// "Prefab/..." path gives a blank placeholder prefab (a detached asset object named after the
// path's last segment, with a RectTransform, never in the scene), built from the description
// <output>/Resources/<path>.prefab.json where one exists (see PrefabDescription). Sounds, materials
// and VFX load as null. An asset bundle file StreamingAssets/AB/<name> is a plain text list of the
// blank sprites it holds, one name a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object[]> s_Folders = new Dictionary<string, Object[]>();

        static bool LoadsNull(string path)
        {
            return path.StartsWith("Sounds/") || path.StartsWith("Material/") || path.StartsWith("Prefab/VFX/") || !path.StartsWith("Prefab/");
        }

        public static Object Load(string path)
        {
            if (path == null || LoadsNull(path)) return null;
            GameObject go;
            if (!s_Prefabs.TryGetValue(path, out go))
            {
                go = PrefabDescription.Build(path);
                s_Prefabs[path] = go;
            }
            return go;
        }

        /// <summary>
        /// "Prefab/Map/World&lt;n&gt;": map point prefabs with unique names (Island, Tavern, Shop, Event
        /// and Boss 1..30, the ships). "Prefab/VFX" and anything else: nothing.
        /// </summary>
        public static Object[] LoadAll(string path)
        {
            Object[] all;
            if (s_Folders.TryGetValue(path, out all)) return all;
            List<Object> list = new List<Object>();
            if (path.StartsWith("Prefab/Map/World"))
            {
                List<string> names = new List<string>();
                foreach (string kind in new[] { "Island", "Tavern", "Shop", "Event", "Boss" })
                {
                    for (int n = 1; n <= 30; n++) names.Add(kind + n);
                }
                foreach (string ship in new[] { "Ship25", "Ship75", "Ship100", "Sink_Ship" })
                {
                    names.Add(ship);
                    names.Add("Admiral_" + ship);
                }
                foreach (string n in names) list.Add(Load(path + "/" + n));
            }
            all = list.ToArray();
            s_Folders[path] = all;
            return all;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return LoadAll(path).Where(o => systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>
    /// A prefab description: a JSON object {"active":true,"size":[w,h],"tag":"...",
    /// "components":["ToggleGroup",...],"range":[min,max] (of its Slider),
    /// "children":[{"name":"BodyPanel",...}]}; every key is
    /// optional. Components are named by simple type name, looked up in the loaded assemblies (the
    /// stand-in's and the game's). A Toggle joins the ToggleGroup on its own object or the nearest
    /// one above it. Whatever is not described is made on demand, as on any placeholder.
    /// </summary>
    internal static class PrefabDescription
    {
        internal static GameObject Build(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab.json");
            JObject desc = null;
            if (File.Exists(file))
            {
                try
                {
                    desc = JObject.Parse(File.ReadAllText(file));
                }
                catch (Exception ex)
                {
                    Debug.LogError("Bad prefab description " + file + ": " + ex.Message);
                }
            }
            GameObject go = Node(name, desc, null);
            if (desc != null) JoinToggleGroups(go);
            return go;
        }

        static GameObject Node(string name, JObject desc, Transform parent)
        {
            GameObject go = new GameObject(name, false, true);
            go.m_IsPlaceholder = true;
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            if (desc == null) return go;
            JToken t;
            if (desc.TryGetValue("active", out t)) go.m_ActiveSelf = (bool)t;
            if (desc.TryGetValue("tag", out t)) go.tag = (string)t;
            if (desc.TryGetValue("size", out t)) ((RectTransform)go.m_Transform).m_SizeDelta = new Vector2((float)t[0], (float)t[1]);
            if (desc.TryGetValue("position", out t)) go.m_Transform.m_LocalPosition = new Vector3((float)t[0], (float)t[1], 0);
            if (desc.TryGetValue("components", out t))
            {
                foreach (JToken c in t)
                {
                    Type type = FindType((string)c);
                    if (type == null) Debug.LogError("Prefab description: no component type named " + c);
                    else go.AddComponent(type);
                }
            }
            if (desc.TryGetValue("range", out t))
            {
                UI.Slider slider = (UI.Slider)go.FindComponent(typeof(UI.Slider));
                slider.minValue = (float)t[0];
                slider.maxValue = (float)t[1];
            }
            if (desc.TryGetValue("children", out t))
            {
                foreach (JToken c in t)
                {
                    JObject cd = (JObject)c;
                    Node((string)cd["name"], cd, go.m_Transform);
                }
            }
            return go;
        }

        static void JoinToggleGroups(GameObject go)
        {
            UI.Toggle toggle = go.FindComponent(typeof(UI.Toggle)) as UI.Toggle;
            if (toggle != null)
            {
                for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
                {
                    UI.ToggleGroup g = t.m_GameObject.FindComponent(typeof(UI.ToggleGroup)) as UI.ToggleGroup;
                    if (g != null) { toggle.group = g; break; }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children) JoinToggleGroups(child.m_GameObject);
        }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static Type FindType(string simpleName)
        {
            Type found;
            if (s_Types.TryGetValue(simpleName, out found)) return found;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (t.Name == simpleName && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null) break;
            }
            if (found != null) s_Types[simpleName] = found;
            return found;
        }
    }

    public class AssetBundle : Object
    {
        internal string[] m_Names;
        internal string m_Path;

        /// <summary>As in Unity, a file that is loaded and not yet unloaded cannot be loaded again.</summary>
        static readonly HashSet<string> s_Loaded = new HashSet<string>();

        internal AssetBundle() { }

        static AssetBundle Open(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (!s_Loaded.Add(path))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            AssetBundle b = new AssetBundle();
            b.m_Path = path;
            b.name = Path.GetFileName(path);
            b.m_Names = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            return b;
        }

        public static AssetBundle LoadFromFile(string path) { return Open(path); }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest { m_Bundle = Open(path) };
        }

        public string[] GetAllAssetNames() { return (string[])m_Names.Clone(); }

        /// <summary>A blank 100x100 sprite named as asked, when the list holds the name.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(Object)) return null;
            if (Array.IndexOf(m_Names, name) < 0) return null;
            return (T)(Object)new Sprite(name);
        }

        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; s_Loaded.Remove(m_Path); }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;

        public AssetBundle assetBundle { get { return m_Bundle; } }
    }
}
