/*
 * Keeps a character hat's mesh in step with global events. While enabled, it listens for show-over
 * and hide-over requests, which move the mesh material between two render queues. It also listens
 * for hat color changes, which recolor that same material.
 */
using Telretor.Models;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class CharacterHat : Telretor.Entities.Node
    {
        public Telretor.Entities.Node mesh;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Tying subscription to enable and disable means a disabled hat gets no events, and
            // each handler is removed before it can be added again.
            Subscribe();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Unsubscribe();
        }

        public override void Subscribe()
        {
            base.Subscribe();
            Events.PlayerShowedOverRequest += OnPlayerShowedOverRequest;
            Events.PlayerHiddenOverRequest += OnPlayerHiddenOverRequest;
            Events.ColorHatChanged += OnColorHatChanged;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.PlayerShowedOverRequest -= OnPlayerShowedOverRequest;
            Events.PlayerHiddenOverRequest -= OnPlayerHiddenOverRequest;
            Events.ColorHatChanged -= OnColorHatChanged;
        }

        protected virtual void OnPlayerShowedOverRequest()
        {
            // Queue 4101 is drawn after 2000, the default geometry queue set on hide, so the hat
            // renders later than ordinary geometry while shown over.
            mesh.GetComponent<MeshRenderer>().material.renderQueue = 4101;
        }

        protected virtual void OnPlayerHiddenOverRequest()
        {
            mesh.GetComponent<MeshRenderer>().material.renderQueue = 2000;
        }

        protected virtual void OnColorHatChanged(Color color)
        {
            Material_Color.SetColor(mesh.GetComponent<MeshRenderer>().material, color);
        }
    }
}
