// Stand-in for the Unity engine's value types and static services (time, screen, input, log,
// application). There is no renderer: a texture holds the bytes it was made from.
using System;
using System.IO;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector3 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public readonly byte[] bytes;
		public Texture2D(byte[] bytes) { this.bytes = bytes; }
	}

	public class Font : Object {
		public Font(string name) { this.name = name; }
	}

	[Serializable]
	public class AnimationCurve {
	}

	public static class Mathf {
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	public static class Screen {
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Input {
		public static Vector3 mousePosition;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		// A blank 1x1 PNG: what a capture writes, as there is no renderer.
		internal static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

		public static string persistentDataPath {
			get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "app-persistent-data")).FullName; }
		}

		public static void OpenURL(string url) => Console.WriteLine("OPEN URL: " + url);

		// As on the phone, the file is written at the end of the frame.
		public static void CaptureScreenshot(string path) => EngineLoop.endOfFrame.Add(() => File.WriteAllBytes(path, blankPng));
	}
}
