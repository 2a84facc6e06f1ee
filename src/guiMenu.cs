/*
 * Runs a model viewer menu in which one panel picks the visible car, driver, hauler or pitbox. For
 * a fixed set of models, further panels load paint and adjust the attached camera. Visibility is
 * handled only by enabling or disabling every Renderer under objects found by name. Loading a
 * texture sends OpenFileWindow to a component on the same GameObject, which later sends OpenFile
 * back with the chosen path; currentModel and driverModel decide where the file lands. Car bodies
 * get a new texture from getSpecular, and paintTextures keeps the last one per model so the next
 * load destroys it.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class guiMenu
	:	MonoBehaviour
{
	/// <summary>
	/// Names every top-level object that HideAllModels tries to hide; a name that is not in the
	/// scene is skipped.
	/// </summary>
	public	string[]	modList = new string [] {
		"MonteCarlo",
		"Camry",
		"GrandPrix",
		"Fusion",
		"Charger",
		"Driver",
		"Helmet",
		"Pitbox",
		"Hauler",
		"lf_wheel",
		"rf_wheel",
		"lr_wheel",
		"rr_wheel",
		"shadowCar",
		"shadowHauler",
		"shadowPitbox"};
	
	/// <summary>
	/// An empty value hides the texture and camera panels; otherwise it picks the spec image, the
	/// body path and the paint slot used by OpenFile and getSpecular.
	/// </summary>
	public	string	currentModel = string.Empty;
	
	public	bool	showDriver = true;
	
	public	bool	showShadow = true;
	
	public	GUISkin	customSkin;
	
	public	Color	myColor;
	
	public	bool	bgScene;
	
	public	float	bgScale;
	
	public	bool	showGui = true;
	
	public	string	currentTexture = string.Empty;
	
	/// <summary>
	/// Set by the suit or helmet button before the file window opens, so OpenFile knows which of
	/// the two objects to repaint.
	/// </summary>
	public	string	driverModel = string.Empty;
	
	/// <summary>
	/// The paint that OpenFile last made for each car, so the next load can release it.
	/// </summary>
	public	Hash	paintTextures = new Hash();
	
	private	char	pathChar = '/';
	
	public virtual 	void Awake() {
		if ((Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.WindowsEditor)) {
			pathChar = '\\';
		} 
	}
	
	public virtual 	void addTextureToModel(	object textureUrl,
							object modelName	) {
		GameObject	obj = GameObject.Find(((string) (modelName)));
		WWW	loader = new WWW(((string) (textureUrl)));
		loader.LoadImageIntoTexture(((Texture2D) (obj.renderer.material.mainTexture)));
	}
	
	public virtual 	void Start() {
		HideAllModels();
		
		currentModel = string.Empty;
		
		// When both a .png and a .jpg exist for the same part, the .jpg loads second and wins.
		if (System.IO.File.Exists((Application.dataPath + "/Resources/DriverSuit.png"))) {
			addTextureToModel(("file://" + Application.dataPath + "/Resources/DriverSuit.png"), "Driver");
		} 
		if (System.IO.File.Exists((Application.dataPath + "/Resources/DriverSuit.jpg"))) {
			addTextureToModel(("file://" + Application.dataPath + "/Resources/DriverSuit.jpg"), "Driver");
		} 
		if (System.IO.File.Exists((Application.dataPath + "/Resources/DriverHelmet.png"))) {
			addTextureToModel(("file://" + Application.dataPath + "/Resources/DriverHelmet.png"), "Helmet");
		} 
		if (System.IO.File.Exists((Application.dataPath + "/Resources/DriverHelmet.jpg"))) {
			addTextureToModel(("file://" + Application.dataPath + "/Resources/DriverHelmet.jpg"), "Helmet");
		}
	}
	
	public virtual 	void Update() {
		if (Input.GetKeyDown(KeyCode.F1)) {
			showGui = !(showGui);
		} 
		
		if (Input.GetKeyDown(KeyCode.Keypad8)) {
			moveCam("top");
		}
	}
	
	public virtual 	void moveCam(	object pos	) {
		if (object.Equals(pos, "top")) {
			camera.transform.position = new Vector3(-1, 3.5f, -16.4f);
			camera.transform.rotation = new Quaternion(-0.1f, 0, 0, -1.0f);
		}
	}
	
	public virtual 	void OnGUI() {
		GUI.Label(new Rect(Screen.width - 100, Screen.height - 20, 100, 20), "Build #55501");
		
		GUI.Label(new Rect(0, Screen.height - 20, 400, 20), "Copyright The ElbeLio 2010");
		
		if (showGui) {
			GUI.skin = customSkin;
			// Only these models get the texture and camera panels, so Pitbox is selectable but
			// shows just the chooser. The Hash is used as a set, and its empty values are never
			// read.
			if (new Hash { {
				"MonteCarlo",
				string.Empty}, {
				"Charger",
				string.Empty}, {
				"Camry",
				string.Empty}, {
				"GrandPrix",
				string.Empty}, {
				"Fusion",
				string.Empty}, {
				"Hauler",
				string.Empty}, {
				"Driver",
				string.Empty}}.ContainsKey(currentModel)) {
				
				//Creating a texture window	
				GUILayout.BeginArea(new Rect(210, 5, 200, 400));
				GUILayout.Box(currentModel);
				
				if ((currentModel != "Hauler") && (currentModel != "Driver")) {
					showDriver = GUILayout.Toggle(showDriver, "Show Driver");
					showShadow = GUILayout.Toggle(showShadow, "Show Shadow");
				} 
				// Driver and helmet renderers are set again on every GUI pass, so this toggle
				// overrides what showCar enabled.
				if (showDriver && (currentModel != "Hauler")) {
					ShowAllSubs(GameObject.Find("Driver"));
					ShowAllSubs(GameObject.Find("Helmet"));
				} else {
					HideAllSubs(GameObject.Find("Driver"));
					HideAllSubs(GameObject.Find("Helmet"));
				}
				
				if (((showShadow && (currentModel != "Hauler")) && (currentModel != "Driver"))) {
					GameObject.Find("shadowCar").renderer.enabled = true;
				} else {
					GameObject.Find("shadowCar").renderer.enabled = false;
				}
				
				if (currentModel == "Driver") {
					if (GUILayout.Button("Load Suit Texture")) {
						driverModel = "Driver";
						SendMessage("OpenFileWindow");
					}
					if (GUILayout.Button("Load Helmet Texture")) {
						driverModel = "Helmet";
						SendMessage("OpenFileWindow");
					}
				} else {
					if (GUILayout.Button("Load Texture")) {
						SendMessage("OpenFileWindow");
					}
					if (currentTexture != string.Empty) {
						GUILayout.Box("Current Texture: " + System.IO.Path.GetFileName(currentTexture));
						// Reloads the last file from disk, so changes made to it outside the
						// program show up without browsing again.
						if (GUILayout.Button("Refresh Texture")) {
							OpenFile(currentTexture);
						}
					}
				}
				GUILayout.EndArea();
				
				//Creating a camera window   
				GUILayout.BeginArea(new Rect(415, 5, 200, 400));
				GUILayout.Box("Camera Settings FOV");
				camera.fov = GUILayout.HorizontalSlider(camera.fov, 30, 160);
				
				GUILayout.Box("Camera Settings Back Color");
				camera.backgroundColor = RGBSlider(camera.backgroundColor);
				
				GUILayout.Box("Cam Pos: " + camera.transform.position);
				GUILayout.Box("Cam Rot: " + camera.transform.rotation);
				
				GUILayout.Box("Background Scene");
				// Depth-only clearing stops the camera from filling with backgroundColor, so
				// whatever was drawn before it stays visible; a second press restores the solid
				// colour.
				if (GUILayout.Button("Load Background")) {
					if (bgScene) {
						camera.clearFlags = CameraClearFlags.SolidColor;
						bgScene = false;
					} else {
						camera.clearFlags = CameraClearFlags.Depth;
						bgScene = true;
					}
				}
				
				GUILayout.Box("Width and Height");
				GUILayout.EndArea();
			}
			
			//Creating a car model window
			GUILayout.BeginArea(new Rect(5, 5, 200, 400));
			GUILayout.Box("Use F1 to hide Menus");
			
			GUILayout.Box("Choose Your Model");

			// showCar hides every model first, then shows the chosen body together with the shared
			// driver, helmet, wheels and car shadow.
			if (GUILayout.Button("Chevy Monte Carlo")) {
				showCar("MonteCarlo");
				currentModel = "MonteCarlo";
			}
			
			if (GUILayout.Button("Dodge Charger")) {
				showCar("Charger");
				currentModel = "Charger";
			}

			if (GUILayout.Button("Toyota Camry")) {
				showCar("Camry");
				currentModel = "Camry";
			}

			if (GUILayout.Button("Pontia Grand Prix")) {
				showCar("GrandPrix");
				currentModel = "GrandPrix";
			}

			if (GUILayout.Button("Ford Fusion")) {
				showCar("Fusion");
				currentModel = "Fusion";
			}
			
			if (GUILayout.Button("Driver")) {
				HideAllModels();
				ShowAllSubs(GameObject.Find("Driver"));
				ShowAllSubs(GameObject.Find("Helmet"));
				currentModel = "Driver";
			}

			if (GUILayout.Button("Hauler")) {
				HideAllModels();
				ShowAllSubs(GameObject.Find("Hauler"));
				ShowAllSubs(GameObject.Find("shadowHauler"));
				currentModel = "Hauler";
			}

			if (GUILayout.Button("Pitbox")) {
				HideAllModels();
				ShowAllSubs(GameObject.Find("Pitbox"));
				ShowAllSubs(GameObject.Find("shadowPitbox"));
				currentModel = "Pitbox";
			}
			
			GUILayout.EndArea();
			
			//Awesome quit button
			GUILayout.BeginArea(new Rect(Screen.width - 105, 5, 100, 30));
			if (GUILayout.Button("Quit")) {
				Application.Quit();
			}
			GUILayout.EndArea();
		}
	}
	
	/// <summary>
	/// Returns a copy with red, green and blue each set by a 0 to 1 slider, leaving alpha
	/// unchanged. Color is a struct, so the caller must assign the result back.
	/// </summary>
	public virtual 	Color RGBSlider(	Color rgb	) {
		//Creates a GUI sliders character color
		rgb.r = GUILayout.HorizontalSlider(rgb.r, 0, 1);
		rgb.g = GUILayout.HorizontalSlider(rgb.g, 0, 1);
		rgb.b = GUILayout.HorizontalSlider(rgb.b, 0, 1);
		return rgb;
	}
	
	/// <summary>
	/// Hauler and driver parts load straight into their existing texture. Any other model gets a
	/// new texture from getSpecular on its body child; for example, Camry paints Camry/body with
	/// alpha taken from spec_Camry.png.
	/// </summary>
	public virtual 	void OpenFile(	string pathToFile	) {
		GameObject	o = null;
		currentTexture = pathToFile;
		
		if (currentModel == "Hauler") {
			o = GameObject.Find(currentModel);
			WWW	loader = new WWW(("file://" + pathToFile));
			loader.LoadImageIntoTexture(((Texture2D) (o.renderer.material.mainTexture)));
		} else if (currentModel == "Driver") {
			if (driverModel == "Driver") {
				o = GameObject.Find("Driver");
			} else if (driverModel == "Helmet") {
				o = GameObject.Find("Helmet");
			}
			WWW	loader = new WWW(("file://" + pathToFile));
			loader.LoadImageIntoTexture(((Texture2D) (o.renderer.material.mainTexture)));
		} else {
			o = GameObject.Find((currentModel + "/body"));
			Texture2D	specTexture = getSpecular(pathToFile);
			// Only paint made here is released; the model's own texture is left alone.
			if (paintTextures[currentModel] != null) {
				Destroy(((Texture2D) (paintTextures[currentModel])));
			}
			paintTextures[currentModel] = specTexture;
			o.renderer.material.mainTexture = specTexture;
		}
	}
	
	/// <summary>
	/// Every named object must exist: a null from Find would make the cast in ShowAllSubs fail when
	/// its children are fetched.
	/// </summary>
	public virtual 	void showCar(	object xCar	) {
		HideAllModels();
		ShowAllSubs(GameObject.Find(((string) (xCar))));
		ShowAllSubs(GameObject.Find("Driver"));
		ShowAllSubs(GameObject.Find("shadowCar"));
		ShowAllSubs(GameObject.Find("Helmet"));
		ShowAllSubs(GameObject.Find("lf_wheel"));
		ShowAllSubs(GameObject.Find("rf_wheel"));
		ShowAllSubs(GameObject.Find("lr_wheel"));
		ShowAllSubs(GameObject.Find("rr_wheel"));
	}
	
	public virtual 	void HideAllModels() {
		//Hides all models
		
		int id;
		for(id=0; id < modList.Length; ++id) {
			
			if (GameObject.Find(modList[id])) {
				HideAllSubs(GameObject.Find(modList[id]));
			}
			
		}
	}
	
	/// <summary>
	/// GetComponentsInChildren includes the object itself, so its own renderer is hidden too. The
	/// objects stay active, so their scripts and colliders keep running.
	/// </summary>
	public virtual 	void HideAllSubs(	object xObj	) {
		//Hides all objects' children.
		
		
		foreach(Renderer rend  in  ((GameObject) xObj).GetComponentsInChildren(typeof(Renderer))) {
			rend.enabled = false;
		}
	}
	
	public virtual 	void ShowAllSubs(	object xObj	) {
		//Shows all objects' children.
		
		foreach(Renderer rend  in  ((GameObject) xObj).GetComponentsInChildren(typeof(Renderer))) {
			rend.enabled = true;
		}
	}
	
	public virtual 	void ToggleVisibility(	object xObj	) {
		//Toggles shit.
		
		foreach(Renderer rend  in  ((GameObject) xObj).GetComponentsInChildren(typeof(Renderer))) {
			rend.enabled = !(rend.enabled);
		}
	}

	/// <summary>
	/// Returns the diffuse image with its alpha replaced by the brightness of the model's spec
	/// image, which is first resized when the sizes differ. The spec texture is destroyed here, and
	/// the returned texture is then owned by paintTextures.
	/// </summary>
	public virtual 	Texture2D getSpecular(	object skinPath	) {
		//Merges the specular map with the diffuse map.
		
		WWW	loaderT = new WWW("file://" + skinPath);
		WWW	loaderS = new WWW("file://" + Application.dataPath + "/Resources/spec_" + currentModel + ".png");
		
		Texture2D	diffuse = loaderT.texture;
		Texture2D	bspec = loaderS.texture;
		
		// Make sure specular image is the right size.
		if ((diffuse.width != bspec.width) || (diffuse.height != bspec.height)) {
			Texture2D	loadedSpec = bspec;
			bspec = this.texreduct(bspec, diffuse.width, diffuse.height);
			Destroy(loadedSpec);
		}
		Color[]	colors = diffuse.GetPixels();
		Color[]	scolors = bspec.GetPixels();
		Destroy(bspec);
		
		// For example, a white spec pixel gives alpha 1 and a black one gives 0. Both arrays have
		// the same length because bspec now matches the diffuse size.
		for(int i = 0; i < colors.Length; ++i) {
			colors[i].a = scolors[i].grayscale;
		}
		
		diffuse.SetPixels(colors);
		diffuse.Apply();
		diffuse.anisoLevel = 9;
		
		return diffuse;
	}

	/// <summary>
	/// Nearest-neighbour resample to xb by yb, in which each target pixel copies the source pixel
	/// at the same relative position. For a 1024-wide source reduced to 512, x=3 reads
	/// round(3/512*1024)=6.
	/// </summary>
	public virtual 	Texture2D texreduct(	Texture2D tex,
									float xb,
									float yb	) {
		Texture2D	newB = new Texture2D(((int) (xb)), ((int) (yb)));
		for(int x = 0; x < xb; ++x) {
			for(int y = 0; y < yb; ++y) {
				//http://bytes.com/topic/visual-basic/answers/765881-reducing-width-image-without-pixel-order
				float	tmpW = x / xb;
				float	tmpH = y / yb;
				float	iX = Mathf.Round(tmpW * tex.width);
				float	iY = Mathf.Round(tmpH * tex.height);
				
				newB.SetPixel(x, y, tex.GetPixel(((int) (iX)), ((int) (iY))));
			}
		}
		
		newB.Apply();
		return newB;
	}
}
