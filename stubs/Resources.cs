// Stand-in for Unity's Resources and JsonUtility, not the engine: assets are read from the Resources folder
// beside the built program, a TextAsset from path.json and a prefab from its JSON form (README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            if (typeof(T) == typeof(TextAsset)) return new TextAsset { text = File.ReadAllText(file) } as T;
            if (!s_prefabs.TryGetValue(path, out GameObject prefab))
            {
                var members = new List<(Component, JsonElement)>();
                Engine.Loading = true;
                try
                {
                    prefab = Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement, members);
                }
                finally
                {
                    Engine.Loading = false;
                }
                foreach (var (component, json) in members)
                {
                    foreach (JsonProperty p in json.EnumerateObject().Where(p => p.Name != "type"))
                        Engine.SetWith(component, p.Name, type => Value(p.Value, type, prefab));
                }
                s_prefabs[path] = prefab;
            }
            // When T is a component type, this stub returns null, because the prefab is a
            // GameObject. Unity instead returns that component from the prefab's root object.
            return prefab as T;
        }

        // The prefab is kept out of the scene: its objects get no messages, no physics and aren't found.
        private static GameObject Build(JsonElement json, List<(Component, JsonElement)> members)
        {
            var go = new GameObject(json.GetProperty("name").GetString());
            if (json.TryGetProperty("layer", out JsonElement layer)) go.layer = LayerMask.NameToLayer(layer.GetString());
            foreach (JsonElement c in Items(json, "components"))
            {
                string type = c.GetProperty("type").GetString();
                members.Add((type == "Transform" ? go.transform : go.AddComponent(ComponentType(type)), c));
            }
            foreach (JsonElement child in Items(json, "children")) Build(child, members).transform.SetParent(go.transform, false);
            return go;
        }

        private static IEnumerable<JsonElement> Items(JsonElement json, string name) =>
            json.TryGetProperty(name, out JsonElement items) ? items.EnumerateArray() : Enumerable.Empty<JsonElement>();

        private static Type ComponentType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                .SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        // A LayerMask takes a list of layer names; a GameObject, Transform or Component the path of a child.
        private static object Value(JsonElement json, Type type, GameObject root)
        {
            if (type == typeof(LayerMask)) return (LayerMask)LayerMask.GetMask(json.EnumerateArray().Select(n => n.GetString()).ToArray());
            if (!typeof(Object).IsAssignableFrom(type)) return json.Deserialize(type, JsonUtility.Options);
            Transform target = root.transform;
            foreach (string name in json.GetString().Split('/', StringSplitOptions.RemoveEmptyEntries)) target = target.Find(name);
            return type == typeof(GameObject) ? target.gameObject : target.gameObject._components.FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Only public fields are read here, unlike Unity's JsonUtility, which also fills private
        /// fields marked [SerializeField]. Properties are read too, which Unity doesn't do.
        /// </summary>
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
        };

        public static T FromJson<T>(string json)
        {
            T value = JsonSerializer.Deserialize<T>(json, Options);
            AfterDeserialize(value);
            return value;
        }

        private static void AfterDeserialize(object value)
        {
            if (value == null || value is string || value is ValueType) return;
            if (value is IEnumerable items)
            {
                foreach (object item in items) AfterDeserialize(item);
            }
            else
            {
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) AfterDeserialize(field.GetValue(value));
            }
            (value as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }
}
