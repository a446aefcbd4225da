// Stands in for the 'Save Game Free' asset (older Saver API): Save writes the object as JSON
// (System.Text.Json, fields included) to persistentDataPath/<name>, Load reads it back.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SaveGameFree
{
    public enum PathType
    {
        PersistentDataPath
    }

    public static class Saver
    {
        static JsonSerializerOptions options;

        public static event Action<object> OnSaved;
        public static event Action<object> OnLoaded;

        /// <summary>Sets the default serializer settings (JSON with public fields).</summary>
        public static void InitializeDefault()
        {
            options = new JsonSerializerOptions { IncludeFields = true };
        }

        public static string GetFilePath(string fileName, PathType pathType)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static void Save<T>(T obj, string fileName, PathType pathType)
        {
            if (options == null) InitializeDefault();
            string path = GetFilePath(fileName, pathType);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(obj, options));
            OnSaved?.Invoke(obj);
        }

        /// <summary>The saved object, or default(T) when there is no such file.</summary>
        public static T Load<T>(string fileName, PathType pathType)
        {
            if (options == null) InitializeDefault();
            string path = GetFilePath(fileName, pathType);
            if (!File.Exists(path)) return default(T);
            T obj = JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
            OnLoaded?.Invoke(obj);
            return obj;
        }
    }
}
