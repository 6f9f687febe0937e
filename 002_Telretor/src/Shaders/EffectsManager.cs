using UnityEngine;

namespace Telretor.Shaders
{
    /// <summary>
    /// Screen effects' shared values: the colour that the rect fog blends the scene into.
    /// </summary>
    public static class EffectsManager
    {
        public static Color rectFogColor;

        public static void SetRectFogColor(Color color) => rectFogColor = color;
    }
}
