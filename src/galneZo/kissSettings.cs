using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace galneZo
{
    /// <summary>
    /// Stores the dictionary as two parallel lists, because the engine's serializer cannot store a
    /// Dictionary directly.
    /// </summary>
    [Serializable]
    public class kissSettings : ISerializationCallbackReceiver
    {
        [SerializeField]
        List<string> _keys = new List<string> { "3", "4", "5" };

        [SerializeField]
        List<string> _values = new List<string> { "I", "Love", "Unity" };

        public Dictionary<string, string> Settings = new Dictionary<string, string>();

        public void OnBeforeSerialize()
        {
            _keys.Clear();
            _values.Clear();

            foreach (var kvp in Settings)
            {
                _keys.Add(kvp.Key);
                _values.Add(kvp.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Settings = new Dictionary<string, string>();

            // Pairs are matched by position; extra entries in the longer list are dropped. A
            // duplicate key keeps the value of its first occurrence.
            for (int i = 0; i != Math.Min(_keys.Count, _values.Count); i++)
                if (!Settings.ContainsKey(_keys[i]))
                    Settings.Add(_keys[i], _values[i]);
        }
    }
}
