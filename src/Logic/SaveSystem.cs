using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Logic
{
    /// <summary>
    /// Writes and reads the SaveContainer as one JSON file in Application.persistentDataPath.
    /// </summary>
    public class SaveSystem
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "save.json");

        public void Save(SaveContainer container)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(container, Formatting.Indented));
        }


        /// <summary>
        /// Returns null while there is no save yet.
        /// </summary>
        public SaveContainer Load()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<SaveContainer>(File.ReadAllText(FilePath))
                : null;
        }


        public void Delete()
        {
            File.Delete(FilePath);
        }
    }
}
