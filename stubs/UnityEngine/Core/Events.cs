// Stand-in for UnityEngine.Events (the engine is absent): a UnityEvent without listeners (the inspector-wired ones are absent
// and the code adds none).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        public void Invoke()
        {
        }
    }
}
