// Stand-in for the Unity player loop: fixed frames, the message order, coroutines, Invoke, deferred
// Destroy and scene loads, plus the input calls (click, hold, key, wait, pause) that the start's console
// and the tests use to drive the game the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        private const float Epsilon = 1e-4f;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool inFrame;
        internal static int pendingScene = -1;

        /// <summary>Set by Application.Quit: the run is over.</summary>
        public static bool HasQuit { get; internal set; }

        /// <summary>Every line Debug.Log printed since the last Reset.</summary>
        public static readonly List<string> Printed = new List<string>();

        /// <summary>Destroys every object and starts the clock, the settings and the folders afresh.</summary>
        public static void Reset(string persistentDataPath, string streamingAssetsPath)
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            keysDown.Clear();
            pendingScene = -1;
            Time.Reset();
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
            Android.Permission.granted.Clear();
            Resources.assets.Clear();
            HasQuit = false;
            lock (Errors) Errors.Clear();
            lock (Printed) Printed.Clear();
        }

        /// <summary>One frame of 1/30 s: Start, Update, Invoke, coroutines, end of frame, Destroy.</summary>
        public static void Frame()
        {
            inFrame = true;
            Time.Advance();
            var live = Live();
            foreach (var c in live)
                if (!c.started && Running(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
            foreach (var c in live)
                if (c.started && Running(c)) Send(c, "Update");
            foreach (var call in invokes.ToArray())
            {
                if (call.owner.destroyed) invokes.Remove(call);
                if (call.owner.destroyed || Time.time + Epsilon < call.due) continue;
                if (call.rate > 0) call.due += call.rate;
                else invokes.Remove(call);
                Send(call.owner, call.method);
            }
            Networking.UnityWebRequest.Settle();
            foreach (var co in coroutines.ToArray())
                if (!co.done && !co.endOfFrame && co.ready()) Step(co);
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.endOfFrame) Step(co);
            coroutines.RemoveAll(co => co.done);
            foreach (var item in pendingDestroy.ToArray())
                if (Time.time + Epsilon >= item.due)
                {
                    pendingDestroy.Remove(item);
                    DestroyNow(item.obj);
                }
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                SceneManagement.SceneManager.LoadNow(scene);
            }
            keysDown.Clear();
            inFrame = false;
        }

        private static bool Running(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        /// <summary>The awoken components of the active objects, in hierarchy order.</summary>
        internal static List<Component> Live()
        {
            var list = new List<Component>();
            void Walk(GameObject go)
            {
                if (go.destroyed || !go.activeSelf) return;
                list.AddRange(go.comps.Where(c => !(c is Transform) && c.awoken));
                foreach (var child in go.transform.children.ToArray()) Walk(child.gameObject);
            }
            foreach (var root in roots.ToArray()) Walk(root);
            return list;
        }

        /// <summary>Runs a coroutine to its next yield and works out when it goes on.</summary>
        internal static void Step(Coroutine co)
        {
            co.endOfFrame = false;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            int frame = Time.frameCount;
            switch (co.routine.Current)
            {
                case WaitForSeconds wait:
                    float due = Time.time + wait.seconds;
                    co.ready = () => Time.time + Epsilon >= due;
                    break;
                case WaitForSecondsRealtime wait:
                    float realDue = Time.realtimeSinceStartup + wait.seconds;
                    co.ready = () => Time.realtimeSinceStartup + Epsilon >= realDue;
                    break;
                case WaitForEndOfFrame _:
                    co.endOfFrame = true;
                    break;
                case AsyncOperation operation:
                    co.ready = () => operation.isDone && Time.frameCount > frame;
                    break;
                case Coroutine inner:
                    co.ready = () => inner.done;
                    break;
                case IEnumerator routine:
                    var nested = co.owner.StartCoroutine(routine);
                    co.ready = () => nested == null || nested.done;
                    break;
                default:
                    co.ready = () => Time.frameCount > frame;
                    break;
            }
        }

        /// <summary>Finds an object by its path from a root, such as Canvas/LoginPage/Button; Name[1] is the second of that name.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            var root = Child(roots.Select(r => r.transform).ToList(), parts[0]);
            if (root == null || parts.Length == 1) return root?.gameObject;
            return root.Find(parts[1])?.gameObject;
        }

        private static GameObject Target(string path)
        {
            var go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                Debug.Log(go == null ? "No object at " + path : path + " is not active");
                return null;
            }
            return go;
        }

        private static void Pointer<T>(GameObject go, Action<T, PointerEventData> send)
        {
            foreach (var c in go.comps.ToArray())
                if (c is T handler && Running(c))
                {
                    try
                    {
                        send(handler, new PointerEventData());
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
        }

        /// <summary>Pointer down, up and click on the object, then a frame.</summary>
        public static void Click(string path)
        {
            var go = Target(path);
            if (go != null)
            {
                Pointer<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
                Pointer<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e));
                Pointer<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e));
            }
            Frame();
        }

        /// <summary>Pointer down, the seconds pass, pointer up: a long press.</summary>
        public static void Hold(string path, float seconds)
        {
            var go = Target(path);
            if (go == null)
            {
                Frame();
                return;
            }
            Pointer<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
            Wait(seconds);
            Pointer<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e));
            Frame();
        }

        /// <summary>The key is down for one frame.</summary>
        public static void Key(string keyName)
        {
            if (Enum.TryParse(keyName, true, out KeyCode key)) keysDown.Add(key);
            else Debug.Log("Unknown key " + keyName);
            Frame();
        }

        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 30));
            for (int i = 0; i < frames && !HasQuit; i++) Frame();
        }

        public static void Pause() { Broadcast("OnApplicationPause", true); Frame(); }
        public static void Resume() { Broadcast("OnApplicationPause", false); Frame(); }

        /// <summary>Application messages reach the scripts of active objects, as Unity sends them.</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var c in Live()) Send(c, message, args);
        }

        /// <summary>
        /// Every active Text (one whose colour, times that of the Images it stands on, is not fully
        /// transparent) with its path, and every active Button, Toggle and Slider with its state.
        /// </summary>
        public static string Look()
        {
            var sb = new StringBuilder();
            void Walk(GameObject go, string path, float alpha)
            {
                var image = go.GetComponent<Image>();
                if (image != null && image.enabled) alpha *= image.color.a;
                foreach (var c in go.comps)
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    if (c is Text text && text.text != null && text.text != "" && alpha * text.color.a > 0)
                        sb.AppendLine(path + ": " + text.text.Replace("\n", " | "));
                    string off = c is Selectable s && !s.interactable ? ", disabled" : "";
                    if (c is Button) sb.AppendLine(path + " [Button" + off + "]");
                    if (c is Toggle toggle) sb.AppendLine(path + " [Toggle " + (toggle.isOn ? "on" : "off") + off + "]");
                    if (c is Slider slider) sb.AppendLine(path + " [Slider " + slider.value.ToString("0.##") + "/" + slider.maxValue.ToString("0.##") + "]");
                }
                foreach (var child in go.transform.children.ToArray())
                    if (child.gameObject.activeSelf) Walk(child.gameObject, path + "/" + Name(child, go.transform.children), alpha);
            }
            var rootList = roots.Select(r => r.transform).ToList();
            foreach (var root in rootList.ToArray())
                if (root.gameObject.activeSelf) Walk(root.gameObject, Name(root, rootList), 1f);
            return sb.ToString();
        }

        private static string Name(Transform t, List<Transform> siblings)
        {
            var same = siblings.Where(s => s.gameObject.name == t.gameObject.name).ToList();
            return same.Count > 1 ? t.gameObject.name + "[" + same.IndexOf(t) + "]" : t.gameObject.name;
        }
    }
}
