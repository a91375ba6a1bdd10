// Plain stand-in for NGUI's widgets and alpha tween: they hold text and alpha and draw nothing.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
}

/// <summary>Moves the UIWidget's alpha on its object from `from` to `to` over duration, then disables itself and calls onFinished.</summary>
public class TweenAlpha : MonoBehaviour
{
	public float from, to, duration = 1f;
	public Action onFinished;
	float elapsed;

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / duration);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget)
			widget.alpha = Mathf.Lerp(from, to, t);
		if (t >= 1f)
		{
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
	}
}
