// Plain stand-ins for Unity's cameras, lights, renderers, particles and audio: they hold state and draw or
// play nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect = 16f / 9f;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get {
				foreach (Camera c in Engine.All<Camera>())
					if (c.enabled && c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0) * p.z;
			return new Vector3(0.5f + p.x / (h * aspect) / 2, 0.5f + p.y / h / 2, p.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Material
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Renderer : Behaviour
	{
		public Material material = new Material();
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Here isPlaying stays true until Stop; in Unity it also turns false once a non-looping
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
