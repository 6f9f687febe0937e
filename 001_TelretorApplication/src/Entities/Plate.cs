/*
 * Holds a plate built from PlateElement segments laid end to end along local Z, plus the coins,
 * ring, trampoline and perfect lines placed on it. ScalePlate lays the segments. CalculateBounds
 * must run afterwards, since nothing else refreshes bounds, and the length getters and
 * GenerateCoins read that cached box. Event handlers turn landings and streak resets into
 * PerfectZone animations. OnDestroy releases coins, the child ring and segments, and removes the
 * plate from PlatesManager.plates, so a pooled instance comes back empty.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Managers;
using Telretor.Entities;
using Telretor.Application.Managers;
using System.Collections.Generic;
using Telretor.Mathematics;

namespace Telretor.Application.Entities
{
    public class Plate : Entity, IPoolable
    {
        /// <summary>
        /// Set by GenerateRing, which moves the ring out of the plate's hierarchy, so this field is
        /// how RemovePlateElement and PlayerRevive reach it. OnCreate clears it.
        /// </summary>
        public Ring ring;

        /// <summary>
        /// The Z where the next segment starts. ScalePlate resets it to 0, and RemovePlateElement
        /// moves it back to where the removed segment started.
        /// </summary>
        protected float lastPlateElementPosition;
        /// <summary>
        /// Z of the last coin placed. Only OnCreate resets it, so a second GenerateCoins on the
        /// same plate adds nothing unless the straight length has grown.
        /// </summary>
        protected float lastCoinPosition;

        /// <summary>
        /// World bounds of the child mesh renderers, written only by CalculateBounds.
        /// </summary>
        protected Bounds bounds;

        /// <summary>
        /// Segments in placement order; RemovePlateElement always takes the last one. The list is
        /// created once in Awake and cleared in OnDestroy for pool reuse.
        /// </summary>
        public List<PlateElement> plateElements;

        #region Properties
        /// <summary>
        /// Each property reads SettingsManager.application on every access, so a changed setting
        /// applies the next time it is used.
        /// </summary>
        protected int movingProbability => SettingsManager.application.generationMovingPlateProbability;

        protected float moveTimeMin => SettingsManager.application.generationMovingPlateTimeMin;
        protected float moveTimeMax => SettingsManager.application.generationMovingPlateTimeMax;

        protected float moveRangeMin => SettingsManager.application.generationMovingPlateRangeXMin;
        protected float moveRangeMax => SettingsManager.application.generationMovingPlateRangeXMax;

        protected float spawnRangeX => SettingsManager.application.generationRangeX;

        protected float ringOffsetZ => SettingsManager.application.generationRingOffsetZ;
        protected float ringOffsetY => SettingsManager.application.generationRingOffsetY;

        protected float angleX => SettingsManager.application.generationPlateAngle;

        protected float gapBetweenCoins => SettingsManager.application.generationDistanceBetweenCoins;
        protected float coinHeight => SettingsManager.application.generationCoinHeight;
        #endregion

        protected virtual void  Awake()
        {
            plateElements = new List<PlateElement>();
        } 

        #region Events
        public override void Subscribe()
        {
            base.Subscribe();
            Events.Reset += OnReset;
            Events.PlayerLanded += OnPlayerLanded;
            Events.StreakReset += OnStreakReseted;
        }

        /// <summary>
        /// Must remove exactly the handlers that Subscribe adds, or a pooled plate would keep
        /// receiving events.
        /// </summary>
        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.Reset -= OnReset;
            Events.PlayerLanded -= OnPlayerLanded;
            Events.StreakReset -= OnStreakReseted;
        }
        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();
            // TiltPlate leaves an X rotation on the object, so reuse starts flat again.
            SetRotationX(0);

            lastCoinPosition = 0;
            
            ring = null;
        }

        protected override void OnDestroy()
        {
            // The true argument includes inactive children, so hidden coins are released too.
            foreach (var coin in GetComponentsInChildren<Coin>(true))
            {
                coin.Destroy();
            }

            GetComponentInChildren<Ring>()?.Destroy();

            PlatesManager.plates.Remove(this);

            foreach(PlateElement element in GetComponentsInChildren<PlateElement>(true))
            {
                element.Destroy();
            }

            plateElements.Clear();

            if(GetComponent<MeshFilter>() != null)
            {
                // The plate's own mesh is swapped for an empty one, so a reused plate shows no old
                // geometry.
                GetComponent<MeshFilter>().mesh = new Mesh();
            }

            base.OnDestroy();
        }

        #region Events handling
        protected virtual void OnReset()
        {

        }
        protected virtual void OnStreakReseted()
        {
            // A streak reset hides every line on every plate, because Normal falls through to
            // HideLine.
            SetPerfectLine(Character.PerfectLandingType.Normal, false);
        }

        protected virtual void OnPlayerLanded(Plate plate, Character.PerfectLandingType perfect)
        {
            // An ignored landing leaves the lines as they are.
            if(perfect == Character.PerfectLandingType.Ignore)
                return;
            
            // Every plate receives this event. Only the landed plate passes owner true and plays
            // PerfectAnimation; the others run ShowLine or HideLine.
            SetPerfectLine(perfect, plate == this);
            
        }
        #endregion

        public void PlayerRevive()
        {
            // Acts when there is no finish plate or when this plate lies more than 50 units before
            // it. With the finish at Z 300, a plate at 240 gets a trampoline and loses its ring,
            // but one at 260 does not.
            if(PlatesManager.finishPlate == null || transform.position.z < PlatesManager.finishPlate.transform.position.z - 50f)
            {
                // The base GenerateTrampoline is empty; PlateRegular and PlatePresets place the
                // revive trampoline at 90 percent of the length.
                GenerateTrampoline(true);
                if(ring != null)
                    ring.Destroy();
                ring = null;
            }
        }

        private void SetPerfectLine(Character.PerfectLandingType perfect, bool owner)
        {
            // Includes inactive lines. A Perfect landing shows or flashes them, and any other type
            // hides them.
            foreach(var line in GetComponentsInChildren<PerfectZone>(true))
            {
                if(perfect == Character.PerfectLandingType.Perfect)
                {
                    if(owner)
                        line.PerfectAnimation();
                    else
                        line.ShowLine();
                }
                else
                    line.HideLine();
            }
        }

        #region Generation
        public virtual void ScalePlate<T>(int scaleFactor) where T : PlateElement
        {
            // Resets the start to Z 0 but keeps segments already in the list, so a second call
            // lays new ones over the old. Three segments 2 units long go to 0, 2 and 4, leaving 6;
            // a factor of zero or less adds none.
            lastPlateElementPosition = 0;                  

            for (int _ = 0; _ < scaleFactor; _++)
            {
                AddPlateElement<T>();
            }
        }

        public virtual void ScalePlate(int scaleFactor) => ScalePlate<PlateElement>(scaleFactor);

        public virtual void TiltPlate(float angle) => SetRotationX(angle);

        public virtual void AddPlateElement<T>() where T : PlateElement
        {
            PlateElement element = PoolsManager.CreateElement<T>();
            element.SetParent(this, false);
            element.SetPositionZ(lastPlateElementPosition);
            // Advances by the segment's world-space depth, so the next segment starts where this
            // one ends.
            lastPlateElementPosition += element.GetComponent<Renderer>().bounds.size.z;
            plateElements.Add(element);
        }
        
        public virtual void AddPlateElement() => AddPlateElement<PlateElement>();

        public virtual void RemovePlateElement()
        {
            if(plateElements.Count > 0)
            {
                // Rewinds to the removed segment's start, so the next AddPlateElement fills the
                // same spot. With an empty list nothing is removed, but the rest of the method
                // still runs.
                lastPlateElementPosition = plateElements[plateElements.Count - 1].GetPositionZ();
                plateElements[plateElements.Count - 1]?.Destroy();
                plateElements.Remove(plateElements[plateElements.Count - 1]);
            }

            CalculateBounds();
            // Every active coin and the ring are removed after a segment goes, since GenerateCoins
            // and GenerateRing derive their positions from the length.
            foreach(var coin in GetComponentsInChildren<Coin>())
            {
                coin.Destroy();
            }
            ring?.Destroy();
            ring = null;
        }

        public virtual void CalculateBounds()
        {
            var renderers = GetComponentsInChildren<MeshRenderer>(true);
            // With one renderer or none, bounds keeps its previous value.
            if (renderers.Length > 1)
            {
                // Index 0 is the plate's own renderer when it has one, so the seed starts from a
                // child. The loop skips the plate's own object and adds index 1 again harmlessly.
                bounds = renderers[1].bounds;
                foreach (var rend in renderers)
                {
                    if (rend.gameObject != gameObject)
                    {
                        bounds.Encapsulate(rend.bounds);
                    }
                }
            }
        }

        public virtual void GeneratePresets()
        {
        }

        public virtual void GenerateRing(bool isPreFinish, bool isBonusLevel)
        {
            Ring ring = PoolsManager.CreateElement<Ring>();
            this.ring = ring;
            ring.SetParent(this, false);
            // Placed past the last segment's end: with the plate ending at Z 12 and an offset of
            // 3, the ring sits at local Z 15.
            ring.SetPosition(0, ringOffsetY, lastPlateElementPosition + ringOffsetZ);
            ring.SelectRingType(isPreFinish, isBonusLevel);
            // Detached to the world while keeping its world pose; the plate still holds it in
            // ring.
            ring.SetParent(null, true);
        }

        public virtual void GenerateTrampoline(bool revive = false)
        {

        }

        public virtual void GenerateCoins()
        {
            // Coins start 20 percent into the straight length and continue until one passes the
            // length plus 1.
            float breakLength = GetPlateStraightPartsLength() * 0.20f;
            float coinsLength = GetPlateStraightPartsLength() + 1f;

            int i = 0;
            while (lastCoinPosition < coinsLength)
            {
                Coin coin = PoolsManager.CreateElement<Coin>();
                coin.SetParent(this, false);

                // Each coin is positioned before the loop test, so the last one lands past
                // coinsLength. A length of 20 and a gap of 2 give coins at 4, 6 ... 22, ten in
                // all. A gap of zero or less would never pass the end.
                lastCoinPosition = breakLength + (gapBetweenCoins * i);

                i++;

                coin.SetPositionZ(lastCoinPosition);
                coin.SetPositionY(coinHeight);
                
                coin.StartRotation();
            }
        }

        public virtual void StartMove()
        {

        }

        public virtual void StopMove()
        {
            // Stops every tween on the plate; the base StartMove starts none.
            StopTweens();
        }

        #endregion

        #region Getters
        /// <summary>
        /// These read the cached bounds, so they are stale until CalculateBounds runs after a
        /// change.
        /// </summary>
        public float GetPlateWidth() => bounds.size.x;
        public float GetPlateLength() => bounds.size.z;
        public float GetPlateHeight() => bounds.size.y;

        /// <summary>
        /// PlateBend overrides this to leave out its boost.
        /// </summary>
        public virtual float GetPlateStraightPartsLength() => bounds.size.z;

        #endregion

        public void Batch()
        {

        }

        private static void DrawCube(Vector3 beg, Vector3 end, Color color)
        {
        }
    }
}
