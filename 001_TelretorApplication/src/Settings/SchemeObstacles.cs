using UnityEngine;

namespace Telretor.Application.Settings
{
    /// <summary>
    /// Colours that mark deadly obstacles; may be empty, then obstacles are red.
    /// </summary>
    [CreateAssetMenu(menuName = "Telretor/Application/SchemeObstacles")]
    public class SchemeObstacles : ScriptableObject
    {
        [Header("Obstacles")]
        public Color32[] deadlyObstacleColors;
    }
}
