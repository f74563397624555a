/*
 * Keeps a process-wide log of unlock, level-up and prestige events in a lazily created singleton.
 * It writes the log to, and reads it from, a semicolon-separated text file. Timestamps are the
 * system clock plus an offset that AddTime accumulates, so skipped time shifts every later event.
 * Deserialize replaces the whole list with the file's rows.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class EventRecorder {

	enum EventType
	{
		Unlock,
		LevelUp,
		Prestige
	}

	class Event
	{
		public DateTime time;
		public EventType type;
		public IncrementalUpgrade upgrade;
		public string name;
		public float value;
	}

	static EventRecorder m_Recorder;
	/// <summary>
	/// Only ever grows through AddTime and is never reset here.
	/// </summary>
	private TimeSpan deltaTime = TimeSpan.FromSeconds(0);
	List<Event> events = new List<Event>();

	static EventRecorder Recorder
	{
		get
		{
			if (m_Recorder == null)
				m_Recorder = new EventRecorder();
			return m_Recorder;
		}
	}

	DateTime Now
	{
		get
		{
			return DateTime.Now + deltaTime;
		}
	}

	public static void AddTime(TimeSpan time)
	{
		Recorder.deltaTime += time;
	}

	public static void AddUnlockEvent(IncrementalUpgrade upgrade, BigNum cost)
	{
		// The cost is narrowed to float, so very large BigNum costs lose precision in the log.
		var evt = new Event
		{
			time = Recorder.Now,
			type = EventType.Unlock,
			upgrade = upgrade,
			name = upgrade.Name,
			value = (float)cost.Value
		};
		Recorder.events.Add(evt);
	}

	public static void AddLevelUpEvent(string buildingName)
	{
		var evt = new Event
		{
			time = Recorder.Now,
			type = EventType.LevelUp,
			name = buildingName,
			value = 0
		};
		Recorder.events.Add(evt);
	}

	public static void AddPrestigeEvent(BigNum multiplier)
	{
		var evt = new Event
		{
			time = Recorder.Now,
			type = EventType.Prestige,
			name = "Reset",
			value = (float)multiplier.Value
		};
		Recorder.events.Add(evt);
	}

	public static void Serialize(string filePath)
	{
		// The column order must match both the write order below and the column indices
		// Deserialize reads.
		string serializedString = "Time;Type;Name;UpgradeName;UpgradeType;Value\n";
		foreach (var evt in Recorder.events)
		{
			// Events without a valid upgrade get an empty upgrade name and type 0.
			string upgradeName = !evt.upgrade.IsInvalid ? evt.upgrade.Name : "";
			int upgradeType = !evt.upgrade.IsInvalid ? (int)evt.upgrade.Type : 0;
			// Time and value are written with their default ToString formatting.
			serializedString += evt.time + ";" + (int)evt.type + ";" + evt.name + ";" + upgradeName + ";" + upgradeType + ";" + evt.value.ToString() + "\n";
		}
		// The target folder is created first so that WriteAllText does not fail on a missing
		// directory.
		var directory = Path.GetDirectoryName(filePath);
		if (!Directory.Exists(directory))
			Directory.CreateDirectory(directory);
		File.WriteAllText(filePath, serializedString);
	}

	public static void Deserialize(string filePath)
	{
		using StreamReader sr = File.OpenText(filePath);
		// The first line is the header and is skipped.
		string s = sr.ReadLine();
		// Events already in the list are discarded, not merged.
		Recorder.events = new List<Event>();
		while (true)
		{
			s = sr.ReadLine();
			if (s == null)
				break;
			var cols = s.Split(';');
			// Only the name and type of the upgrade are rebuilt, from columns 3 and 4.
			IncrementalUpgrade up = new IncrementalUpgrade();
			up.Name = cols[3];
			up.Type = (IncrementalUpgradeType)int.Parse(cols[4]);
			var evt = new Event
			{
				time = DateTime.Parse(cols[0]),
				type = (EventType)int.Parse(cols[1]),
				name = cols[2],
				upgrade = up,
				value = float.Parse(cols[5])
			};
			Recorder.events.Add(evt);
		}
		sr.Close();
	}
}
