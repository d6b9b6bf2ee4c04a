using UnityEngine;

public class NameUI : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel pointLabel;
	
	// Use this for initialization
	void Start () {
		int ticket;
		if(nameLabel)
		{
			ticket = GlobalScript.Instance.personalInfo.ticket;
			// Tickets are capped at 9,999,999 and coins at 99,999,999 so the labels never need
			// extra digits; "#,0" adds group separators.
			if(ticket >= 10000000)
			{
				ticket = 9999999;
			}
			nameLabel.text = ticket.ToString("#,0");
		}
		if(pointLabel)
		{
			ticket = GlobalScript.Instance.personalInfo.coin;
			if(ticket >= 100000000)
			{
				ticket = 99999999;
			}
			pointLabel.text = ticket.ToString("#,0");
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshed every frame so changes to tickets or coins show at once.
		int ticket;
		if(nameLabel)
		{
			ticket = GlobalScript.Instance.personalInfo.ticket;
			if(ticket >= 10000000)
			{
				ticket = 9999999;
			}
			nameLabel.text = ticket.ToString("#,0");
		}
		if(pointLabel)
		{
			ticket = GlobalScript.Instance.personalInfo.coin;
			if(ticket >= 100000000)
			{
				ticket = 99999999;
			}
			pointLabel.text = ticket.ToString("#,0");
		}
	}
}
