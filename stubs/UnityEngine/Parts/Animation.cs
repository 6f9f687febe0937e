// Stand-in for UnityEngine's Animator (the engine is absent): keeps the state last asked for; parameters are taken and nothing is animated.

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;

        // Outside Unity's API: the state last asked for by Play or CrossFade.
        public string StandInState { get; private set; }

        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }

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
