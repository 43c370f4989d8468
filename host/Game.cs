/*
 * Runs the game from text commands. The constructor resets the engine, seeds Unity's random
 * generator, registers assets before scenes and loads the first scene. Run splits each command
 * into a verb and its arguments, executes it, and returns any error followed by a report. Commands
 * find objects by class name through Find, then either call their public methods by reflection or
 * set UI controls directly; every verb except wait and show ends with exactly one Engine.Step.
 * Report reads the UI manager's private window stack and counts printed lines, so each report
 * shows only the new output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The Unity player's part: registers the scenes and engine assets, loads scene 0, runs
    /// frames and turns typed commands into taps and clicks. After each command it reports the
    /// open windows (top last), the visible texts of the top window and the lines printed
    /// meanwhile.
    /// </summary>
    public sealed class Game
    {
        /// <summary>
        /// Fixed seed, so the same command sequence draws the same UnityEngine.Random values.
        /// </summary>
        public const int Seed = 7;
        /// <summary>
        /// How many Engine.Printed lines earlier reports have already shown.
        /// </summary>
        int reported;

        /// <summary>A link, when given, is the one that opened the app.</summary>
        public Game(string dataPath, string link = null)
        {
            Engine.Reset(dataPath);
            // The link is opened after the reset and before anything is registered or loaded.
            if (link != null) Facebook.Unity.FB.OpenAppLink(link);
            UnityEngine.Random.InitState(Seed);
            // Assets come before scenes because scene builders load prefabs, sprites and
            // controllers by name.
            Assets.Register();
            Scenes.Register();
            Engine.LoadFirstScene();
        }

        public void Quit()
        {
            PlayerPrefs.Save();
        }

        public string Run(string command)
        {
            // Splitting on a null separator array splits on any whitespace; a blank command
            // returns empty text with no report.
            string[] words = command.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            string error = Execute(words[0], words.Skip(1).ToArray());
            // An error, if any, sits on its own line above the report.
            return (error == null ? string.Empty : error + "\n") + Report();
        }

        /// <summary>
        /// Returns an error text or null. Verbs that break fall through to a single Engine.Step,
        /// while wait steps its own frames and show only reports.
        /// </summary>
        string Execute(string verb, string[] args)
        {
            switch (verb)
            {
                case "wait":
                    // Seconds at 60 steps each, rounded: "wait 0.25" gives 15 steps, and "wait
                    // 0.01" gives 0.6, rounded to 1. The invariant culture makes "." the decimal
                    // point.
                    int frames = (int)Math.Round(float.Parse(args[0], CultureInfo.InvariantCulture) * 60);
                    for (int i = 0; i < frames; i++) Engine.Step();
                    return null;
                case "tap":
                    Engine.Tap();
                    break;
                case "click":
                    Component target = Find(args[0]);
                    if (target == null) return "no active " + args[0];
                    // Takes the first public method with that name and exactly as many parameters
                    // as words remain after the target and method name; "click X M a b" needs a
                    // public M with two parameters.
                    MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == args[1] && m.GetParameters().Length == args.Length - 2);
                    if (method == null) return "no method " + args[1];
                    // Word i + 2 becomes parameter i: enums by case-insensitive name, everything
                    // else through Convert.ChangeType with the invariant culture.
                    object[] values = method.GetParameters().Select((p, i) => Convert(args[i + 2], p.ParameterType)).ToArray();
                    Engine.Guard(() => method.Invoke(target, values));
                    break;
                case "press":
                    IPointerClickHandler handler = Child<IPointerClickHandler>(args[0]);
                    if (handler == null) return "nothing to press on " + args[0];
                    // The click goes straight to the handler in a new event for the current
                    // EventSystem, with no raycast or hit test.
                    handler.OnPointerClick(new PointerEventData(EventSystem.current));
                    break;
                case "slide":
                    Slider slider = Child<Slider>(args[0]);
                    if (slider == null) return "no slider on " + args[0];
                    // Setting value raises the slider's change event when the value differs.
                    slider.value = float.Parse(args[1], CultureInfo.InvariantCulture);
                    break;
                case "toggle":
                    Toggle toggle = Child<Toggle>(args[0]);
                    if (toggle == null) return "no toggle on " + args[0];
                    // Flipping isOn raises the toggle's change event, as a tap would.
                    toggle.isOn = !toggle.isOn;
                    break;
                case "swipe":
                    HorizontalScrollSnap scroller = Child<HorizontalScrollSnap>(args[0]);
                    if (scroller == null) return "no paged scroller on " + args[0];
                    scroller.ChangeScreen(int.Parse(args[1]));
                    break;
                case "pause":
                case "resume":
                    Engine.ApplicationPause(verb == "pause");
                    break;
                case "link":
                    Facebook.Unity.FB.OpenAppLink(args[0]);
                    // The link is opened first, then a pause and resume pair runs, so the app
                    // handles it on returning to the foreground.
                    Engine.ApplicationPause(true);
                    Engine.ApplicationPause(false);
                    break;
                case "push":
                    Engine.ApplicationPause(true);
                    Engine.ApplicationPause(false);
                    // The delivery comes after the resume; args[0] is passed both as the first
                    // argument and as the "action" entry.
                    OneSignal.Deliver(args[0], new Dictionary<string, object> { { "action", args[0] } });
                    break;
                case "show":
                    return null;
                default:
                    return "unknown command " + verb;
            }
            // One frame for every acting verb, so its effects appear in the report.
            Engine.Step();
            return null;
        }

        /// <summary>"Type" or "Type#n": the n-th (from 0) active object with a component of that type.</summary>
        static Component Find(string spec)
        {
            // "Shop#1" gives index 1; without "#" the index is 0. The match is on the exact class
            // name, not on a base class or namespace.
            string[] parts = spec.Split('#');
            int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            return Object.FindObjectsOfType<Component>().Where(c => c.GetType().Name == parts[0]).Skip(index).FirstOrDefault();
        }

        /// <summary>The first T on the object named by spec or below it.</summary>
        static T Child<T>(string spec) where T : class
        {
            // Null when Find matches nothing; otherwise the search covers the object and its
            // children.
            Component target = Find(spec);
            return target == null ? null : target.GetComponentInChildren<T>();
        }

        static object Convert(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public static List<Window> OpenWindows()
        {
            UIManager manager = Object.FindObjectOfType<UIManager>();
            // Reads the manager's private _activeWindows stack by reflection; with no UIManager in
            // the scene the result is an empty list.
            Stack<Window> stack = manager == null ? null : (Stack<Window>)typeof(UIManager).GetField("_activeWindows", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            // A Stack enumerates from the top, so reversing puts the bottom window first and the
            // top last.
            return stack == null ? new List<Window>() : stack.Reverse().ToList();
        }

        public string Report()
        {
            StringBuilder text = new StringBuilder();
            List<Window> windows = OpenWindows();
            // For example, "windows: MainMenu > Settings" when Settings is open over the main
            // menu.
            text.AppendLine(string.Format("[{0}] windows: {1}", QuavaRa.GameManager.Instance.ActiveScene, string.Join(" > ", windows.Select(w => w.GetType().Name))));
            if (windows.Count > 0)
            {
                Window top = windows.Last();
                // Only non-empty texts are listed, each by its path from the top window, with line
                // breaks shown as " / ".
                foreach (Text label in top.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                    text.AppendLine("  " + Path(label.transform, top.transform) + ": " + label.text.Replace("\n", " / "));
            }
            foreach (string line in Engine.Printed.Skip(reported))
                text.AppendLine("  | " + line);
            // Records the count now, so the next report starts after these lines.
            reported = Engine.Printed.Count;
            return text.ToString();
        }

        static string Path(Transform t, Transform root)
        {
            // Climbs to the window or the scene root, whichever comes first; a label "title" under
            // "item0" under Shop prints "Shop/item0/title".
            return t == root || t.parent == null ? t.name : Path(t.parent, root) + "/" + t.name;
        }
    }
}
