// Stand-in for the Unity engine (not Unity itself): the player loop that Unity runs around the
// game's scripts. This is the host-facing API that Unity would not show:
//   Engine.Reset(dataPath)             forget every object, asset, scene, time and saved-prefs cache
//   Engine.RegisterScene(name, build)  scenes in build order (their build index is the order)
//   Engine.RegisterAsset(path, asset)  prefabs, sprites, clips and controllers for Resources.Load
//   Engine.CreateAsset(name)           a GameObject that is an asset (a prefab), outside every scene
//   Engine.LoadFirstScene()            loads build index 0, as the player does at launch
//   Engine.Step()                      one frame of 1/60 game second
//   Engine.Tap()                       a touch: Input.GetMouseButtonDown(0) is true in the next frame
//   Engine.ApplicationPause(bool)      sends OnApplicationPause to every live script
//   Engine.Guard(action)               runs game code, logging what it throws as Unity does
//   Engine.Log / Engine.Printed        every line the game and the stand-ins printed
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        internal static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly List<Action> NextFrame = new List<Action>();
        internal static int DeferAwake;
        internal static int FrameCount;
        internal static SceneManagement.AsyncOperationScene PendingScene;
        internal static bool PendingTap;

        public static readonly List<string> Printed = new List<string>();
        public static event Action<string> Printing;
        public static string DataPath = "save";
        public static int ActiveSceneIndex = -1;

        public static void Log(string line)
        {
            Printed.Add(line);
            if (Printing != null) Printing(line);
        }

        public static void Reset(string dataPath)
        {
            // A script's OnDestroy may make an object anew (a singleton's Instance); it goes too.
            for (int pass = 0; pass < 10 && Objects.Count > 0; pass++)
                foreach (GameObject go in Objects.ToList())
                    DestroyNow(go);
            Objects.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            Assets.Clear();
            Scenes.Clear();
            NextFrame.Clear();
            Resources.Placeholders.Clear();
            PendingScene = null;
            PendingTap = false;
            FrameCount = 0;
            ActiveSceneIndex = -1;
            DataPath = dataPath;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            // Seeding with 0 makes every run draw the same numbers, unlike a Unity player, which
            // seeds Random differently at each launch.
            Random.InitState(0);
            Physics2D.Overlaps.Clear();
            Camera.main = null;
            Printed.Clear();
            ResetStandIns();
        }

        static void ResetStandIns()
        {
            Social.Reset();
            Purchasing.UnityPurchasing.Reset();
            Heyzap.HZInterstitialAd.Reset();
            Heyzap.HZIncentivizedAd.Reset();
            ChartboostSDK.Chartboost.Reset();
            Facebook.Unity.FB.Reset();
            global::Everyplay.Reset();
            global::OneSignal.Reset();
            UnitySimpleNotifier.SimpleNotifierImplementor.Scheduled.Clear();
            I2.Loc.LocalizationManager.Reset();
        }

        public static void RegisterScene(string name, Action build)
        {
            Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void RegisterAsset(string path, Object asset)
        {
            Assets[path] = asset;
        }

        public static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name);
            go.MakeAsset();
            return go;
        }

        public static void LoadFirstScene()
        {
            SwitchScene(0);
        }

        internal static void Later(Action action)
        {
            NextFrame.Add(action);
        }

        public static void Tap()
        {
            PendingTap = true;
        }

        public static void ApplicationPause(bool pause)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                Call(mb, "OnApplicationPause", pause);
        }

        /// <summary>The loop of one frame, in Unity's order.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.Advance();
            Input.BeginFrame(PendingTap);
            PendingTap = false;

            foreach (Action action in NextFrame.ToList())
            {
                NextFrame.Remove(action);
                Guard(action);
            }

            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }

            Physics2D.Simulate();

            // FixedUpdate is never called. Physics is stepped once per frame by Physics2D.Simulate
            // instead of on Unity's fixed timestep, which may run several times or not at all in a
            // frame.
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");

            RunCoroutines(false);

            foreach (Animator animator in LiveComponents().OfType<Animator>())
                if (animator.isActiveAndEnabled) Guard(animator.Tick);

            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");

            RunCoroutines(true);

            foreach (Object o in PendingDestroy.ToList())
            {
                PendingDestroy.Remove(o);
                DestroyNow(o);
            }

            if (PendingScene != null)
                PendingScene.Advance();
        }

        internal static void SwitchScene(int index)
        {
            foreach (GameObject go in Objects.ToList())
                if (!go.persistent && go.transform.parent == null) DestroyNow(go);

            ActiveSceneIndex = index;
            int first = Objects.Count;
            DeferAwake++;
            try { Scenes[index].Value(); }
            finally { DeferAwake--; }
            AwakeNew(first);
        }

        internal static void AwakeNew(int first)
        {
            foreach (GameObject go in Objects.Skip(first).ToList())
                if (go.activeInHierarchy) go.AwakeComponents();
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (GameObject go in Objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed) yield return c;
            }
        }

        internal static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return LiveComponents().OfType<MonoBehaviour>().Where(mb => mb.awoken);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList())
                    DestroyComponent(c);
                go.destroyed = true;
                go.transform.SetParent(null);
                Objects.Remove(go);
                return;
            }
            Component component = o as Component;
            if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in Coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame || co.readyFrame > FrameCount) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                if (co.Waiting()) continue;
                co.Resume();
            }
        }

        /// <summary>Calls a script's message (private ones too), logging what it throws.</summary>
        internal static bool Call(object target, string method, params object[] args)
        {
            MethodInfo info = FindMethod(target.GetType(), method, args);
            if (info == null) return false;
            object[] actual = info.GetParameters().Length == 0 ? new object[0] : args;
            Guard(() => info.Invoke(target, actual));
            return true;
        }

        static readonly Dictionary<string, MethodInfo> MethodCache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            string key = type.FullName + "." + name + "/" + args.Length;
            MethodInfo found;
            if (MethodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && (count == 0 || count == args.Length))
                    {
                        found = m;
                        if (count == args.Length) break;
                    }
                }
            }
            MethodCache[key] = found;
            return found;
        }

        /// <summary>Runs a script's code as Unity does: what it throws is logged, not raised.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }
    }
}
