// Stand-in for Unity's UnityEngine.Events (inspector events) and UnityEngine.SceneManagement
// (scene loading). Loading a scene destroys the loaded scene's objects and raises sceneLoaded,
// which the host answers by building that scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction _calls;

        public void AddListener(UnityAction call) => _calls += call;
        public void Invoke() => _calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call) => _calls += call;
        public void Invoke(T0 arg0) => _calls?.Invoke(arg0);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The GameObjects of the loaded scene, clones included.</summary>
        public static readonly List<GameObject> Objects = new();

        public static event Action<string> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            foreach (var gameObject in Objects.ToList())
                Object.Destroy(gameObject);
            Console.WriteLine($"scene loaded {sceneName}");
            sceneLoaded?.Invoke(sceneName);
        }
    }
}
