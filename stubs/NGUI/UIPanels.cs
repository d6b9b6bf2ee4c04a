// Stand-in for the NGUI panels the scripts use: a clipped panel, its dragging and its spring.
// Moving a panel moves its clip offset the other way, so the clipped area stays on screen.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public Vector4 clipRange;
}

/// <summary>
/// ResetPosition brings the panel back to where it started; MoveRelative moves it by an offset.
/// </summary>
public class UIDraggablePanel : MonoBehaviour {
	private Vector3 mStartPosition;

	void Start () {
		mStartPosition = transform.localPosition;
	}

	public void ResetPosition () {
		MoveRelative(mStartPosition - transform.localPosition);
	}

	public void MoveRelative (Vector3 relative) {
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if(panel){
			panel.clipRange = new Vector4(panel.clipRange.x - relative.x, panel.clipRange.y - relative.y, panel.clipRange.z, panel.clipRange.w);
		}
	}
}

/// <summary>
/// Eases the panel toward target each frame, a tenth of the way per hundredth of a second, and disables itself there.
/// </summary>
public class SpringPanel : MonoBehaviour {
	public Vector3 target;

	void Update () {
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(10.0f * Time.deltaTime));
		if((target - after).sqrMagnitude < 0.0001f){
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if(panel){
			Vector3 offset = after - before;
			panel.clipRange = new Vector4(panel.clipRange.x - offset.x, panel.clipRange.y - offset.y, panel.clipRange.z, panel.clipRange.w);
		}
	}
}
