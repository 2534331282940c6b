// Stand-in for NGUI's UIInput: an input field's text, with its change and submit delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public int characterLimit;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mValue = string.Empty;
	bool mSelected;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = string.Empty;
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		// Only stores a flag here; NGUI also moves the input focus.
		set { mSelected = value; }
	}
}
