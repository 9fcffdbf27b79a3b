// Stand-in for the NGUI widgets the app uses. There is no renderer: widgets hold their values,
// tweens jump to their end at once, and a press is sent to an object as OnPress(true), OnPress(false).
using UnityEngine;

public class UIPanel : MonoBehaviour {
}

public class UIWidget : MonoBehaviour {
	public Color color = new Color(1, 1, 1);
	public bool isVisible => gameObject.activeInHierarchy;
}

public class UILabel : UIWidget {
	public string text = "";
	public Font trueTypeFont;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UISprite : UIWidget {
	[System.Serializable]
	public class AnchorPoint {
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	// Anchors place the sprite on screen; with no renderer there is nothing to lay out again.
	public void ResetAnchors() {
	}
}

public class UIProgressBar : MonoBehaviour {
	public float value;
}

public class TweenPosition : MonoBehaviour {
	public AnimationCurve animationCurve;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		go.transform.localPosition = pos;
		return tween;
	}
}

public class TweenAlpha : MonoBehaviour {
	public float from = 1;
	public float to = 0;
	public float value = 1;

	public void PlayForward() {
		value = to;
	}

	public void PlayReverse() {
		value = from;
	}
}

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public bool dragStarted;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public static void Press(GameObject go) {
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
	}
}
