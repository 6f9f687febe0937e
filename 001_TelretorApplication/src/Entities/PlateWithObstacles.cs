/*
 * A plate made of wide elements that carries a box set on one element and randomly placed
 * obstacles on the rest. GenerateObstacles clears the old obstacles, picks the box element and
 * fills the others. Each obstacle is placed in its element's local space, checked for spacing
 * against those already accepted, and then unparented. Because of that, the obstacles list and
 * boxesPreset are the plate's only handle on these objects. ScalePlate and RemovePlateElement
 * destroy them when the elements under them change.
 */
using System.Collections.Generic;
using System.Linq;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class PlateWithObstacles : Plate, IPoolable
    {
        /// <summary>
        /// Holds only accepted obstacles, and CanSpawnHere measures spacing against this list.
        /// </summary>
        protected List<Obstacle> obstacles;
        protected Node boxesPreset;

        protected int obstaclesPerPlatePart => SettingsManager.application.generationObstaclesPerPlatePart;
        protected float minDistanceBetweenObstacles => SettingsManager.application.generationDistanceBetweenObstacles;

        #region Methods

        protected override void Awake()
        {
            base.Awake();

            obstacles = new List<Obstacle>();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Empties the list and drops the box set, so a reused plate starts without them.
            obstacles.Clear();

            boxesPreset = null;
        }

        public override void ScalePlate(int scaleFactor)
        {
            // Obstacles and the box set are removed before rescaling, since they were placed
            // against the old element layout. They were unparented when placed, so the list and
            // the field hold them.
            foreach(Obstacle obstacle in obstacles)
                obstacle.Destroy();

            obstacles.Clear();

            if(boxesPreset != null)
                boxesPreset.Destroy();

            boxesPreset = null;

            ScalePlate<PlateElementWide>(scaleFactor);
        }

        public override void AddPlateElement() =>
            AddPlateElement<PlateElementWide>();

        public override void RemovePlateElement()
        {
            base.RemovePlateElement();

            foreach(Obstacle obstacle in obstacles)
            {
                // An obstacle counts as off the plate when its world Z passes the plate's Z plus
                // its length; this test must match the RemoveAll below.
                if(obstacle.transform.position.z > GetPositionZ() + GetPlateLength())
                    obstacle.Destroy();
            }

            // The removed ones go back to their pool, so they leave the list too.
            obstacles.RemoveAll(obstacle => obstacle.transform.position.z > GetPositionZ() + GetPlateLength());

            if(boxesPreset != null && boxesPreset.transform.position.z > GetPositionZ() + GetPlateLength())
            {
                boxesPreset.Destroy();
                boxesPreset = null;
            }
        }

        public virtual void GenerateObstacles()
        {
            foreach(Obstacle obstacle in obstacles)
                obstacle.Destroy();

            obstacles.Clear();

            // The lower bound of 1 keeps the box set off the first element.
            int emptyElement = Math.Random(1, plateElements.Count - 1);

            for(int i = 0; i < plateElements.Count; i++)
            {
                if(i == emptyElement)
                    SpawnBoxes(emptyElement);
                else
                    SpawnObstaclesOnPlateElement(i);
            }
        }

        protected virtual void SpawnObstaclesOnPlateElement(int element)
        {
            for(int i = 0; i < obstaclesPerPlatePart; i++)
            {
                // The obstacle is parented to the element first, so the position set below is
                // local to that element.
                Obstacle obstacle = PoolsManager.GetPools<Obstacle>().ToList().Random().Create() as Obstacle;
                obstacle.SetParent(plateElements[element]);
                obstacle.plateParent = this;

                Bounds elementBounds = plateElements[element].GetComponent<Renderer>().bounds;
                Bounds obstacleBounds = obstacle.GetBounds();

                Vector3 position;
                bool canSpawn = false;
                int attempts = 0;

                while(!canSpawn)
                {
                    // X stays within the element's half-width minus the obstacle's, and Z stays
                    // between the obstacle's half-length and the element's length minus it, so the
                    // obstacle does not hang off the element.
                    float positionX = Math.Random(0, elementBounds.extents.x - obstacleBounds.extents.x) * Math.Chance(50);
                    float positionZ = Math.Random(obstacleBounds.extents.z, elementBounds.size.z - obstacleBounds.extents.z);
                    position = new Vector3(positionX, 0, positionZ);

                    obstacle.SetPosition(position);

                    attempts++;

                    // Ten positions are tried; on the eleventh pass the obstacle is destroyed and
                    // this slot stays empty.
                    if(attempts > 10)
                    {
                        obstacle.Destroy();
                        break;
                    }

                    canSpawn = CanSpawnHere(obstacle);

                    if(canSpawn)
                    {
                        obstacles.Add(obstacle);

                        obstacle.AnimateObstacle();
                        // Unparented at its current world position, so later element changes do
                        // not move it.
                        obstacle.SetParent(null, true);
                        break;
                    }
                }
            }
        }

        protected virtual void SpawnBoxes(int element)
        {
            boxesPreset = PoolsManager.GetPools<BoxesPreset>().ToList().Random().Create();
            boxesPreset.SetParent(plateElements[element]);
            // Placed at the element's half-length on Z, then unparented in place.
            boxesPreset.SetPositionZ(plateElements[element].GetComponent<UnityEngine.Renderer>().bounds.extents.z);
            boxesPreset.SetParent(null, true);
        }

        protected virtual bool CanSpawnHere(Obstacle obstacle)
        {
            if(obstacles.Count > 0)
            {
                Vector3 position = obstacle.transform.position;
                position.y = 0;

                foreach(Obstacle other in obstacles)
                {
                    Vector3 otherPosition = other.transform.position;
                    otherPosition.y = 0;

                    // Spacing is measured on the XZ plane only. Example: with a minimum of 3, an
                    // obstacle 2 units across and 2 along is about 2.83 away, so the spot is
                    // rejected. The box set is not part of this check.
                    if(Vector3.Distance(position, otherPosition) < minDistanceBetweenObstacles)
                        return false;
                }
            }

            return true;
        }

        #endregion
    }
}
