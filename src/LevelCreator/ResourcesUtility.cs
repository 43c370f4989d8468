/*
 * Reads and writes game data in two ways: player saves go as BSON to files under
 * Application.persistentDataPath, while levels and each world's starting save are read as JSON
 * text from Resources. Both ways go through Json.NET, so a saved type must round-trip through its
 * serializer.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace QuavaRa.LevelCreator
{
    /// <summary>
    /// Save files are BSON under Application.persistentDataPath; levels and the default world
    /// saves are JSON resources.
    /// </summary>
    public static class ResourcesUtility
    {
        private const string LevelsFolder = "Levels";
        private const string SaveDataFolder = "SaveData";
        private const string AnimatorsFolder = "Animators";

        private static string DataFilePath(string name, string extension)
        {
            // For name "Progress" and extension "dat" this gives
            // <persistentDataPath>/Progress.dat.
            return Path.Combine(Application.persistentDataPath, string.Format("{0}.{1}", name, extension));
        }

        public static bool CheckIfDataFileExists(string name, string extension)
        {
            return File.Exists(DataFilePath(name, extension));
        }

        public static T CreateDataFile<T>() where T : new()
        {
            // Only builds a new object; nothing is written until SaveDataToBson.
            return new T();
        }

        public static void SaveDataToBson<T>(T data, string name, string extension)
        {
            // File.Create replaces any existing file, so each save overwrites the last.
            using (FileStream stream = File.Create(DataFilePath(name, extension)))
            using (BsonDataWriter writer = new BsonDataWriter(stream))
            {
                new JsonSerializer().Serialize(writer, data);
            }
        }

        public static T LoadDataFromBson<T>(string name, string extension)
        {
            // Throws if the file is missing; check CheckIfDataFileExists first.
            using (FileStream stream = File.OpenRead(DataFilePath(name, extension)))
            using (BsonDataReader reader = new BsonDataReader(stream))
            {
                return new JsonSerializer().Deserialize<T>(reader);
            }
        }

        public static WorldSaveData LoadPredefinedSaveData(GameScenes world)
        {
            // A missing resource gives a null asset, and asset.text then throws.
            TextAsset asset = Resources.Load<TextAsset>(string.Format("{0}/{1}", SaveDataFolder, world));
            return ConvertJsonToData<WorldSaveData>(asset.text);
        }

        public static LevelData LoadLevel(GameScenes world, int level)
        {
            // The path is Levels/<world>/<level>, using the level number as given.
            TextAsset asset = Resources.Load<TextAsset>(string.Format("{0}/{1}/{2}", LevelsFolder, world, level));
            return ConvertJsonToData<LevelData>(asset.text);
        }

        public static RuntimeAnimatorController LoadCharacterAnimator(Character character)
        {
            return Resources.Load<RuntimeAnimatorController>(string.Format("{0}/{1}", AnimatorsFolder, character));
        }

        public static bool IsValidJSON(string json)
        {
            if (string.IsNullOrEmpty(json))
                return false;

            json = json.Trim();
            // Cheap shape check before parsing: a bare value such as "42" is valid JSON but is
            // rejected here.
            if (!(json.StartsWith("{") && json.EndsWith("}")) && !(json.StartsWith("[") && json.EndsWith("]")))
                return false;

            try
            {
                // Only JsonReaderException is caught and turned into false.
                JToken.Parse(json);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        public static T ConvertJsonToData<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
