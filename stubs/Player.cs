// Stand-in for the Unity player: builds the scene in code, runs the scripts one frame for each line
// of standard input and prints what the GUI draws, the visible objects and the camera.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
	public static Camera camera;
	
	public static void Main(string[] args) {
		Build(args.Length > 0 ? args[0] : "Assets", args.Length > 1 ? args[1..] : new string[] { "guiMenu", "FileOpenSave" });
		string line;
		while ((line = Console.ReadLine()) != null && Frame(line)) {
		}
	}
	
	/// <summary>
	/// Builds the scene with the named scripts on the camera, then runs their Awake and Start.
	/// </summary>
	public static void Build(string dataPath, params string[] scripts) {
		GameObject.scene.Clear();
		Application.dataPath = Path.GetFullPath(dataPath);
		Application.quitting = false;
		camera = (Camera) new GameObject("Main Camera").AddComponent(typeof(Camera));
		foreach (string script in scripts) {
			camera.gameObject.AddComponent(Type.GetType(script, true));
		}
		foreach (string name in "Driver Helmet Pitbox Hauler lf_wheel rf_wheel lr_wheel rr_wheel shadowCar shadowHauler shadowPitbox wccarbody Plane".Split(' ')) {
			AddModel(new GameObject(name));
		}
		foreach (string car in "MonteCarlo Camry GrandPrix Fusion Charger".Split(' ')) {
			GameObject body = new GameObject("body");
			body.transform.parent = new GameObject(car).transform;
			AddModel(body);
		}
		Send("Awake");
		Send("Start");
	}
	
	private static void AddModel(GameObject model) {
		Renderer r = (Renderer) model.AddComponent(typeof(Renderer));
		r.material = new Material { mainTexture = new Texture2D(2, 2) };
	}
	
	/// <summary>
	/// Runs one frame with the line as its input; false once the program quits.
	/// </summary>
	public static bool Frame(string line) {
		Input.line = line;
		Input.slidersDrawn = 0;
		Send("Update");
		Send("OnGUI");
		string[] words = line.Split(' ');
		if (words[0] == "pixel" && words.Length == 4) {
			Texture2D t = (Texture2D) GameObject.Find(words[1]).renderer.material.mainTexture;
			Console.WriteLine(words[1] + " " + t.width + "x" + t.height + " pixel " + words[2] + "," + words[3] + ": " + t.GetPixel(int.Parse(words[2]), int.Parse(words[3])));
		}
		Console.WriteLine("visible: " + string.Join(", ", GameObject.scene.Where(g => g.renderer && g.renderer.enabled).Select(g => g.path)));
		Console.WriteLine("camera: fov " + camera.fov.ToString(CultureInfo.InvariantCulture) + ", background " + camera.backgroundColor + ", " + camera.clearFlags);
		return !Application.quitting;
	}
	
	/// <summary>
	/// Calls the method on each script of the camera; an exception is printed and the others still run.
	/// </summary>
	private static void Send(string method) {
		foreach (Component script in camera.GetComponentsInChildren(typeof(MonoBehaviour))) {
			try {
				GameObject.Call(script, method, null);
			} catch (Exception e) {
				Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message);
			}
		}
	}
}
