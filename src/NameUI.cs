/*
 * Shows the saved ticket and coin totals in two optional labels, at Start and again every frame,
 * so changes appear at once.
 */
using UnityEngine;

public class NameUI : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel pointLabel;
	
	// Use this for initialization
	void Start () {
		int amount;
		if(nameLabel)
		{
			amount = GlobalScript.Instance.personalInfo.ticket;
			// The ticket display is capped at 9999999 and coins at 99999999; "#,0" adds group
			// separators, e.g. 1234567 shows as 1,234,567 under a comma culture.
			if(amount >= 10000000)
			{
				amount = 9999999;
			}
			nameLabel.text = amount.ToString("#,0");
		}
		if(pointLabel)
		{
			amount = GlobalScript.Instance.personalInfo.coin;
			if(amount >= 100000000)
			{
				amount = 99999999;
			}
			pointLabel.text = amount.ToString("#,0");
		}
	}
	
	// Update is called once per frame
	void Update () {
		int amount;
		if(nameLabel)
		{
			amount = GlobalScript.Instance.personalInfo.ticket;
			if(amount >= 10000000)
			{
				amount = 9999999;
			}
			nameLabel.text = amount.ToString("#,0");
		}
		if(pointLabel)
		{
			amount = GlobalScript.Instance.personalInfo.coin;
			if(amount >= 100000000)
			{
				amount = 99999999;
			}
			pointLabel.text = amount.ToString("#,0");
		}
	}
}
