// Stand-in for TabTale's StateModel<T>: a model whose data lives in the game's store, DB/game.db
// under Application.persistentDataPath, one JSON entry a model, written with LitJson. The data is
// read when the model is made and written by Save().
using System.IO;
using LitJson;
using UnityEngine;

namespace TabTale
{
    public class StateModel<T> where T : new()
    {
        protected T _data;

        public StateModel()
        {
            JsonData store = ReadStore();
            string key = GetType().FullName;
            _data = store.ContainsKey(key) ? JsonMapper.ToObject<T>(store[key].ToJson()) : new T();
        }

        public static string StorePath { get { return Path.Combine(Application.persistentDataPath, "DB", "game.db"); } }

        static JsonData ReadStore()
        {
            if (!File.Exists(StorePath)) return JsonMapper.ToObject("{}");
            return JsonMapper.ToObject(File.ReadAllText(StorePath));
        }

        public bool Save()
        {
            JsonData store = ReadStore();
            store[GetType().FullName] = JsonMapper.ToObject(JsonMapper.ToJson(_data));
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, store.ToJson());
            return true;
        }
    }
}
