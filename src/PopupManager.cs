using UnityEngine;

/// <summary>
/// One popup at a time: a title, texts and buttons, each looked up with L() unless marked with
/// NL(). Pressing a button closes the popup and runs its callback.
/// </summary>
public static class PopupManager
{
	public delegate void PopupCallback();
	public enum PopupType {Text, PaypalError};

	public static string Title;
	public static string[] Texts;
	public static string[] Buttons;
	public static PopupType Type;

	private static PopupCallback[] m_callbacks;

	public static void Show(string title, object[] texts, string[] buttons, PopupCallback[] callbacks, int defaultButton, PopupType type)
	{
		Title = title.L();
		Texts = System.Array.ConvertAll(texts, text => text.ToString().L());
		Buttons = System.Array.ConvertAll(buttons, button => button.L());
		Type = type;
		m_callbacks = callbacks;
	}

	public static bool IsShowing()
	{
		return m_callbacks != null;
	}

	public static void Press(int button)
	{
		PopupCallback callback = m_callbacks[button];
		m_callbacks = null;
		callback();
	}
}
