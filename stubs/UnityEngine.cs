// Stand-in for the Unity engine's API, which no registry serves: only the members that src/ and
// the player call. The GUI draws nothing; each control prints one line and reads the frame's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		
		internal bool destroyed;
		
		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}
		
		/// <summary>
		/// In this stub the object is marked at once and tests false right away; Unity destroys it
		/// only after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			obj.destroyed = true;
		}
	}
	
	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		
		internal List<Component> components = new List<Component>();
		
		public Transform transform;
		
		public GameObject(string name) {
			this.name = name;
			transform = (Transform) AddComponent(typeof(Transform));
			scene.Add(this);
		}
		
		internal string path {
			get { return transform.parent ? transform.parent.gameObject.path + "/" + name : name; }
		}
		
		public Renderer renderer {
			get { return (Renderer) components.Find(typeof(Renderer).IsInstanceOfType); }
		}
		
		/// <summary>
		/// A name with '/' is a path: it must match the end of the object's path in the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			// This stub returns the first match in creation order, destroyed objects included;
			// Unity's Find returns only active objects.
			return scene.Find(g => ("/" + g.path).EndsWith("/" + name));
		}
		
		public Component AddComponent(Type type) {
			Component c = (Component) Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		
		public Component[] GetComponentsInChildren(Type type) {
			List<Component> found = components.FindAll(type.IsInstanceOfType);
			foreach (Transform child in transform.children) {
				found.AddRange(child.gameObject.GetComponentsInChildren(type));
			}
			return found.ToArray();
		}
		
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToArray()) {
				Call(c, methodName, value);
			}
		}
		
		/// <summary>
		/// Calls the component's public method of that name, if it has one; its exceptions pass unwrapped.
		/// </summary>
		internal static void Call(Component c, string methodName, object value) {
			MethodInfo m = c.GetType().GetMethod(methodName);
			if (m != null) {
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { value }, null);
			}
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject;
		
		public Transform transform {
			get { return gameObject.transform; }
		}
		
		public Renderer renderer {
			get { return gameObject.renderer; }
		}
		
		public Camera camera {
			get { return (Camera) gameObject.components.Find(typeof(Camera).IsInstanceOfType); }
		}
		
		public void SendMessage(string methodName, object value = null) {
			gameObject.SendMessage(methodName, value);
		}
		
		public Component[] GetComponentsInChildren(Type type) {
			return gameObject.GetComponentsInChildren(type);
		}
	}
	
	public class MonoBehaviour : Component
	{
	}
	
	public class Transform : Component
	{
		public Vector3 position;
		
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);
		
		internal List<Transform> children = new List<Transform>();
		
		private Transform parentTransform;
		
		public Transform parent {
			get { return parentTransform; }
			// In this stub, null throws and the old parent keeps this transform in its children
			// list; Unity accepts null to detach and removes the child from its old parent.
			set {
				parentTransform = value;
				value.children.Add(this);
			}
		}
	}
	
	public class Renderer : Component
	{
		public bool enabled = true;
		
		public Material material;
	}
	
	public class Material
	{
		public Texture mainTexture;
	}
	
	public class Texture : Object
	{
		public int width;
		
		public int height;
		
		public int anisoLevel = 1;
	}
	
	/// <summary>
	/// Pixels are kept row by row from the bottom, as Unity keeps them.
	/// </summary>
	public class Texture2D : Texture
	{
		internal Color[] pixels;
		
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		
		public Color[] GetPixels() {
			return (Color[]) pixels.Clone();
		}
		
		public void SetPixels(Color[] colors) {
			colors.CopyTo(pixels, 0);
		}
		
		/// <summary>
		/// Coordinates outside the texture wrap around (repeat).
		/// </summary>
		public Color GetPixel(int x, int y) {
			return pixels[((y % height + height) % height) * width + (x % width + width) % width];
		}
		
		public void SetPixel(int x, int y, Color color) {
			pixels[y * width + x] = color;
		}
		
		/// <summary>
		/// Empty in this stub, since pixels already hold the data; Unity uploads the changed pixels
		/// to the GPU here.
		/// </summary>
		public void Apply() {
		}
	}
	
	public class WWW
	{
		private string file;
		
		/// <summary>
		/// In this stub, only local paths work, and the file is read synchronously when the texture
		/// is loaded; Unity's WWW downloads in the background.
		/// </summary>
		public WWW(string url) {
			file = url.StartsWith("file://") ? url.Substring(7) : url;
		}
		
		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(0, 0);
				LoadImageIntoTexture(t);
				return t;
			}
		}
		
		public void LoadImageIntoTexture(Texture2D tex) {
			ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
			tex.width = image.Width;
			tex.height = image.Height;
			tex.pixels = new Color[image.Width * image.Height];
			for (int i = 0; i < tex.pixels.Length; i++) {
				int j = ((image.Height - 1 - i / image.Width) * image.Width + i % image.Width) * 4;
				tex.pixels[i] = new Color(image.Data[j] / 255f, image.Data[j + 1] / 255f, image.Data[j + 2] / 255f, image.Data[j + 3] / 255f);
			}
		}
	}
	
	public class Camera : Component
	{
		public float fov = 60;
		
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0);
		
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
	}
	
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
	}
	
	public enum KeyCode
	{
		F1,
		Keypad8,
	}
	
	public enum RuntimePlatform
	{
		WindowsPlayer,
		WindowsEditor,
		LinuxPlayer,
	}
	
	public struct Vector3
	{
		public float x, y, z;
		
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
	
	public struct Quaternion
	{
		public float x, y, z, w;
		
		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		
		/// <summary>
		/// Degrees from 0 to 360, for Unity's order of rotation: z, then x, then y.
		/// </summary>
		public Vector3 eulerAngles {
			get {
				float n = MathF.Sqrt(x * x + y * y + z * z + w * w);
				float qx = x / n, qy = y / n, qz = z / n, qw = w / n;
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(2 * (qw * qx - qy * qz), -1, 1))),
					Degrees(MathF.Atan2(2 * (qw * qy + qx * qz), 1 - 2 * (qx * qx + qy * qy))),
					Degrees(MathF.Atan2(2 * (qw * qz + qx * qy), 1 - 2 * (qx * qx + qz * qz))));
			}
		}
		
		private static float Degrees(float radians) {
			return (radians * 180 / MathF.PI + 360) % 360;
		}
		
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
	
	public struct Color
	{
		public float r, g, b, a;
		
		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		
		public float grayscale {
			get { return 0.299f * r + 0.587f * g + 0.114f * b; }
		}
		
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
	
	public struct Rect
	{
		public float x, y, width, height;
		
		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
	
	public static class Mathf
	{
		/// <summary>
		/// Halves go to the even number, as in Unity.
		/// </summary>
		public static float Round(float f) {
			return MathF.Round(f);
		}
	}
	
	public static class Screen
	{
		/// <summary>
		/// Fixed sizes in this stub; Unity reports the size of the actual screen or window.
		/// </summary>
		public static int width = 1024;
		
		public static int height = 768;
	}
	
	public static class Application
	{
		public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
		
		public static string dataPath;
		
		internal static bool quitting;
		
		public static void Quit() {
			quitting = true;
		}
	}
	
	/// <summary>
	/// The frame's input: one line such as "click TEXT", "toggle TEXT", "slide N VALUE" or "key NAME".
	/// </summary>
	public static class Input
	{
		internal static string line = string.Empty;
		
		internal static int slidersDrawn;
		
		public static bool GetKeyDown(KeyCode key) {
			return line == "key " + key;
		}
	}
	
	public class GUISkin : Object
	{
	}
	
	public static class GUI
	{
		public static GUISkin skin;
		
		internal static string Draw(string control, string text) {
			Console.WriteLine("[" + control + "] " + text);
			return text;
		}
		
		public static void Label(Rect position, string text) {
			Draw("Label", text);
		}
		
		public static bool Button(Rect position, string text) {
			return Input.line == "click " + Draw("Button", text);
		}
		
		/// <summary>
		/// The N-th slider drawn in a frame takes the value of the input "slide N VALUE", held within its range.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			string[] words = Input.line.Split(' ');
			if (words.Length == 3 && words[0] == "slide" && words[1] == Input.slidersDrawn.ToString()) {
				value = Math.Clamp(float.Parse(words[2], CultureInfo.InvariantCulture), Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
			}
			Input.slidersDrawn++;
			Draw("Slider", value.ToString(CultureInfo.InvariantCulture));
			return value;
		}
	}
	
	public static class GUILayout
	{
		/// <summary>
		/// Empty in this stub, so areas neither place nor clip the layout controls, unlike in
		/// Unity.
		/// </summary>
		public static void BeginArea(Rect screenRect) {
		}
		
		public static void EndArea() {
		}
		
		public static void Box(string text) {
			GUI.Draw("Box", text);
		}
		
		public static bool Toggle(bool value, string text) {
			if (Input.line == "toggle " + text) {
				value = !value;
			}
			GUI.Draw("Toggle", text + ": " + value);
			return value;
		}
		
		public static bool Button(string text) {
			return GUI.Button(new Rect(), text);
		}
		
		public static float HorizontalSlider(float value, float leftValue, float rightValue) {
			return GUI.HorizontalSlider(new Rect(), value, leftValue, rightValue);
		}
	}
}
