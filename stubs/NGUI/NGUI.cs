// Stand-in for NGUI, the game's UI plug-in (not served by any registry): panels, widgets and tweens that
// keep their state and draw nothing. The host sends a click as NGUI's OnClick or OnPress(bool) message.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public int depth;
}

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget {
	public string text = string.Empty;
	public int fontSize;
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget {
	public Texture mainTexture;
	Material mat;
	public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	public void MarkAsChanged() { }
	public void MarkAsChangedLite() { }
}

// Remembers the way it was last played; a panel whose tween was played in reverse is hidden.
public class UITweener : MonoBehaviour {
	public bool Reversed;
	public void Reset() { }
	public void PlayForward() { Reversed = false; enabled = true; }
	public void PlayReverse() { Reversed = true; enabled = true; }
}

public class TweenScale : UITweener { }
public class TweenAlpha : UITweener { }
public class TweenPosition : UITweener { }
