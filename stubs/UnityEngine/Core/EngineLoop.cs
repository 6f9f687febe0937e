// Stand-in for the Unity player's frame loop and UnityEngine.Time (the engine is absent): the host runs frames through EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frame = 1f / 60f;
        private static float scale = 1f;
        internal static double now;
        internal static double unscaledNow;
        internal static float delta = frame;
        internal static float unscaledDelta = frame;
        internal static int frames;
        public static double timeAsDouble { get { return now; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static double unscaledTimeAsDouble { get { return unscaledNow; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static int frameCount { get { return frames; } }
        /// <summary>
        /// This value is only stored and reset: RunFrame runs no fixed step, whereas Unity calls
        /// FixedUpdate at this interval.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance()
        {
            // Every frame advances by exactly 1/60 s (scaled by timeScale for delta), whatever the
            // real elapsed time. In Unity, deltaTime is the measured frame time.
            unscaledDelta = frame;
            delta = frame * scale;
            now += delta;
            unscaledNow += unscaledDelta;
            frames++;
        }

        internal static void Reset()
        {
            scale = 1f;
            now = unscaledNow = 0;
            delta = unscaledDelta = frame;
            frames = 0;
            fixedDeltaTime = 0.02f;
        }
    }

    /// What the Unity player does each frame; the host and the tests drive it.
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool inEndOfFrame;
        private static readonly List<MonoBehaviour> runningList = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
        private static bool runningDirty;
        private static bool objectsDirty;

        /// One frame: time advances 1/60 s (scaled by timeScale); pending Starts, Update, coroutines,
        /// tweens, LateUpdate, end-of-frame coroutines, then destruction.
        public static void RunFrame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            int count = runningList.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = runningList[i];
                if ((object)mb != null && mb.running && mb.started) mb.Send(mb.messages.update);
            }
            StepCoroutines(false);
            try
            {
                DG.Tweening.DOTween.StandInUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            count = runningList.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = runningList[i];
                if ((object)mb != null && mb.running && mb.started) mb.Send(mb.messages.lateUpdate);
            }
            inEndOfFrame = true;
            StepCoroutines(true);
            inEndOfFrame = false;
            ProcessDestroys();
            Compact();
        }

        /// Runs frames until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.frame - 1e-4);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in runningList.ToArray())
            {
                if ((object)mb != null && mb.running) mb.Send(mb.messages.pause, paused);
            }
        }

        public static void SendApplicationFocus(bool focus)
        {
            foreach (MonoBehaviour mb in runningList.ToArray())
            {
                if ((object)mb != null && mb.running) mb.Send(mb.messages.focus, focus);
            }
        }

        /// Tests: destroys every object and clears time, input, PlayerPrefs memory, loaded resources and tweens.
        public static void Reset()
        {
            try
            {
                DG.Tweening.DOTween.StandInReset();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            foreach (GameObject go in objects.ToArray())
            {
                if ((object)go.tr.parentTransform == null) DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            runningList.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            runningDirty = objectsDirty = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.ClearMemory();
            Resources.ClearCache();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        internal static void AddRunning(MonoBehaviour mb)
        {
            mb.runIndex = runningList.Count;
            runningList.Add(mb);
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                startQueue.Add(mb);
            }
        }

        internal static void RemoveRunning(MonoBehaviour mb)
        {
            if (mb.runIndex >= 0 && mb.runIndex < runningList.Count && ReferenceEquals(runningList[mb.runIndex], mb)) runningList[mb.runIndex] = null;
            mb.runIndex = -1;
            runningDirty = true;
        }

        private static void RunStarts()
        {
            for (int i = 0; i < startQueue.Count; i++)
            {
                MonoBehaviour mb = startQueue[i];
                mb.startQueued = false;
                if (!mb.running || mb.started) continue;
                mb.started = true;
                if (mb.Send(mb.messages.start) is IEnumerator routine && mb.running) mb.StartCoroutine(routine);
            }
            startQueue.Clear();
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.Ready(endOfFrame)) c.Step();
            }
        }

        private static void Compact()
        {
            coroutines.RemoveAll(c => c.done);
            if (runningDirty)
            {
                runningList.RemoveAll(mb => ReferenceEquals(mb, null));
                for (int i = 0; i < runningList.Count; i++) runningList[i].runIndex = i;
                runningDirty = false;
            }
            if (objectsDirty)
            {
                objects.RemoveAll(go => go.destroyed);
                objectsDirty = false;
            }
        }

        /// Activity changed for this object (SetActive, SetParent, creation): update its subtree's behaviours.
        internal static void RefreshTree(GameObject go)
        {
            if (go.template || go.destroyed) return;
            List<Component> components = go.components;
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is MonoBehaviour mb) mb.Refresh();
            }
            List<Transform> children = go.tr.children;
            for (int i = 0; i < children.Count; i++) RefreshTree(children[i].go);
        }

        private static void ProcessDestroys()
        {
            for (int i = delayedDestroys.Count - 1; i >= 0; i--)
            {
                if (delayedDestroys[i].Value <= Time.timeAsDouble)
                {
                    destroyQueue.Add(delayedDestroys[i].Key);
                    delayedDestroys.RemoveAt(i);
                }
            }
            for (int i = 0; i < destroyQueue.Count; i++) DestroyNow(destroyQueue[i]);
            destroyQueue.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject owner = obj as GameObject ?? (obj as Component)?.go;
            if ((object)owner != null && owner.template)
            {
                Debug.LogError("Destroying assets is not permitted: " + obj.name);
                return;
            }
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy the Transform of " + obj.name + "; destroy its GameObject instead");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroying) return;
            go.destroying = true;
            RefreshTree(go);
            SendDestroy(go);
            go.tr.Detach();
            MarkDestroyed(go);
            objectsDirty = true;
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken) mb.Send(mb.messages.onDestroy);
            }
            foreach (Transform child in go.tr.children.ToArray()) SendDestroy(child.go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) Forget(mb);
            }
            foreach (Transform child in go.tr.children) MarkDestroyed(child.go);
        }

        private static void DestroyComponent(Component c)
        {
            if (!c.go.components.Contains(c)) return;
            if (c is MonoBehaviour mb)
            {
                bool wasRunning = mb.running;
                Forget(mb);
                if (wasRunning) mb.Send(mb.messages.onDisable);
                if (mb.awoken) mb.Send(mb.messages.onDestroy);
            }
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        private static void Forget(MonoBehaviour mb)
        {
            if (mb.running) RemoveRunning(mb);
            mb.running = false;
            if (mb.coroutines != null) mb.StopAllCoroutines();
        }
    }
}
