/*
 * Builds the text of a TextMeshPro component from a template with {Key} placeholders. Awake may
 * swap in a localized template. The Set methods store formatted values in placeholders and mark
 * the component dirty. Apply runs every Update and writes the substituted text to the target only
 * when dirty and not frozen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Object = System.Object;

[DisallowMultipleComponent]
public class TextSource : MonoBehaviour
{
	public string LocalizedKey;
	public string Text;
	public List<Placeholder> Placeholders;

	bool freeze = false;
	TMP_Text target;
	bool dirty = true;

	public bool Dirty
	{
		get
		{
			return dirty;
		}
	}

	private void Awake()
	{
		if(!String.IsNullOrEmpty(LocalizedKey))
		{
			string text = I2.Loc.ScriptLocalization.Get(LocalizedKey);
			// A missing translation keeps the serialized Text and logs an error.
			if(!String.IsNullOrEmpty(text))
			{
				Text = text;
			}
			else
			{
				Debug.LogError($"Localized Key {LocalizedKey} doesn't exist", this);
			}
		}

		LocalizationHelper.LocalizeFont(Target);
	}

	public string ActualText
	{
		get
		{
			string html = Text;
			// Placeholders are replaced in list order, so if a value contains a later
			// placeholder's {Key}, that text is substituted too.
			for(int i = 0; i < Placeholders.Count; i++)
			{
				html = html.Replace("{" + Placeholders[i].Key + "}", Placeholders[i].Text);
			}
			return html;
		}
	}

	public TMP_Text Target
	{
		get
		{
			if(target == null)
			{
				target = GetComponent<TMP_Text>();
			}
			return target;
		}
	}

	public bool IsLocalized
	{
		get
		{
			// English returns true without any term lookup.
			if(I2.Loc.LocalizationManager.CurrentLanguage == "English")
				return true;
			var translation = I2.Loc.ScriptLocalization.Get(LocalizedKey);
			var termData = I2.Loc.LocalizationManager.Sources[0].GetTermData(LocalizedKey);
			int index = I2.Loc.LocalizationManager.Sources[0].GetLanguageIndex("English");
			var termDataString = termData.GetTranslation(index);
			// Other languages count as localized only when a translation exists and differs from
			// the English text of the term.
			return !String.IsNullOrEmpty(translation) && translation != termDataString;
		}
	}

	[Serializable]
	public class Placeholder
	{
		public string Key;
		public PlaceholderType Type;
		public BigNum BigNum;
		public TimeSpan TimeSpan;
		public int Integer;
		public string Text;
	}

	public enum PlaceholderType
	{
		String,
		Integer,
		BigNum,
		BigNumShort,
		TimeSpan,
	}

	public void SetString(string key, string text)
	{
		Placeholder placeholder = FindPlaceholder(key);
		// Setting the same value with the same type returns early, so Apply does not rewrite the
		// target.
		if(placeholder == null || placeholder.Type == PlaceholderType.String && placeholder.Text == text)
			return;
		dirty = true;
		placeholder.Type = PlaceholderType.String;
		placeholder.Text = text;
	}

	public void SetInteger(string key, int i)
	{
		Placeholder placeholder = FindPlaceholder(key);
		if(placeholder == null || placeholder.Type == PlaceholderType.Integer && placeholder.Integer == i)
			return;
		dirty = true;
		placeholder.Type = PlaceholderType.Integer;
		placeholder.Integer = i;
		// Text holds the formatted value that ActualText substitutes; the typed field only feeds
		// the equality check.
		placeholder.Text = i.ToString();
	}

	public void SetBigNum(string key, BigNum bigNum)
	{
		Placeholder placeholder = FindPlaceholder(key);
		if(placeholder == null || placeholder.Type == PlaceholderType.BigNum && placeholder.BigNum == bigNum)
			return;
		dirty = true;
		placeholder.Type = PlaceholderType.BigNum;
		placeholder.BigNum = bigNum;
		placeholder.Text = bigNum.ToString();
	}

	public void SetBigNumShort(string key, BigNum bigNum)
	{
		Placeholder placeholder = FindPlaceholder(key);
		// BigNum and BigNumShort share the BigNum field but differ in Type, so switching format
		// for the same number still refreshes the text.
		if(placeholder == null || placeholder.Type == PlaceholderType.BigNumShort && placeholder.BigNum == bigNum)
			return;
		dirty = true;
		placeholder.Type = PlaceholderType.BigNumShort;
		placeholder.BigNum = bigNum;
		placeholder.Text = bigNum.ToShortString();
	}

	public void SetTimeSpan(string key, TimeSpan timeSpan)
	{
		Placeholder placeholder = FindPlaceholder(key);
		if(placeholder == null || placeholder.Type == PlaceholderType.TimeSpan && placeholder.TimeSpan == timeSpan)
			return;
		dirty = true;
		placeholder.Type = PlaceholderType.TimeSpan;
		placeholder.TimeSpan = timeSpan;
		// The default TimeSpan format is used, so 1 day 2 hours shows as 1.02:00:00.
		placeholder.Text = timeSpan.ToString();
	}

	public void SetLocalizedKey(string localizedKey)
	{
		LocalizedKey = localizedKey;
		Text = I2.Loc.ScriptLocalization.Get(LocalizedKey);
		// When the lookup returns null, the key itself is shown.
		if(Text == null)
			Text = LocalizedKey;
		dirty = true;
	}

	public void SetText(string text)
	{
		Text = text;
		dirty = true;
	}

	public void Apply()
	{
		// While frozen, changes build up under the dirty flag, and Unfreeze writes them.
		if(freeze)
			return;
		if(dirty)
		{
			Target.text = ActualText;
			dirty = false;
		}
	}

	public void Update()
	{
		Apply();
	}

	public void Freeze()
	{
		freeze = true;
	}

	public void Unfreeze()
	{
		freeze = false;
		// Applies at once, so pending changes show without waiting for the next Update.
		Apply();
	}

	private void RemoveNullPlaceholders()
	{
		// Goes backwards so that removals do not shift entries not yet visited.
		for(int i = Placeholders.Count - 1; i >= 0; i--)
		{
			if(Placeholders[i] == null)
				Placeholders.RemoveAt(i);
		}
	}

	/// <summary>
	/// An unknown key adds an empty placeholder and returns it.
	/// </summary>
	public Placeholder FindPlaceholder(string key)
	{
		if(Placeholders == null)
			Placeholders = new List<Placeholder>();
		for(int i = 0; i < Placeholders.Count; i++)
		{
			if(key == Placeholders[i].Key)
				return Placeholders[i];
		}
		// A new placeholder starts with null Text, so ActualText replaces its {Key} with nothing
		// until a Set call fills it.
		Placeholder p = new Placeholder();
		p.Key = key;
		Placeholders.Add(p);
		return p;
	}
}
