// Stand-in for NGUI's UIPlaySound, with this client's SoundID: plays a sound of the game's sound system on a trigger.
using System;
using System.Reflection;
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom,
		OnEnable,
		OnDisable,
	}

	public int SoundID;
	public Trigger trigger = Trigger.OnClick;

	void OnEnable() { if (trigger == Trigger.OnEnable) Play(); }
	void OnDisable() { if (trigger == Trigger.OnDisable) Play(); }

	/// <summary>
	/// OnMouseOver and OnMouseOut never play in this stub, which has no OnHover handler as NGUI
	/// does.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease) && canPlay) Play();
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick && canPlay) Play();
	}

	bool canPlay
	{
		get
		{
			if (!enabled) return false;
			UIButton[] buttons = GetComponents<UIButton>();
			return buttons.Length == 0 || buttons[0].isEnabled;
		}
	}

	public void Play()
	{
		if (SoundID <= 0) return;
		MethodInfo play = PlaySoundMethod();
		if (play == null) return;
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		Type type = play.ReflectedType;
		PropertyInfo prop = type.GetProperty("Inst", flags);
		object sys = prop != null ? prop.GetValue(null) : type.GetField("Inst", flags)?.GetValue(null);
		if (sys != null) play.Invoke(sys, new object[] { SoundID });
	}

	static MethodInfo sPlay;

	// The game's sound system (AudioSys.Inst.PlaySound(int)) lives in the game's assembly, which this one cannot name.
	static MethodInfo PlaySoundMethod()
	{
		if (sPlay != null) return sPlay;
		foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type type = asm.GetType("AudioSys", false);
			if (type == null) continue;
			sPlay = type.GetMethod("PlaySound", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(int) }, null);
			break;
		}
		return sPlay;
	}
}
