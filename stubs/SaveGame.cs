// Replacement for the Save Game Free asset (BayatGames.SaveGameFree): each key is one JSON file,
// through Newtonsoft.Json, in the save folder Application.persistentDataPath.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        private static string file(string identifier) => Path.Combine(Application.persistentDataPath, identifier + ".json");

        public static void Save<T>(string identifier, T obj)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file(identifier), JsonConvert.SerializeObject(obj));
        }

        public static T Load<T>(string identifier) => Load(identifier, default(T));

        /// <summary>A key never saved loads as the default given.</summary>
        public static T Load<T>(string identifier, T defaultValue)
        {
            return Exists(identifier) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file(identifier))) : defaultValue;
        }

        public static bool Exists(string identifier) => File.Exists(file(identifier));
    }
}
