using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using QuavaRa;
using QuavaRa.LevelCreator;
using QuavaRa.UI;
using UnityEngine;
using Xunit;
using Xunit.Sdk;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the game through the host, in its own data folder, driven by the commands a
    /// person types. A command that makes the game log an exception or an error fails the test.
    /// </summary>
    public sealed class Session : IDisposable
    {
        /// <summary>Frames after the hero starts running at which a tap wins each level, by world.</summary>
        static readonly int[][][] Taps =
        {
            new[] { new[] { 80 }, new[] { 90, 220 }, new[] { 60, 160 }, new[] { 130, 155 }, new[] { 80, 240 } },
            new[] { new[] { 80, 240 }, new[] { 90, 220 }, new[] { 60, 160 }, new[] { 130, 155 }, new[] { 80 } },
            new[] { new[] { 90, 220 }, new[] { 60, 160 }, new[] { 130, 155 }, new[] { 80, 240 }, new[] { 80 } },
        };

        public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>A link, when given, is the one that launches the app.</summary>
        public Session(string link = null)
        {
            Game = new Game(Data, link);
        }

        public Game Game { get; private set; }

        public string Run(params string[] commands)
        {
            string output = string.Empty;
            foreach (string command in commands)
            {
                int before = Engine.Printed.Count;
                output = Game.Run(command);
                string fault = Engine.Printed.Skip(before).FirstOrDefault(l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
                if (fault != null) throw new XunitException("'" + command + "' logged " + fault);
            }
            return output;
        }

        public void Relaunch(string link = null)
        {
            Game.Quit();
            Game = new Game(Data, link);
        }

        /// <summary>How many printed lines begin with the text.</summary>
        public int Printed(string start)
        {
            return Engine.Printed.Count(l => l.StartsWith(start));
        }

        public List<string> Windows
        {
            get { return Game.OpenWindows().Select(w => w.GetType().Name).ToList(); }
        }

        public string Top
        {
            get { return Windows.LastOrDefault(); }
        }

        public T Window<T>() where T : Window
        {
            return UIManager.Instance.GetWindow<T>();
        }

        public T Find<T>(int index = 0) where T : Object
        {
            return Object.FindObjectsOfType<T>()[index];
        }

        public GameEngine Level
        {
            get { return Object.FindObjectOfType<GameEngine>(); }
        }

        public Player Hero
        {
            get { return Object.FindObjectOfType<Player>(); }
        }

        public T Saved<T>(string name)
        {
            return ResourcesUtility.LoadDataFromBson<T>(name, "dat");
        }

        /// <summary>A serialized field of a game object, as the inspector shows it.</summary>
        public static T Field<T>(object target, string name)
        {
            for (System.Type t = target.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new XunitException("no field " + name);
        }

        public static string Wait(int frames)
        {
            return "wait " + (frames / 60.0).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public void WaitUntil(Func<bool> condition, int frames = 6000)
        {
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return;
                Run(Wait(1));
            }
            throw new XunitException("waited in vain");
        }

        public void ToMenu()
        {
            Run("wait 4");
        }

        /// <summary>From the main menu through world and level select into a level.</summary>
        public void OpenLevel(int world, int level)
        {
            Run("click MainMenu OnPlayButtonClicked", "click WorldItem#" + world + " OnWorldItemSelected", "press GridItem#" + level, "wait 2.5");
        }

        /// <summary>Taps at the given frames after the hero starts to run.</summary>
        public void Tap(params int[] frames)
        {
            WaitUntil(() => Hero.IsRunning);
            int at = 0;
            foreach (int frame in frames)
            {
                if (frame > at) Run(Wait(frame - at));
                Run("tap");
                at = frame + 1;
            }
        }

        /// <summary>Plays the open level to the portal and the complete menu.</summary>
        public void Win(int world, int level)
        {
            Tap(Taps[world][level]);
            WaitUntil(() => Top == "CompleteMenu" || Top == "SystemPopup");
        }

        public void Dispose()
        {
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}
