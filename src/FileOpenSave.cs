/*
 * Draws a small file browser in a fixed screen area while showWindow is set. It walks folders from
 * currentPath and lists files ending in .png or .jpg in any letter case. OpenFileWindow must be
 * called first, to seed the path and show the window. Picking a file closes the window and uses
 * SendMessage to pass the full path to an OpenFile method on the same GameObject.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum FileType :
	int 
{
	Open,
	Save,
	Folder,
}


[System.Serializable]
public enum MessageWindowType :
	int 
{
	Error,
	Confirm,
}


[System.Serializable]
public class FileOpenSave
	:	MonoBehaviour
{
	public	FileType	fileType;
	
	public	bool	showWindow;
	
	public	string	currentPath = string.Empty;
	
	public virtual 	void OpenFileWindow() {
		// The first window opens in the data folder, later ones where the last one was left.
		if (currentPath == string.Empty) {
			currentPath = Application.dataPath;
		}
		fileType = FileType.Open;
		showWindow = true;
	}
	
	public virtual 	void OnGUI() {
		if (showWindow) {
			GUILayout.BeginArea(new Rect(620, 5, 300, 400));
			GUILayout.Box(currentPath);
			if (GUILayout.Button("..")) {
				// At a drive root GetDirectoryName returns null, so the ?? keeps the path where it
				// is instead of making it null.
				currentPath = System.IO.Path.GetDirectoryName(currentPath) ?? currentPath;
			}
			foreach(string dir in System.IO.Directory.GetDirectories(currentPath)) {
				if (GUILayout.Button((System.IO.Path.GetFileName(dir) + "/"))) {
					currentPath = dir;
				}
			}
			foreach(string file in System.IO.Directory.GetFiles(currentPath)) {
				string	ext = System.IO.Path.GetExtension(file).ToLower();
				if (((ext == ".png") || (ext == ".jpg")) && GUILayout.Button(System.IO.Path.GetFileName(file))) {
					// guiMenu.OpenFile loads the chosen file into the current model.
					showWindow = false;
					SendMessage("OpenFile", file);
				}
			}
			if (GUILayout.Button("Cancel")) {
				showWindow = false;
			}
			GUILayout.EndArea();
		}
	}
}
