using System;
using System.IO;
using System.Threading;
using Example;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the game from its Start scene, as example/ does, with saves in a temporary folder and
    /// what the game prints captured. A test fails if the game threw anywhere.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new();
        private int _read;

        static GameTest()
        {
            // The game's delays fire on pool threads; the runner's blocked threads must not hold them up.
            ThreadPool.SetMinThreads(16, 16);
        }

        protected GameTest()
        {
            Console.SetOut(_output);
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            Game = new Scenes();
        }

        protected Scenes Game { get; private set; }
        protected string SaveFile => Path.Combine(Application.persistentDataPath, "save.json");

        /// <summary>The program is closed and started again on the same save.</summary>
        protected void Restart(string save = null)
        {
            if (save != null) File.WriteAllText(SaveFile, save);
            Game.Dispose();
            Game = new Scenes();
        }

        /// <summary>Play from the menu, then Next through the intro, which starts the world.</summary>
        protected void Play(string save = null)
        {
            if (save != null) Restart(save);
            Game.Call("Menu", "Play");
            for (var i = 0; i < 3; i++) Tap("Next");
        }

        protected void Tap(string action)
        {
            Game.Press(action, 1f);
            Game.Release(action);
            Game.Frame();
        }

        protected void Use(string usable)
        {
            Game.Contact("UseBox", usable, true);
            Tap("Use");
        }

        /// <summary>What the game printed since the last call.</summary>
        protected string Printed()
        {
            var all = _output.ToString();
            var fresh = all[_read..];
            _read = all.Length;
            return fresh;
        }

        protected static string Save(int stage, int[] items = null, bool killed = false) => JsonConvert.SerializeObject(
            new { Blocks = new { SavablePlayerData = new { Stage = stage, Items = items ?? [], HasKillGod = killed } } });

        /// <summary>A value of the saved progress, read from the save file.</summary>
        protected JToken Saved(string key) => JObject.Parse(File.ReadAllText(SaveFile))["Blocks"]["SavablePlayerData"][key];

        protected T Get<T>(string name) => Game.Find(name).GetComponent<T>();

        protected bool Active(string name) => Game.Find(name).activeSelf;

        public void Dispose()
        {
            Game.Dispose();
            Console.SetOut(_console);
            Directory.Delete(Application.persistentDataPath, true);
            Assert.DoesNotContain("Exception", _output.ToString());
        }
    }
}
