using System;
using System.IO;
using UnityEngine;
using Pomelo.Serialization;

/// <summary>
/// The save file under Application.persistentDataPath, read on first use. Each save first copies
/// the previous file to the backup.
/// </summary>
public static class SaveManager
{
	static SaveGame current;

	public static event Action OnSaveError;

	static string SaveGamePath { get { return Path.Combine(Application.persistentDataPath, "save.dat"); } }

	public static string SaveGamePathBak { get { return Path.Combine(Application.persistentDataPath, "save.bak"); } }

	/// <summary>
	/// A missing or unreadable file gives a new game.
	/// </summary>
	public static SaveGame Current
	{
		get
		{
			if (current == null)
				current = Load(SaveGamePath) ?? new SaveGame();
			return current;
		}
		set
		{
			current = value;
		}
	}

	/// <summary>
	/// Always writes at once. propagateToServer has nothing to do while no cloud save is signed in.
	/// </summary>
	public static void Save(bool propagateToServer = false, bool immediate = false)
	{
		var stream = new MemoryStream();
		var serializer = new KeyBasedSerializer(new Serializer(stream));
		serializer.Start();
		Current.Serialize(serializer);
		serializer.Finish();

		try
		{
			if (File.Exists(SaveGamePath))
				File.Copy(SaveGamePath, SaveGamePathBak, true);
			File.WriteAllBytes(SaveGamePath, stream.ToArray());
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			Debug.LogError("Save failed: " + e.Message);
			if (OnSaveError != null)
				OnSaveError();
		}
	}

	public static SaveGame GetBackup()
	{
		return Load(SaveGamePathBak);
	}

	/// <summary>
	/// Starts a new game in memory; the file changes on the next Save.
	/// </summary>
	public static void ClearSaveGame()
	{
		current = new SaveGame();
	}

	static SaveGame Load(string path)
	{
		if (!File.Exists(path))
			return null;

		try
		{
			var saveGame = new SaveGame();
			using (var stream = File.OpenRead(path))
				saveGame.Deserialize(new KeyBasedDeserializer(stream));
			return saveGame;
		}
		catch (Exception e)
		{
			Debug.LogError("Can't read " + path + ": " + e.Message);
			return null;
		}
	}
}
