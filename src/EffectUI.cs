/*
 * Drives a full-screen fade sprite and an optional "now loading" label. StartFade chooses an
 * opening fade, where alpha falls to 0 and the sprite is hidden, or a closing fade, where alpha
 * rises to 1, after an optional wait. Update moves alpha by 2.5 per second, so a full fade takes
 * 0.4 s, and sets beginFlag and finishFlag for callers to poll.
 */
using UnityEngine;

/** UIのエフェクト.
 */

public class EffectUI : MonoBehaviour {

		/** フェード用のスプライト.
		 */
	public UISprite fadeSprite;				
		/** Now Loading Label.
		 */
	public UILabel nowloadingLabel;

		/** エフェクトフラグ.
		 */
	[HideInInspector]
	public bool beginFlag;
		/** 終了フラグ.
		 */
	[HideInInspector]
	public bool finishFlag;
	private bool closeFlag;				//クローズするリクエストが来ているかどうか
	private float alphaValue;
	/// <summary>
	/// Seconds to hold before alpha starts moving; it is counted down first.
	/// </summary>
	private float stayTime;
	/// <summary>
	/// Extra hold after full cover while the label shows; SetNowLoading sets it to 0.1 s.
	/// </summary>
	private float nowloadWait;


	// Use this for initialization
	void Start () {
		alphaValue = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(fadeSprite == null)
		{
			return;
		}
		if(stayTime > 0.0f)
		{
			stayTime -= Time.deltaTime;
		}
		else if(closeFlag == false)
		{
			alphaValue -= Time.deltaTime * 2.5f;
			if(alphaValue <= 0.0f)
			{
				beginFlag = true;
				fadeSprite.gameObject.SetActive(false);
				// While the loading label is visible, finishFlag is left to the label branch
				// below.
				if(!nowloadingLabel || nowloadingLabel.enabled == false)
				{
					finishFlag = true;
				}
			}
		}
		else
		{
			alphaValue += Time.deltaTime * 2.5f;
			if(alphaValue >= 1.0f)
			{
				if(!nowloadingLabel || nowloadingLabel.enabled == false)
				{
					finishFlag = true;
				}
			}
		}
		alphaValue = Mathf.Clamp01(alphaValue);
		fadeSprite.color = new Color(1.0f, 1.0f, 1.0f, alphaValue);

		if(nowloadingLabel && nowloadingLabel.enabled == true)
		{
			if(beginFlag == true)
			{
				nowloadingLabel.enabled = false;
			}
			//エフェクトが完全に黒になり切ってからネクスト
			if(alphaValue >= 1.0f)
			{
				nowloadingLabel.color = Color.white;
				// finishFlag is set once this wait has gone below zero, a little over 0.1 s after
				// full cover.
				if(nowloadWait < 0.0f)
				{
					finishFlag = true;
				}
				nowloadWait -= Time.deltaTime;
			}
			else
			{
				nowloadingLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
		}
	}

	/// <summary>
	/// Sets full cover at once, leaving the flags and the sprite's active state unchanged.
	/// </summary>
	public void ForceBlack () {
		alphaValue = 1.0f;
		fadeSprite.color = new Color(1.0f, 1.0f, 1.0f, alphaValue);
	}

	public void StartFade (bool openRequest, float waitTime) {
		beginFlag = false;
		finishFlag = false;
		closeFlag = !openRequest;
		stayTime = waitTime;
		fadeSprite.gameObject.SetActive(true);
	}

	/// <summary>
	/// Ends any fade at once: fully transparent, sprite hidden, label off, and finishFlag set.
	/// </summary>
	public void ClearFade () {
		beginFlag = false;
		finishFlag = true;
		closeFlag = false;
		stayTime = 0.0f;
		if(nowloadingLabel)
		{
			nowloadingLabel.enabled = false;
		}
		alphaValue = 0.0f;
		fadeSprite.color = new Color(1.0f, 1.0f, 1.0f, alphaValue);
		fadeSprite.gameObject.SetActive(false);
	}

	public void SetNowLoading (bool flag) {
		if(!nowloadingLabel)
		{
			return;
		}
		nowloadWait = 0.1f;
		nowloadingLabel.enabled = flag;
	}
}
