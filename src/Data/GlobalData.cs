using System;
using System.Collections.Generic;
using Logic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

namespace Data
{
    /// <summary>
    /// Parameterless callback. Handlers such as World.OnDataChanged read the data again themselves.
    /// </summary>
    public delegate void DataEventFunc();


    /// <summary>
    /// Asset holding the current data, one block per type. Each edit is saved through SaveSystem
    /// and then reported to the type's subscribers.
    /// </summary>
    [CreateAssetMenu(fileName = "GlobalData", menuName = "Data/GlobalData")]
    public class GlobalData : ScriptableObject
    {
        [Inject] private SaveSystem _saveSystem;

        private SaveContainer _save;
        private readonly Dictionary<Type, DataEventFunc> _subscribers = new();


        /// <summary>
        /// The saved data of that type, or a fresh start while nothing of it is saved.
        /// </summary>
        public T Get<T>() where T : ISavableData, new()
        {
            _save ??= _saveSystem.Load() ?? new SaveContainer();
            var key = typeof(T).Name;
            // Blocks read from the file are JSON until their type first asks for them.
            var data = _save.Blocks.TryGetValue(key, out var block)
                ? block is JToken json ? json.ToObject<T>() : (T)block
                : new T();
            _save.Blocks[key] = data;
            return data;
        }


        public void Edit<T>(Action<T> edit) where T : ISavableData, new()
        {
            edit(Get<T>());
            _saveSystem.Save(_save);

            _subscribers.GetValueOrDefault(typeof(T))?.Invoke();
        }


        public void SubscribeTo<T>(DataEventFunc handler) where T : ISavableData
        {
            _subscribers[typeof(T)] = _subscribers.GetValueOrDefault(typeof(T)) + handler;
        }


        public void UnsubscribeFrom<T>(DataEventFunc handler) where T : ISavableData
        {
            _subscribers[typeof(T)] = _subscribers.GetValueOrDefault(typeof(T)) - handler;
        }


        /// <summary>
        /// Removes the save file; the data is a fresh start again.
        /// </summary>
        public void DeleteSaveData()
        {
            _saveSystem.Delete();
            _save = new SaveContainer();
        }
    }
}
