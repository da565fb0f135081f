// Stand-in for the Unity packages the scripts use: the audio mixer, Analytics, URP's volumes, the
// 2D sprite resolver and Localization's string tables.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Unity returns false for a name that is not an exposed mixer parameter; this stub stores
        /// any name and always returns true.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> data = new List<string>();
            foreach (KeyValuePair<string, object> pair in eventData)
                data.Add(pair.Key + "=" + pair.Value);
            Engine.Report("analytics", customEventName + " " + string.Join(" ", data));
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : Object
    {
        public bool active = true;
    }

    public class VolumeProfile : Object
    {
        private readonly List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// Unity throws when the profile already holds a component of that type; this stub adds a
        /// duplicate, and TryGet then finds the first one.
        /// </summary>
        public T Add<T>() where T : VolumeComponent, new()
        {
            T component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DepthOfField : VolumeComponent { }
}

namespace UnityEngine.Experimental.U2D.Animation
{
    /// <summary>Resolves to a placeholder sprite named after the category and label.</summary>
    public class SpriteResolver : Behaviour
    {
        private string category;
        private string label;

        public string GetLabel() => label;

        public bool SetCategoryAndLabel(string category, string label)
        {
            this.category = category;
            this.label = label;
            return true;
        }

        public bool ResolveSpriteToSpriteRenderer()
        {
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            if (renderer == null)
                return false;
            renderer.sprite = new Sprite { name = category + "/" + label };
            return true;
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        public string LocalizedValue { get; internal set; }
    }

    public class StringTable : Object
    {
        private readonly Dictionary<string, StringTableEntry> entries = new Dictionary<string, StringTableEntry>();

        public string TableCollectionName;

        public StringTableEntry AddEntry(string key, string localized) => entries[key] = new StringTableEntry { LocalizedValue = localized };

        public StringTableEntry GetEntry(string key) => entries.TryGetValue(key, out StringTableEntry entry) ? entry : null;
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalizedStringDatabase
    {
        private readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();

        /// <summary>The host loads the game's tables here.</summary>
        public void AddTable(StringTable table) => tables[table.TableCollectionName] = table;

        public AsyncOperationHandle<string> GetLocalizedStringAsync(string table, string key)
        {
            StringTableEntry entry = tables.TryGetValue(table, out StringTable found) ? found.GetEntry(key) : null;
            return new AsyncOperationHandle<string>(entry != null ? entry.LocalizedValue : $"No translation found for '{key}' in {table}");
        }
    }

    public static class LocalizationSettings
    {
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>The tables are in memory, so every lookup is done at once.</summary>
    public class AsyncOperationHandle<TObject>
    {
        public bool IsDone => true;
        public TObject Result { get; }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => value(this);
            remove { }
        }

        internal AsyncOperationHandle(TObject result) => Result = result;
    }
}
