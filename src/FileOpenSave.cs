using System;
using UnityEngine;

[System.Serializable]
public enum FileType :
	int 
{
	/// <summary>
	/// Kinds of file dialog: open a file, save one, or choose a folder.
	/// </summary>
	Open,
	Save,
	Folder,
}


[System.Serializable]
public enum MessageWindowType :
	int 
{
	/// <summary>
	/// Error shows a message; Confirm asks the user to accept.
	/// </summary>
	Error,
	Confirm,
}
