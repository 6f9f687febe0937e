// Stand-in for UnityEngine's Animator (the engine is absent): stores parameters, speed and the states asked for; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;
        [NonSerialized] private Dictionary<string, object> parameters;
        [NonSerialized] private HashSet<string> triggers;

        private Dictionary<string, object> Parameters { get { return parameters ?? (parameters = new Dictionary<string, object>()); } }
        private HashSet<string> Triggers { get { return triggers ?? (triggers = new HashSet<string>()); } }

        // Outside Unity's API: the state last asked for by Play or CrossFade, and the triggers set and not reset.
        public string StandInState { get; private set; }
        public IEnumerable<string> StandInTriggers { get { return Triggers; } }

        public void SetTrigger(string name) { Triggers.Add(name); }
        public void ResetTrigger(string name) { Triggers.Remove(name); }
        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public bool GetBool(string name) { object v; return Parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public float GetFloat(string name) { object v; return Parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public int GetInteger(string name) { object v; return Parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            StandInState = stateName;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1,
            float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        {
            StandInState = stateName;
        }

        public void Update(float deltaTime)
        {
        }
    }
}
