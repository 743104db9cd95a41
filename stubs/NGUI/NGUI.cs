// Stand-in for NGUI (outside UI code): widgets, popup lists, inputs, grids, colour tweens, button messages and NGUITools.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
}

public class UISlicedSprite : UISprite
{
}

public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string selection;
}

/// <summary>Lays out its children in name order, one 50-unit cell apart downwards.</summary>
public class UIGrid : MonoBehaviour
{
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; i++) children[i].localPosition = new Vector3(0, -i * 50, children[i].localPosition.z);
	}
}

public class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseOut }

	float m_factor;
	float m_direction = 1;

	public Method method = Method.Linear;
	public float duration = 1;
	public GameObject eventReceiver;
	public string callWhenFinished;

	/// <summary>Runs forward (towards 1) or back (towards 0) over the duration, from frame to frame.</summary>
	public void Play(bool forward)
	{
		m_direction = forward ? 1 : -1;
		enabled = true;
	}

	void Update()
	{
		m_factor = Mathf.Clamp01(m_factor + m_direction * Time.deltaTime / Mathf.Abs(duration));
		float t = m_factor;
		if (method == Method.EaseOut) t = Mathf.Sin(0.5f * Mathf.PI * t);
		OnUpdate(t);
		if ((m_direction > 0 && m_factor >= 1) || (m_direction < 0 && m_factor <= 0))
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnUpdate(float factor) { }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = Color.Lerp(from, to, factor);
	}
}

/// <summary>Sends a handler message to its target when its button is clicked, hovered or left.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (trigger == Trigger.OnClick) Send(); }
	void OnHover(bool isOver) { if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send(); }
	void Send() { (target ?? gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); }
}

public static class NGUITools
{
	static AudioSource s_source;

	/// <summary>The object and all its children.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		for (int i = 0; i < go.transform.childCount; i++) SetActive(go.transform.GetChild(i).gameObject, state);
	}

	/// <summary>Plays the clip through one shared audio source.</summary>
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (s_source == null)
		{
			s_source = new GameObject("NGUI Sound").AddComponent<AudioSource>();
			Object.DontDestroyOnLoad(s_source);
		}
		s_source.clip = clip;
		s_source.Play();
		return s_source;
	}
}
