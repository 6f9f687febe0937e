/*
 * A UI button that animates its RawImage every frame: it keeps the image rotated to particleAngle
 * and scrolls the texture vertically at speed UV units per second.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Telretor.Entities
{
	public class ParticlesButton : Button
	{
		[Header("Particles settings")]
		public RawImage image;
		[Range(-1.0f, 1.0f)]
		public float speed;
		[Range(-180.0f, 180.0f)]
		public float particleAngle;
		private float yUVCoordinate;

		protected override void OnEnable()
		{
			base.OnEnable();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		protected override void Update()
		{
			base.Update();

			image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, particleAngle);

			// The offset keeps accumulating, so at speed 0.5 it reaches 0.25 after half a second
			// and 1.0 after two seconds.
			yUVCoordinate += speed * Time.deltaTime;
			image.uvRect = new Rect(0.0f, yUVCoordinate, 1.0f, 1.0f);
		}
	}
}
