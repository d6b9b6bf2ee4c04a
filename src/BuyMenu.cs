/*
 * Shows one goods item and acts on the button name passed to OnButtonClicked: buy or dismiss.
 * Buying takes the price from the player's coins, records the goods as gear and refreshes the
 * shop's sold-out state.
 */
using UnityEngine;

/// <summary>
/// Buy dialog on the shop's buy UI root: shows one goods item, buys it for coins or closes.
/// </summary>
public class BuyMenu : MonoBehaviour
{
	public ShopMenu shopMenu;
	public UISprite itemIcon;
	public UILabel descriptionLabel;
	public UILabel priceLabel;

	/// <summary>
	/// Set only by Setup, which must run before a buy, since Buy reads it.
	/// </summary>
	GoodsInfo goodsInfo;

	// 購入する商品を表示する
	public void Setup(GoodsInfo item)
	{
		goodsInfo = item;
		if(itemIcon != null) {
			itemIcon.spriteName = item.iconName;
		}
		if(descriptionLabel != null) {
			descriptionLabel.text = item.description;
		}
		if(priceLabel != null) {
			priceLabel.text = item.price.ToString();
		}
	}

	// ButtonSupportから値が来た
	void OnButtonClicked(string buttonName)
	{
		// Any other button name is ignored, and the dialog stays open.
		switch(buttonName) {
		case "Buy Button":
			Buy();
			gameObject.SetActive(false);
			break;
		case "Cancel Button":
			gameObject.SetActive(false);
			break;
		}
	}

	// コインを払って装備に加える
	void Buy()
	{
		PersonalInfo personalInfo = GlobalScript.Instance.personalInfo;
		personalInfo.coin -= goodsInfo.price;
		// A character purchase also unlocks that character by serial and counts toward both
		// character star rewards before they are checked.
		if(goodsInfo.goodsType == GoodsInfo.GoodsType.Charactor) {
			// キャラクターを解放する
			personalInfo.charactorsInfo[goodsInfo.serial].unlock = true;
			GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.GetCharactor1] += 1;
			GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.GetCharactor2] += 1;
			GlobalScript.Instance.starReward.Check();
		}
		// AddGears saves everything.
		personalInfo.AddGears(goodsInfo);
		if(shopMenu != null) {
			shopMenu.SoldOutUpdate();
		}
	}
}
