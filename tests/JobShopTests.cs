/*
 * Drives the home menu's shop and the character menu with clicks and frame steps on scenes built
 * by hand from named GameObjects. It then checks coins, tickets, owned gear and character stats in
 * the global personal info. Each test adds gear or builds the global objects first, then builds a
 * menu and steps frames before it clicks. Rows are found by a name with their index appended, such
 * as "Goods Button 0" or "Gear Item 1".
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobShopTests : GameTest
{
	/// <summary>
	/// Read again on every use, so after Restart it reflects the current GlobalScript instance
	/// rather than the one from before.
	/// </summary>
	static PersonalInfo Info { get { return GlobalScript.Instance.personalInfo; } }

	static GoodsInfo Goods(int id)
	{
		// Loads the whole goods catalog into a fresh list; First throws when no entry has the id,
		// so an unknown id fails the test at once.
		ArrayList list = new ArrayList();
		GoodsInfo.GetResource(list);
		return list.Cast<GoodsInfo>().First(g => g.id == id);
	}

	static GearsInfo Gear(int id)
	{
		// Null when the player owns no gear for that goods id, which tests use to tell a bought or
		// kept item from one that was never bought or was used up.
		return Info.gearsList.Cast<GearsInfo>().FirstOrDefault(g => g.itemInfo.id == id);
	}

	static string Label(string path)
	{
		// A slash path such as "Goods Button 1/Price Label" finds the child under its parent; a
		// missing object throws instead of returning null.
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	// The home menu's shop: the goods group ShopMenu finds, a goods row prefab whose first child is
	// the goods button, and the buy dialog on its own UI root.
	static ShopMenu BuildShop()
	{
		GameObject root = Make("HomeMenu", null, "Scene Root");
		GameObject shopObject = Make("Shop Menu", root, "UI Root");
		ShopMenu shop = shopObject.AddComponent<ShopMenu>();
		GameObject group = Make("Goods Gruop", shopObject);
		Make<UILabel>("Caption Label", group);
		Make<UISlicedSprite>("Frame Sprite", group);
		Make("Goods Grid", Make<UIPanel>("Scroll List", group).gameObject);
		Button("Item Button", shopObject);

		shop.goodsItemPrefab = EngineHost.NewPrefab("Goods Item");
		GameObject goodsButton = Button("Goods Button", shop.goodsItemPrefab);
		// The collider lets tests check that a sold-out row is no longer clickable.
		goodsButton.AddComponent<BoxCollider>();
		Make<UILabel>("Price Label", goodsButton);

		GameObject buyRoot = Make("Buy UI Root", root, "UI Root");
		shop.buyUIRoot = buyRoot.AddComponent<UIRoot>();
		BuyMenu buy = buyRoot.AddComponent<BuyMenu>();
		buy.shopMenu = shop;
		buy.priceLabel = Make<UILabel>("Buy Price Label", buyRoot);
		Button("Buy Button", buyRoot);
		// The dialog starts hidden; a goods click shows it and a purchase hides it again.
		buyRoot.SetActive(false);
		return shop;
	}

	static void Buy(string goodsButton)
	{
		// GameObject.Find only sees active objects, so the Buy Button can be found only after the
		// goods click has opened the dialog.
		Click(GameObject.Find(goodsButton));
		Click(GameObject.Find("Buy Button"));
		Steps(1);
	}

	[Fact]
	public void ShopListsCharactersWithSoldOutMarksAndBuyingOneSpendsCoinsAndUnlocksIt()
	{
		BuildGlobalObjects();
		// 5000 coins covers the 3000 price, leaving 5000 - 3000 = 2000 after the purchase.
		Info.coin = 5000;
		ShopMenu shop = BuildShop();
		Steps(2);

		// The shop opens on three rows, and row 1 already shows SOLD with its collider off.
		Assert.Equal(3, GameObject.Find("Goods Grid").transform.childCount);
		Assert.Equal("SOLD", Label("Goods Button 1/Price Label"));
		Assert.False(GameObject.Find("Goods Button 1").collider.enabled);
		Assert.Equal("3000", Label("Goods Button 0/Price Label"));

		Click(GameObject.Find("Goods Button 0"));
		Assert.True(shop.buyUIRoot.gameObject.activeSelf);
		Assert.Equal("3000", Label("Buy Price Label"));
		Click(GameObject.Find("Buy Button"));
		Steps(2);

		Assert.False(shop.buyUIRoot.gameObject.activeSelf);
		Assert.Equal(2000, Info.coin);
		Assert.True(Info.charactorsInfo[0].unlock);
		Assert.NotNull(Gear(1));
		Assert.Equal("SOLD", Label("Goods Button 0/Price Label"));
		Assert.False(GameObject.Find("Goods Button 0").collider.enabled);
		Assert.Equal("GetCharactor1", Label("Star Reward Label"));
		AssertNoErrors();

		// After the restart the coins and the new gear must still be there, so the purchase has to
		// be kept across the restart.
		Restart();
		Assert.Equal(2000, Info.coin);
		Assert.NotNull(Gear(1));
	}

	[Fact]
	public void TooFewCoinsGivesAMessageAndOpensNoBuyDialog()
	{
		GlobalObjects global = BuildGlobalObjects();
		ShopMenu shop = BuildShop();
		Steps(2);

		// No coins were given, so this click shows the OK message instead of opening the dialog.
		Click(GameObject.Find("Goods Button 0"));

		Assert.Equal(GlobalObjects.MessageType.ConfirmOKMessage, global.CurrentMesage);
		Assert.True(global.confirmMessage.activeSelf);
		Assert.False(shop.buyUIRoot.gameObject.activeSelf);
		Assert.Equal(0, Info.coin);
		Assert.Null(Gear(1));
		AssertNoErrors();
	}

	[Fact]
	public void ItemsAreNeverSoldOutAndStackWhenBoughtAgain()
	{
		BuildGlobalObjects();
		// Two buys of a 300-coin item leave 1000 - 2 × 300 = 400.
		Info.coin = 1000;
		BuildShop();
		Steps(2);
		// The Item Button switches the grid from three rows to seven.
		Click(GameObject.Find("Item Button"));
		Steps(1);
		Assert.Equal(7, GameObject.Find("Goods Grid").transform.childCount);

		Buy("Goods Button 7");
		Buy("Goods Button 7");

		Assert.Equal(400, Info.coin);
		// The second purchase adds to the same gear's count instead of adding a new entry, and the
		// row stays priced and clickable.
		Assert.Equal(2, Gear(31).number);
		Assert.Equal("300", Label("Goods Button 7/Price Label"));
		Assert.True(GameObject.Find("Goods Button 7").collider.enabled);
		AssertNoErrors();
	}

	// The home menu (the character menu's back and list flag), the split camera, the character base
	// with its trash for the costume change, and the character menu on its UI root: the select
	// panel (arrows, list buttons, sliders) and the list panel with its grid of gear rows.
	static CharactorMenu BuildCharactorMenu()
	{
		// Each wear model is registered under "Charactors/" with the components the select needs;
		// its instances are named with "(Clone)", as the asserts expect.
		foreach(string wear in new[] { "Player 0", "Player 1", "Blue Suit" }) {
			GameObject model = EngineHost.NewPrefab(wear);
			EngineHost.RegisterResource("Charactors/" + wear, model);
			model.AddComponent<Animation>();
			model.AddComponent<PlayerScript>();
		}
		GameObject root = Make("HomeMenu", null, "Scene Root");
		HomeMenu home = root.AddComponent<HomeMenu>();
		home.bottomMenu = Make<BottomMenu>("Bottom Menu", root);
		home.bottomMenu.buttons = new GameObject[0];
		GameObject charactor = Make("Charactor");
		Make("Trash", charactor);

		GameObject menuObject = Make("Charactor Menu", root, "UI Root");
		CharactorMenu menu = menuObject.AddComponent<CharactorMenu>();
		menu.homeMenu = home;
		menu.splitCameraScript = Make<SplitCamera>("Cameras");
		menu.charactorSelect = Make<CharactorSelect>("Charactor Select", charactor);
		GameObject panel = menu.charactorSelectPanelObject = Make("Charactor Select Panel", menuObject);
		menu.leftButtonObject = Button("Left Button", panel);
		menu.rightButtonObject = Button("Right Button", panel);
		menu.itemButton = Button("Item Button", panel);
		menu.itemButton.AddComponent<BoxCollider>();
		Button("Ball Button", panel);
		Button("Costume Button", panel);
		Button("Back Button", menuObject);
		menu.powerSlider = Make<UISlider>("Power Slider", panel);
		menu.powerDeltaSlider = Make<UISlider>("Power Delta Slider", panel);
		menu.spinDeltaSlider = Make<UISlider>("Spin Delta Slider", panel);
		menu.controlDeltaSlider = Make<UISlider>("Control Delta Slider", panel);
		menu.loveDeltaSlider = Make<UISlider>("Love Delta Slider", panel);
		menu.listPanelObject = Make("List Panel", menuObject);
		menu.gearsGrid = Make("Gears Grid", menu.listPanelObject);
		// The list panel starts hidden; the Ball, Costume and Item buttons open it.
		menu.listPanelObject.SetActive(false);

		menu.gearsItemPrefab = EngineHost.NewPrefab("Gear Item");
		menu.gearsItemPrefab.AddComponent<ButtonSuport>();
		Make<UILabel>("Number Label", menu.gearsItemPrefab);
		Make<UILabel>("Mul Label", menu.gearsItemPrefab);
		Make("Use Button", menu.gearsItemPrefab);
		Make("Apply Button", menu.gearsItemPrefab);

		Steps(2);
		menu.Reset(true);	// as the home menu's Charactor button opens it
		Steps(1);
		return menu;
	}

	static void ClickRow(int index)
	{
		// Rows in the gear list are named "Gear Item " plus their index.
		Click(GameObject.Find("Gear Item " + index));
		Steps(1);
	}

	static bool RowPart(int index, string part)
	{
		// FindChild looks only at direct children, and activeSelf reads the part's own flag
		// whatever its parents are.
		return GameObject.Find("Gear Item " + index).transform.FindChild(part).gameObject.activeSelf;
	}

	[Fact]
	public void CharacterMenuChoosesAnOwnedCharacterTakesABallAndWearsACostume()
	{
		// The gear must be owned before the menu is built, because opening the menu is what fills
		// the lists.
		foreach(int id in new[] { 1, 22, 11 }) {
			Info.AddGears(Goods(id));
		}
		CharactorMenu menu = BuildCharactorMenu();
		CharactorSelect select = menu.charactorSelect;
		Assert.True(menu.leftButtonObject.activeSelf);
		Assert.Equal("Player 1(Clone)", select.currentCharactor.name);
		Assert.Equal(0.3f, menu.powerSlider.sliderValue, 3);

		Click(menu.leftButtonObject);
		// Forty frames let the switch to the left character finish, so the select is back at its
		// local origin.
		Steps(40);
		Assert.Equal(0, GlobalScript.Instance.SelectionCharactorIndex);
		Assert.Equal("Player 0(Clone)", select.currentCharactor.name);
		Assert.Equal(Vector3.zero, select.transform.localPosition);
		Assert.Equal(0.4f, menu.powerSlider.sliderValue, 3);

		Click(GameObject.Find("Ball Button"));
		Steps(1);
		// The Use mark starts on row 0; clicking row 1 changes the ball's name and mass and moves
		// the mark to that row.
		Assert.True(RowPart(0, "Use Button"));
		ClickRow(1);
		Assert.Equal("ball002", Info.charactorsInfo[0].ballName);
		Assert.Equal(6.35f, Info.charactorsInfo[0].ballMass);
		Assert.False(RowPart(0, "Use Button"));
		Assert.True(RowPart(1, "Use Button"));

		Click(GameObject.Find("Back Button"));
		Click(GameObject.Find("Costume Button"));
		Steps(1);
		Click(GameObject.Find("Gear Item 0"));
		Assert.Equal("Blue Suit", Info.charactorsInfo[0].GetWearName());
		Assert.Equal("Blue Suit(Clone)", select.currentCharactor.name);
		// The model worn before the change is moved under the Trash object.
		Assert.Equal("Player 0(Clone)", GameObject.Find("Charactor/Trash").transform.GetChild(0).name);
		Steps(2);	// the costume change ends and the list opens again
		Assert.True(menu.listPanelObject.activeSelf);
		Assert.True(RowPart(0, "Use Button"));
		AssertNoErrors();
	}

	[Fact]
	public void AnItemIsPreviewedThenAppliedAndAUsedUpItemLeavesTheList()
	{
		Info.AddGears(Goods(31));
		CharactorMenu menu = BuildCharactorMenu();
		Assert.True(menu.itemButton.collider.enabled);
		Click(menu.itemButton);
		Steps(1);

		// The first tap only previews: power stays 300 and its slider reads 0.3, while the delta
		// slider shows 0.35.
		ClickRow(0);
		Assert.Equal(300, Info.charactorsInfo[1].power);
		Assert.Equal(0.3f, menu.powerSlider.sliderValue, 3);
		Assert.Equal(0.35f, menu.powerDeltaSlider.sliderValue, 3);
		Assert.True(RowPart(0, "Apply Button"));
		Assert.False(RowPart(0, "Number Label"));

		// The second tap applies the item, so power becomes 350 and the used-up item is removed
		// from the owned gear.
		ClickRow(0);
		Assert.Equal(350, Info.charactorsInfo[1].power);
		Assert.Equal(0.35f, menu.powerSlider.sliderValue, 3);
		Assert.Null(Gear(31));
		// With no items left, the Item button is disabled and the list closes.
		Assert.False(menu.itemButton.collider.enabled);
		Assert.False(menu.listPanelObject.activeSelf);
		AssertNoErrors();
	}

	// Two taps on the item: money and tickets are paid; "all" applies while any stat can still
	// rise; an item that would change nothing is refused with a message and kept.
	[Theory]
	[InlineData(36, 300, 1000, 0, 300, 300, false)]
	[InlineData(37, 300, 0, 1, 300, 300, false)]
	[InlineData(35, 1000, 0, 0, 1000, 330, false)]
	[InlineData(31, 1000, 0, 0, 1000, 300, true)]
	public void ItemEffects(int goodsId, int power, int coin, int ticket, int newPower, int newSpin, bool refused)
	{
		// Per row: the goods id, the starting power, the expected coins, tickets, power and spin
		// after two taps, and whether the item was refused. For example, goods 35 at 1000 power
		// leaves power at 1000 and raises spin to 330, while goods 31 at 1000 power changes
		// nothing and is refused.
		Info.AddGears(Goods(goodsId));
		Info.charactorsInfo[1].power = power;
		CharactorMenu menu = BuildCharactorMenu();
		Click(menu.itemButton);
		Steps(1);

		ClickRow(0);
		ClickRow(0);

		Assert.Equal(coin, Info.coin);
		Assert.Equal(ticket, Info.ticket);
		Assert.Equal(newPower, Info.charactorsInfo[1].power);
		Assert.Equal(newSpin, Info.charactorsInfo[1].spin);
		// A refused item is kept, and only then is the OK message showing.
		Assert.Equal(refused, Gear(goodsId) != null);
		Assert.Equal(refused, SceneFlow.GetGlobalObjects().CurrentMesage == GlobalObjects.MessageType.ConfirmOKMessage);
		AssertNoErrors();
	}
}
