using System.IO;
using ExcelLibrary;
using Lidgren.Network;
using Steamworks;
using UnityEngine;

public partial class Game
{
	/// <summary>
	/// Renames a PNG in the expansion's Images folder, appending ".png" to both names; if the old
	/// file is absent nothing happens, so repeated calls are harmless.
	/// </summary>
	public void FixImage(int ExpansionNumber, string OldImageName, string NewImageName)
	{
		if (File.Exists(Configuration.CurrentDirectory + "Expansions/" + ExpansionNumber + "/Images/" + OldImageName + ".png"))
		{
			File.Move(Configuration.CurrentDirectory + "Expansions/" + ExpansionNumber + "/Images/" + OldImageName + ".png", Configuration.CurrentDirectory + "Expansions/" + ExpansionNumber + "/Images/" + NewImageName + ".png");
		}
	}

	/// <summary>
	/// Same rename but the names are used exactly as given, with no extension appended, so callers
	/// must include any extension themselves.
	/// </summary>
	public void FixImage(int ExpansionNumber, string OldImageName, string NewImageName, bool SkipExtensions)
	{
		if (File.Exists(Configuration.CurrentDirectory + "Expansions/" + ExpansionNumber + "/Images/" + OldImageName))
		{
			File.Move(Configuration.CurrentDirectory + "Expansions/" + ExpansionNumber + "/Images/" + OldImageName, Configuration.CurrentDirectory + "Expansions/" + ExpansionNumber + "/Images/" + NewImageName);
		}
	}

	public void FixFolder(string OldFolderName, string NewFolderName)
	{
		if (Directory.Exists(Configuration.CurrentDirectory + OldFolderName))
		{
			try
			{
				// Any exception from the move is caught and ignored, so the folder keeps its old
				// name and the caller sees no error.
				Directory.Move(Configuration.CurrentDirectory + OldFolderName, Configuration.CurrentDirectory + NewFolderName);
			}
			catch
			{
			}
		}
	}
}
