/*
 * Records the bone's rest pose in Awake. StartSimulation hands the bone to physics with an initial
 * velocity, and ResetBone restores the recorded pose and returns the bone to kinematic control.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class CharacterRagdollBone : MonoBehaviour
    {
        private Rigidbody rb;
        private Vector3 localPos;
        private Quaternion localRot;

        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            this.rb = GetComponent<Rigidbody>();
            localPos = transform.localPosition;
            localRot = transform.localRotation;
        }

        /// <summary>
        /// Start ragdoll simulation
        /// </summary>
        /// <param name="force"></param>
        public void StartSimulation(Vector3 force)
        {
            rb.isKinematic = false;
            rb.velocity = force;
        }
        
        /// <summary>
        /// Reset bone
        /// </summary>
        public void ResetBone()
        {
            transform.localPosition = localPos;
            transform.localRotation = localRot;
            // Deactivating and then reactivating the object runs OnDisable and OnEnable on its
            // components before the body is made kinematic again.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            rb.isKinematic = true;
        }
    }
}
