// Plain stand-in for Unity's player loop and its small static services (Time, Input, Screen, Application,
// Random, RenderSettings). The host drives it: Engine.Frame(deltaTime) plays one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		static float accumulated;

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour b in Live())
				if (!b.started)
				{
					b.started = true;
					b.Call("Start");
				}
			for (accumulated += deltaTime; accumulated >= Physics.FixedStep - 1e-5f; accumulated -= Physics.FixedStep)
			{
				Run("FixedUpdate");
				Physics.Step(Physics.FixedStep);
			}
			Run("Update");
			Run("LateUpdate");
			Input.EndFrame();
		}

		static void Run(string method)
		{
			foreach (MonoBehaviour b in Live())
				if (b.started && b.live && b.enabled)
					b.Call(method);
		}

		static List<MonoBehaviour> Live()
		{
			return new List<MonoBehaviour>(All<MonoBehaviour>()).FindAll(b => b.enabled && b.awoken);
		}

		internal static IEnumerable<T> All<T>() where T : Component
		{
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is T && c.live)
						yield return (T)c;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum KeyCode { E }

	/// <summary>Buttons and axes stay as the host sets them; mouse clicks and key presses last one frame.</summary>
	public static class Input
	{
		static HashSet<string> buttons = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<int> mouseDown = new HashSet<int>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static void SetButton(string name, bool held) { if (held) buttons.Add(name); else buttons.Remove(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void PressMouseButton(int button) { mouseDown.Add(button); }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		public static bool GetButton(string name) { return buttons.Contains(name); }
		public static float GetAxisRaw(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void EndFrame() { mouseDown.Clear(); keysDown.Clear(); }
	}

	public static class Screen
	{
		public static bool lockCursor;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class Application
	{
		/// <summary>The host registers a builder for each scene name.</summary>
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();

		/// <summary>
		/// Here the old objects are destroyed and the new scene is built within this call, while
		/// Unity finishes the load later in its frame loop; a name with no builder throws
		/// KeyNotFoundException here, where Unity logs an error.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject go in GameObject.all.ToArray())
				Object.Destroy(go);
			levels[name]();
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random(1);

		public static int seed { set { random = new System.Random(value); } }
		public static int Range(int min, int max) { return random.Next(min, max); }
		public static Vector3 onUnitSphere
		{
			get {
				Vector3 v;
				do
					v = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
				while (v.magnitude > 1 || v.magnitude < 1e-3f);
				return v.normalized;
			}
		}
	}
}
