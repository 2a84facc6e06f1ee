/*
 * Drives the viewer scripts through Player and checks what they print and change. Each test builds
 * a scene over a fresh temporary data folder and writes PNG or JPEG files into it with
 * StbImageWriteSharp. It then feeds input lines frame by frame and checks the printed GUI lines,
 * the visible-object list, the camera fields and texture pixels. Player, GameObject.scene, Input
 * and the console are all static, so the assembly attribute turns off parallel tests.
 */
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ViewerTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own folder, and Dispose
	/// deletes it with everything written into it.
	/// </summary>
	private string data = Directory.CreateTempSubdirectory().FullName;
	
	private StringWriter screen = new StringWriter();
	
	public ViewerTests() {
		Directory.CreateDirectory(data + "/Resources");
		// Redirects the console for the whole process; Player and the GUI stub print through
		// Console, so this has to happen before Build prints anything.
		Console.SetOut(screen);
	}
	
	public void Dispose() {
		Directory.Delete(data, true);
	}
	
	/// <summary>
	/// Writes an image whose RGBA bytes, top row first, are pixel(i) for byte i.
	/// </summary>
	private void Image(string file, int width, int height, Func<int, int> pixel, bool jpg = false) {
		// pixel receives the byte index, not the pixel index, so i % 4 picks the channel (0 red, 1
		// green, 2 blue, 3 alpha) and i / 4 the pixel.
		byte[] bytes = new byte[width * height * 4];
		for (int i = 0; i < bytes.Length; i++) {
			bytes[i] = (byte) pixel(i);
		}
		using (Stream s = File.Create(Path.Combine(data, file))) {
			if (jpg) {
				// JPEG at quality 100 is still lossy, so the JPEG tests below use all-0 or all-255
				// bytes or check colors with a tolerance.
				new ImageWriter().WriteJpg(bytes, width, height, ColorComponents.RedGreenBlueAlpha, s, 100);
			} else {
				new ImageWriter().WritePng(bytes, width, height, ColorComponents.RedGreenBlueAlpha, s);
			}
		}
	}
	
	private string Run(params string[] lines) {
		// Drops what Build or earlier frames printed, so the returned text holds only the lines of
		// these frames.
		screen.GetStringBuilder().Clear();
		foreach (string line in lines) {
			Player.Frame(line);
		}
		return screen.ToString();
	}
	
	private static Texture2D TextureOf(string name) {
		return (Texture2D) GameObject.Find(name).renderer.material.mainTexture;
	}
	
	[Fact]
	public void StartHidesEveryModelAndLoadsTheDriversTextures() {
		// For the suit, bytes 0 and 3 of each pixel are 255, giving opaque red. For the helmet,
		// every byte but green is 255, giving magenta.
		Image("Resources/DriverSuit.png", 2, 1, i => i % 4 == 0 ? 255 : i % 4 == 3 ? 255 : 0);
		Image("Resources/DriverHelmet.png", 1, 1, i => i % 4 == 1 ? 0 : 255);
		Player.Build(data, "guiMenu", "FileOpenSave");
		Assert.Contains("visible: wccarbody, Plane\n", Run("key F1"));
		// GetPixel(1, 0) reads the second pixel of the single row, which must still be the red
		// loaded from the file.
		Assert.Equal("2x1 RGBA(1.000, 0.000, 0.000, 1.000)", TextureOf("Driver").width + "x1 " + TextureOf("Driver").GetPixel(1, 0));
		Assert.Equal("RGBA(1.000, 0.000, 1.000, 1.000)", TextureOf("Helmet").GetPixel(0, 0).ToString());
	}
	
	[Fact]
	public void ChoosingACarShowsItWithDriverShadowAndWheelsAndItsWindows() {
		Player.Build(data, "guiMenu", "FileOpenSave");
		// The visible list follows the order Build created the objects, so the car body comes last
		// under its path Fusion/body.
		Assert.Contains("visible: Driver, Helmet, lf_wheel, rf_wheel, lr_wheel, rr_wheel, shadowCar, wccarbody, Plane, Fusion/body\n", Run("click Ford Fusion"));
		// An empty line runs a frame that matches no control, and the car's windows are checked in
		// that frame.
		string next = Run("");
		Assert.Contains("[Box] Fusion\n[Toggle] Show Driver: True\n[Toggle] Show Shadow: True\n[Button] Load Texture\n[Box] Camera Settings FOV\n", next);
		Assert.Contains("visible: Driver, Helmet, lf_wheel, rf_wheel, lr_wheel, rr_wheel, shadowCar, wccarbody, Plane, Fusion/body\n", next);
	}
	
	[Fact]
	public void DriverHaulerAndPitboxShowOnlyThemselves() {
		Player.Build(data, "guiMenu", "FileOpenSave");
		Assert.Contains("visible: Driver, Helmet, wccarbody, Plane\n", Run("click Ford Fusion", "click Driver", ""));
		Assert.Contains("visible: Hauler, shadowHauler, wccarbody, Plane\n", Run("click Hauler", ""));
		Assert.Contains("visible: Pitbox, shadowPitbox, wccarbody, Plane\n", Run("click Pitbox"));
		string pitbox = Run("");
		// Unlike a car, the pitbox shows neither the camera window nor the texture button.
		Assert.DoesNotContain("Camera Settings FOV", pitbox);
		Assert.DoesNotContain("Load Texture", pitbox);
	}
	
	[Fact]
	public void ShowDriverAndShowShadowTurnedOffHideThem() {
		Player.Build(data, "guiMenu", "FileOpenSave");
		// Each toggle line flips the named toggle once, so both end up off.
		Run("click Toyota Camry", "toggle Show Driver", "toggle Show Shadow");
		Assert.Contains("visible: lf_wheel, rf_wheel, lr_wheel, rr_wheel, wccarbody, Plane, Camry/body\n", Run(""));
	}
	
	[Fact]
	public void CameraWindowSetsFovBackgroundAndClearFlags() {
		Player.Build(data, "guiMenu", "FileOpenSave");
		// Sliders are numbered by drawing order within a frame. Slider 0 holds 500 to its top,
		// which the assert shows to be 160, and slider 2 holds -3 to its bottom, 0.
		Run("click Toyota Camry", "slide 0 500", "slide 1 0.25", "slide 2 -3", "slide 3 0.75");
		Assert.Equal(160, Player.camera.fov);
		Assert.Equal("RGBA(0.250, 0.000, 0.750, 0.000)", Player.camera.backgroundColor.ToString());
		// Load Background is clicked twice: the first click gives Depth, the second SolidColor.
		Run("click Load Background");
		Assert.Equal(CameraClearFlags.Depth, Player.camera.clearFlags);
		// Nothing has moved the camera, so the stub's zero position and identity rotation are
		// printed.
		Assert.Contains("[Box] Cam Pos: (0.0, 0.0, 0.0)\n[Box] Cam Rot: (0.0, 0.0, 0.0, 1.0)\n", Run("click Load Background"));
		Assert.Equal(CameraClearFlags.SolidColor, Player.camera.clearFlags);
	}
	
	[Fact]
	public void F1TogglesTheMenusAndKeypad8MovesTheCamera() {
		Player.Build(data, "guiMenu", "FileOpenSave");
		Assert.DoesNotContain("[Button]", Run("key F1"));
		Assert.Contains("[Button] Quit", Run("key F1"));
		Run("key Keypad8");
		// One Keypad8 frame moves the camera to this position, printed with one decimal by the
		// Vector3 stub.
		Assert.Equal("(-1.0, 3.5, -16.4)", Player.camera.transform.position.ToString());
	}
	
	[Fact]
	public void QuitEndsTheProgram() {
		Player.Build(data, "guiMenu", "FileOpenSave");
		Assert.True(Player.Frame("click Ford Fusion"));
		// Frame returns false once the Quit button has called Application.Quit, which ends Main's
		// loop.
		Assert.False(Player.Frame("click Quit"));
	}
	
	[Fact]
	public void OlderGuiTogglesShadowReloadsTheChevyAndSetsTheCamera() {
		Directory.CreateDirectory(data + "/cars");
		// Only the green bytes are 255, so the 3x2 JPEG decodes to nearly pure green, hence the
		// tolerance below.
		Image("cars/CHEVY_REALTREE.jpg", 3, 2, i => i % 4 == 1 ? 255 : 0, true);
		// This older script runs alone, without FileOpenSave.
		Player.Build(data, "guiOneNotUsed");
		Run("click Shadow");
		Assert.False(GameObject.Find("Plane").renderer.enabled);
		Run("click Shadow", "click reload chevy", "slide 0 90", "slide 2 0.5", "click Background Scene");
		Assert.True(GameObject.Find("Plane").renderer.enabled);
		Assert.Equal(3, TextureOf("wccarbody").width);
		Assert.True(TextureOf("wccarbody").GetPixel(2, 1).g > 0.95f && TextureOf("wccarbody").GetPixel(2, 1).r < 0.05f);
		Assert.Equal(90, Player.camera.fov);
		Assert.Equal(0.5f, Player.camera.backgroundColor.g);
		Assert.Equal(CameraClearFlags.Depth, Player.camera.clearFlags);
		// This quaternion turns -60 degrees about z, and eulerAngles maps -60 to (-60 + 360) % 360
		// = 300, so the label shows the raw z of 0.5 and the angle 300.
		Player.camera.transform.rotation = new UnityEngine.Quaternion(0, 0, 0.5f, -0.8660254f);
		Assert.Contains("[Label] Z:0.5 300", Run(""));
	}
	
	[Fact]
	public void TexreductSamplesTheNearestSourceColumn() {
		Texture2D wide = new Texture2D(1024, 1);
		for (int x = 0; x < 1024; x++) {
			wide.SetPixel(x, 0, new UnityEngine.Color(x / 1024f, 0, 0, 1));
		}
		// Column x holds red x/1024. Shrinking 1024 columns to 512 makes target column 100 sample
		// source column 200, so red is exactly 200/1024.
		Assert.Equal(200 / 1024f, new guiMenu().texreduct(wide, 512, 1).GetPixel(100, 0).r);
	}
	
	[Fact]
	public void LoadTextureOnACarPutsTheSpecMapInTheAlpha() {
		// Top row red, bottom row blue; the spec map's two columns are gray 51 and 204.
		Image("paint.png", 4, 2, i => i % 4 == 3 ? 255 : i % 4 == (i < 16 ? 0 : 2) ? 255 : 0);
		Image("Resources/spec_Fusion.png", 2, 1, i => i % 4 == 3 ? 255 : i < 4 ? 51 : 204);
		Player.Build(data, "guiMenu", "FileOpenSave");
		Run("click Ford Fusion", "click Load Texture", "click paint.png");
		Texture2D paint = TextureOf("Fusion/body");
		// Row 0 is the bottom row, so (1, 0) comes from the file's blue bottom row and (2, 1) from
		// its red top row. Each alpha is one of the spec map's grays, 51/255 = 0.2 or 204/255 =
		// 0.8.
		Assert.Equal("RGBA(0.000, 0.000, 1.000, 0.200)", paint.GetPixel(1, 0).ToString());
		Assert.Equal("RGBA(1.000, 0.000, 0.000, 0.800)", paint.GetPixel(2, 1).ToString());
		Assert.Equal("RGBA(1.000, 0.000, 0.000, 0.200)", paint.GetPixel(3, 1).ToString());
		Assert.Contains("[Box] Current Texture: paint.png\n", Run(""));
	}
	
	[Fact]
	public void RefreshTextureReloadsTheFileFromDisk() {
		// An all-255 spec map keeps alpha at 1, so the reloaded white pixel can be compared
		// exactly.
		Image("Resources/spec_Camry.png", 1, 1, i => 255);
		Image("paint.jpg", 1, 1, i => 0, true);
		Player.Build(data, "guiMenu", "FileOpenSave");
		Run("click Toyota Camry", "click Load Texture", "click paint.jpg");
		// Overwrites the file after it was loaded, so the pixel turns white only if Refresh reads
		// the file again from disk.
		Image("paint.jpg", 1, 1, i => 255, true);
		Run("click Refresh Texture");
		Assert.Equal("RGBA(1.000, 1.000, 1.000, 1.000)", TextureOf("Camry/body").GetPixel(0, 0).ToString());
	}
	
	[Fact]
	public void DriverAndHaulerTexturesLoadAsTheyAre() {
		Image("suit.png", 1, 1, i => 10);
		Image("helmet.png", 1, 1, i => 20);
		Image("hauler.png", 2, 2, i => 30);
		Player.Build(data, "guiMenu", "FileOpenSave");
		Run("click Driver", "click Load Suit Texture", "click suit.png", "click Load Helmet Texture", "click helmet.png");
		// Alpha stays the file's own byte, 10/255, so no spec map is applied to driver textures.
		Assert.Equal(10 / 255f, TextureOf("Driver").GetPixel(0, 0).a);
		Assert.Equal(20 / 255f, TextureOf("Helmet").GetPixel(0, 0).a);
		Run("click Hauler", "click Load Texture", "click hauler.png");
		Assert.Equal(2, TextureOf("Hauler").width);
		Assert.Equal(30 / 255f, TextureOf("Hauler").GetPixel(1, 1).a);
	}
	
	[Fact]
	public void FileWindowCancelsAndMovesThroughFolders() {
		Image("paint.png", 1, 1, i => 255);
		Player.Build(data, "guiMenu", "FileOpenSave");
		// The file window shows the current folder, then .., then folders with a trailing slash,
		// then files, then Cancel.
		Assert.Contains("[Box] " + data + "\n[Button] ..\n[Button] Resources/\n[Button] paint.png\n[Button] Cancel\n", Run("click Hauler", "click Load Texture"));
		Run("click Cancel");
		Assert.DoesNotContain("[Button] Cancel", Run(""));
		// Cancel leaves the 2x2 texture that Build gave the Hauler.
		Assert.Equal(2, TextureOf("Hauler").width);
		Run("click Load Texture", "click Resources/", "click Cancel");
		// Load Texture reopens in the folder last entered, here Resources.
		Assert.Contains("[Box] " + data + "/Resources\n", Run("click Load Texture"));
		// .. goes back up to the data folder.
		Assert.Contains("[Box] " + data + "\n", Run("click ..", ""));
	}
}
