// Stand-in for the NGUI tweens the scripts use: a tween runs its factor from 0 to 1 (or back)
// over duration after delay, applies it, and disables itself at the end unless it loops.
using UnityEngine;
using AnimationOrTween;

public abstract class UITweener : MonoBehaviour {
	public enum Style {
		Once,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay;
	public float duration = 1.0f;

	private float mFactor;
	private bool mForward = true;
	private bool mStarted;
	private float mWait;

	public float tweenFactor {
		get { return mFactor; }
	}

	public Direction direction {
		get { return mForward ? Direction.Forward : Direction.Reverse; }
	}

	// Enabling starts the delay anew, read at the first Update after.
	void OnEnable () {
		mStarted = false;
	}

	void Update () {
		float delta = Time.deltaTime;
		if(!mStarted){
			mStarted = true;
			mWait = delay;
		}
		if(mWait > 0.0f){
			mWait -= delta;
			if(mWait > 0.0f){
				return;
			}
			delta = -mWait;
		}

		float step = (duration > 0.0f) ? delta / duration : 1.0f;
		mFactor += mForward ? step : -step;
		if(style == Style.PingPong){
			if(mFactor > 1.0f){
				mFactor = 2.0f - mFactor;
				mForward = false;
			}else if(mFactor < 0.0f){
				mFactor = -mFactor;
				mForward = true;
			}
		}
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);

		if(style == Style.Once && (mForward ? mFactor >= 1.0f : mFactor <= 0.0f)){
			enabled = false;
		}
	}

	public void Play (bool forward) {
		mForward = forward;
		enabled = true;
	}

	// Turns the tween toward the end it is not at: back once it has left its start, else forward;
	// so two toggles in one frame do what one does.
	public void Toggle () {
		mForward = mFactor <= 0.0f;
		enabled = true;
	}

	protected abstract void OnUpdate (float factor);
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor) {
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate (float factor) {
		UIWidget widget = GetComponent<UIWidget>();
		if(widget){
			widget.color = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor), Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
		}
	}
}

/// <summary>
/// Plays the tweens of tweenTarget (its own object if none) in playDirection, or the other way
/// for Play(false); Toggle turns each tween toward the end it is not at. A press (OnClick) plays it forward.
/// </summary>
public class UIButtonTween : MonoBehaviour {
	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;

	void OnClick () {
		Play(true);
	}

	public void Play (bool forward) {
		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		Direction dir = forward ? playDirection : (Direction)(-(int)playDirection);
		foreach(UITweener tween in go.GetComponents<UITweener>()){
			if(dir == Direction.Toggle){
				tween.Toggle();
			}else{
				tween.Play(dir == Direction.Forward);
			}
		}
	}
}
