// Stand-in for NGUI's UIInput, with onFocusChanged that the game's own copy of it added: a text
// field that keeps its value within its character limit and validation, shows it (or its default
// text when empty) on its label, runs onChange when the value changes and onSubmit when it is
// submitted. Selection comes by the OnSelect message a touch sends. Written from the game's
// callers; nothing is drawn and no keyboard opens.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	public enum Validation
	{
		None,
		Integer,
		Float,
		Alphanumeric,
		Username,
		Name,
	}

	/// <summary>
	/// The input that has the focus, if any.
	/// </summary>
	public static UIInput selection;

	public UILabel label;
	public int characterLimit = 0;
	public KeyboardType keyboardType = KeyboardType.Default;
	public Validation validation = Validation.None;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public System.Action<bool> onFocusChanged;

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	void Start()
	{
		UpdateLabel();
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (mValue != v)
			{
				mValue = v;
				UpdateLabel();
				EventDelegate.Execute(onChange);
			}
		}
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) && selection != this ? mDefaultText : mValue;
		}
	}

	string Validate(string text)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in text)
		{
			if (characterLimit > 0 && sb.Length >= characterLimit)
			{
				break;
			}
			bool ok;
			switch (validation)
			{
				case Validation.Integer: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0); break;
				case Validation.Float: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0); break;
				case Validation.Alphanumeric: ok = char.IsLetterOrDigit(c); break;
				case Validation.Username: ok = char.IsLetterOrDigit(c) && !char.IsUpper(c); break;
				case Validation.Name: ok = char.IsLetter(c) || c == ' ' || c == '\''; break;
				default: ok = true; break;
			}
			if (ok)
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Runs the onSubmit list, as the return key does.
	/// </summary>
	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	void OnSelect(bool selected)
	{
		if (selected && selection != this)
		{
			if (selection != null)
			{
				selection.OnSelect(false);
			}
			selection = this;
		}
		else if (!selected && selection == this)
		{
			selection = null;
		}
		else
		{
			return;
		}
		UpdateLabel();
		if (onFocusChanged != null)
		{
			onFocusChanged(selected);
		}
	}
}
