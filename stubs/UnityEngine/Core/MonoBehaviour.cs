// Stand-in for UnityEngine.MonoBehaviour and coroutines (the engine is absent): lifecycle state, messages found by name, coroutine stepping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool running;
        internal bool started;
        internal bool startQueued;
        internal int runIndex = -1;
        internal List<Coroutine> coroutines;
        private Messages messageSet;

        internal Messages messages
        {
            get { return messageSet ?? (messageSet = Messages.Of(GetType())); }
        }

        /// Brings the lifecycle in line with the current state: Awake, OnEnable, OnDisable, stopping coroutines.
        internal void Refresh()
        {
            if (destroyed || go.template) return;
            bool active = go.activeInHierarchy;
            if (!awoken)
            {
                if (!active) return;
                awoken = true;
                Send(messages.awake);
                if (destroyed) return;
                active = go.activeInHierarchy;
            }
            if (!active && coroutines != null) StopAllCoroutines();
            bool want = active && enabled;
            if (want && !running)
            {
                running = true;
                EngineLoop.AddRunning(this);
                Send(messages.onEnable);
            }
            else if (!want && running)
            {
                running = false;
                EngineLoop.RemoveRunning(this);
                Send(messages.onDisable);
            }
        }

        internal object Send(MethodInfo method, params object[] args)
        {
            if (method == null) return null;
            try
            {
                return method.Invoke(this, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            if (coroutines == null) coroutines = new List<Coroutine>();
            coroutines.Add(c);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            if (coroutines == null) return;
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
        }
    }

    /// The messages a MonoBehaviour type answers, found once per type by name (any visibility, most derived first).
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy, pause, focus;

        internal static Messages Of(Type type)
        {
            Messages m;
            if (cache.TryGetValue(type, out m)) return m;
            m = new Messages
            {
                awake = Find(type, "Awake", null),
                onEnable = Find(type, "OnEnable", null),
                start = Find(type, "Start", null),
                update = Find(type, "Update", null),
                lateUpdate = Find(type, "LateUpdate", null),
                onDisable = Find(type, "OnDisable", null),
                onDestroy = Find(type, "OnDestroy", null),
                pause = Find(type, "OnApplicationPause", typeof(bool)),
                focus = Find(type, "OnApplicationFocus", typeof(bool))
            };
            cache[type] = m;
            return m;
        }

        internal static MethodInfo Find(Type type, string name, Type parameter)
        {
            Type[] parameters = parameter == null ? Type.EmptyTypes : new[] { parameter };
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, parameters, null);
                if (m != null) return m;
            }
            return null;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        /// <summary>
        /// Unity's WaitForSeconds takes the delay in its constructor, but this class has only the
        /// parameterless one, so seconds stays 0 and yielding it resumes on the next frame, like
        /// yielding null.
        /// </summary>
        internal readonly float seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        /// <summary>
        /// As with WaitForSeconds, this class has no constructor that takes the delay, so seconds
        /// stays 0 and the wait ends on the next frame. Unity's WaitForSecondsRealtime takes the
        /// delay in its constructor and derives from CustomYieldInstruction, not YieldInstruction.
        /// </summary>
        internal readonly float seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// A running coroutine: a stack of enumerators (nested ones run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait
        {
            Frame,
            Scaled,
            Realtime,
            EndOfFrame,
            Routine
        }

        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Wait wait;
        private int readyFrame;
        private double resumeAt;
        private Coroutine awaited;
        private List<Coroutine> waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            stack.Clear();
            owner.coroutines?.Remove(this);
        }

        /// A coroutine that waited for this one goes on at once, in the same frame.
        private void Finish()
        {
            Stop();
            if (waiters == null) return;
            foreach (Coroutine waiter in waiters)
            {
                if (!waiter.done && waiter.wait == Wait.Routine && waiter.awaited == this) waiter.Step();
            }
            waiters = null;
        }

        /// Whether the coroutine should resume in the regular (after Update) or end-of-frame pass.
        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (endOfFrame) return wait == Wait.EndOfFrame && Time.frameCount >= readyFrame;
            switch (wait)
            {
                case Wait.Frame: return Time.frameCount >= readyFrame;
                case Wait.Scaled: return Time.frameCount >= readyFrame && Time.timeAsDouble >= resumeAt;
                case Wait.Realtime: return Time.frameCount >= readyFrame && Time.unscaledTimeAsDouble >= resumeAt;
                case Wait.Routine: return awaited.done;
                default: return false;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator e = stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object y = e.Current;
                readyFrame = Time.frameCount + 1;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (other.done) continue;
                    wait = Wait.Routine;
                    awaited = other;
                    if (other.waiters == null) other.waiters = new List<Coroutine>();
                    other.waiters.Add(this);
                }
                else if (y is WaitForSeconds seconds)
                {
                    wait = Wait.Scaled;
                    resumeAt = Time.timeAsDouble + seconds.seconds;
                }
                else if (y is WaitForSecondsRealtime realtime)
                {
                    wait = Wait.Realtime;
                    resumeAt = Time.unscaledTimeAsDouble + realtime.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    wait = Wait.EndOfFrame;
                    readyFrame = EngineLoop.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                else
                {
                    wait = Wait.Frame;
                }
                return;
            }
        }
    }
}
