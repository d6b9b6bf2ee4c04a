// Stand-in for the NGUI widgets the scripts use: they keep their state and draw nothing.
using UnityEngine;

public class UIRoot : MonoBehaviour {
}

public class UICamera : MonoBehaviour {
}

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text;
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UISlicedSprite : UISprite {
}

public class UISlider : MonoBehaviour {
	public float sliderValue;
}

public class UIScrollBar : MonoBehaviour {
}

public class UIButtonSound : MonoBehaviour {
	public float volume = 1.0f;
}

/// <summary>
/// A press (OnClick) flips it; a change of isChecked sends OnActivate(bool) to its own object.
/// </summary>
public class UICheckbox : MonoBehaviour {
	private bool mChecked;

	public bool isChecked {
		get { return mChecked; }
		set {
			if(mChecked != value){
				mChecked = value;
				gameObject.SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnClick () {
		isChecked = !isChecked;
	}
}
