/*
 * Draws a fixed-position immediate-mode GUI for the camera on this GameObject, with sliders for
 * field of view and background colour and a button that switches between solid-colour and
 * depth-only clearing. Two more buttons reload an image into an object found by name and flip
 * another object's renderer. Labels show each rotation component as the raw quaternion value
 * beside the matching Euler angle.
 */
using System;
using UnityEngine;

[System.Serializable]
public class guiOneNotUsed
	:	MonoBehaviour
{
	public	GUISkin	customSkin;
	
	public	Color	myColor;
	
	public	bool	bgScene;
	
	public virtual 	void Start() {
	}
	
	public virtual 	void OnGUI() {
		//Creating a visible skin to prove it works.
		GUI.skin = customSkin;
		
		
		//Camera Settings
		camera.fov = GUI.HorizontalSlider(new Rect(10, 10, 100, 20), camera.fov, 30, 160);
		
		
		camera.backgroundColor = RGBSlider(new Rect(500, 10, 200, 20), camera.backgroundColor);
		if (GUI.Button(new Rect(10, 30, 120, 30), "Background Scene")) {
			if (bgScene) {
				camera.clearFlags = CameraClearFlags.SolidColor;
				bgScene = false;
			} else {
				// Depth-only clearing keeps the earlier colour content instead of filling it with
				// backgroundColor.
				camera.clearFlags = CameraClearFlags.Depth;
				bgScene = true;
			}
		}
		
		if (GUI.Button(new Rect(10, 70, 120, 30), "reload chevy")) {
			var	surf = GameObject.Find("wccarbody");
			var	loaderS = new WWW("file://" + Application.dataPath + "/cars/CHEVY_REALTREE.jpg");
			
			loaderS.LoadImageIntoTexture(((Texture2D) (surf.renderer.material.mainTexture)));
		}
		if (GUI.Button(new Rect(10, 110, 120, 30), "Shadow")) {
			if (GameObject.Find("Plane").renderer.enabled) {
				GameObject.Find("Plane").renderer.enabled = false;
			} else {
				GameObject.Find("Plane").renderer.enabled = true;
			}
		}
		
		GUI.Label(new Rect(200, 10, 300, 100), "X:" + camera.transform.rotation.x + " " + camera.transform.rotation.eulerAngles.x);
		GUI.Label(new Rect(200, 30, 300, 100), "Y:" + camera.transform.rotation.y + " " + camera.transform.rotation.eulerAngles.y);
		GUI.Label(new Rect(200, 50, 300, 100), "Z:" + camera.transform.rotation.z + " " + camera.transform.rotation.eulerAngles.z);
	}
	
	public virtual 	Color RGBSlider(	Rect screenRect,
							Color rgb	) {
		//Creates a GUI sliders character color
		rgb.r = GUI.HorizontalSlider(screenRect, rgb.r, 0, 1);
		// The rect is a copied struct, so shifting it only stacks the three sliders: a rect at y
		// 10 puts red at 10, green at 30 and blue at 50.
		screenRect.y += 20;
		rgb.g = GUI.HorizontalSlider(screenRect, rgb.g, 0, 1);
		screenRect.y += 20;
		rgb.b = GUI.HorizontalSlider(screenRect, rgb.b, 0, 1);
		return rgb;
	}
}
