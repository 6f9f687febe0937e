/*
 * A plate carrying evenly spaced presets. GeneratePresets reads the cached bounds, so
 * CalculateBounds has to run before it. Each preset is detached to the world and kept in presets,
 * which RemovePlateElement uses to destroy them all. Trampolines appear here only on revive.
 */
using Telretor.Application.Managers;
using UnityEngine;
using Telretor.Managers;
using Telretor.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Telretor.Application.Entities
{
    public class PlatePresets : Plate, IPoolable
    {
        #region Properties

        protected List<Preset> presets;

        protected int presetsCount => SettingsManager.application.generationBoxPresetsOnPlatformCount;

        #endregion

        #region Lifecycle
        protected override void Awake()
        {
            base.Awake();
            // Created here once. OnCreate, OnDestroy and RemovePlateElement only clear it.
            presets = new List<Preset>();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            presets.Clear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            presets.Clear();
        }

        #endregion

        public override void RemovePlateElement()
        {
            base.RemovePlateElement();

            // After the base removes the last segment, every preset is destroyed and the list is
            // emptied.
            foreach (var preset in presets)
            {
                preset.Destroy();
            }

            presets.Clear();
        }

        public override void GeneratePresets()
        {
            Bounds plateBounds = bounds;
            // Divides the length into count + 1 sections: a length of 40 with 3 presets gives 10,
            // placing them at 10, 20 and 30, with none at either end.
            float sectionLength = plateBounds.size.z / (presetsCount + 1);

            for (int i = 0; i < presetsCount; i++)
            {
                Preset preset = PoolsManager.GetPools<Preset>().ToList().Random().Create() as Preset;
                presets.Add(preset);
                preset.SetParent(this, false);
                float positionX = 0f;
                // ArcsPreset stays centered at X 0. Other presets get an offset bounded by the
                // plate half width minus the preset half width, multiplied by
                // Mathematics.Math.Chance(50).
                if (!(preset is ArcsPreset))
                    positionX = Mathematics.Math.Random(0, plateBounds.extents.x - preset.GetBounds().extents.x) * Mathematics.Math.Chance(50);
                preset.SetPosition(positionX, 0, sectionLength * (i + 1));
                // Detached while keeping its world pose; the presets list is the only link back.
                preset.SetParent(null, true);
            }
        }

        public override void GenerateTrampoline(bool revive = false)
        {
            Node trampoline;
            float z;
            // Without revive no trampoline is placed; with it, one goes at 90 percent of the plate
            // length.
            if (revive)
            {
                trampoline = PoolsManager.CreateElement<Trampoline>();
                trampoline.SetParent(this, false);
                z = GetPlateLength() * 0.9f;
                trampoline.SetPositionZ(z);
                trampoline.SetParent(null, true);
            }
        }
    }
}
