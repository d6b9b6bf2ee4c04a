using UnityEngine;

/// <summary>
/// リセットする
/// </summary>
public class AnimationLatch : MonoBehaviour
{
	private Quaternion latchRotation;
	private Vector3 latchPosition;
	private int latchCount = 0;

	// Use this for initialization
	void OnEnable()
	{
		// The pose is taken when the component is enabled, so AnimationLatchStart latches the pose
		// the object has at that moment.
		this.latchRotation = this.transform.localRotation;
		this.latchPosition = this.transform.localPosition;
	}

	// Update is called once per frame
	void LateUpdate()
	{
		// This runs in LateUpdate, so it overwrites whatever animation wrote this frame.
		this.transform.localRotation = this.latchRotation;
		this.transform.localPosition = this.latchPosition;

		this.latchCount--;
		if (this.latchCount <= 0)
		{
			this.enabled = false;
		}
	}

	public void AnimationLatchStart()
	{
		this.enabled = true;
		// The pose is held for 4 frames, after which the component disables itself.
		this.latchCount = 4;
	}
}
