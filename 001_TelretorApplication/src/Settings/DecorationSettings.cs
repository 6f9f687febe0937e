using UnityEngine;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Settings
{
    /// <summary>
    /// One roadside look: the decoration spawned in rows on both sides of the track, where it
    /// stands, and the colours of the level. DecorationsManager loads every one under Decorations/.
    /// </summary>
    [CreateAssetMenu(menuName = "Telretor/Application/DecorationSettings")]
    public class DecorationSettings : ScriptableObject
    {
        [Header("Decoration")]
        public Decoration decoration;
        public LevelsManager.LevelType levelType;
        public int rows;
        public int height;

        [Header("Offsets")]
        public float positionX;
        public float offsetBetweenRows;
        public float offsetXMax;
        public float offsetY;
        public float randomY;
        public float offsetZMin;
        public float offsetZMax;
        public float cameraOffsetZ;
        public float lastPlateOffsetY;

        [Header("Colors")]
        public Color backgroundColor;
        public Color boxColor;
        public Color plateColor;
    }
}
