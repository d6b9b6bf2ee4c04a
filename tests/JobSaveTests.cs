using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class JobSaveTests : GameTest
{
	// The options page of the HomeMenu scene: the scene root plays the music, the Other Menu (a UI
	// Root) holds the select, reward, setting and about panels; the checkboxes are buttons too.
	static OtherMenu BuildOtherMenu()
	{
		GameObject root = Make("HomeMenu", null, "Scene Root");
		root.AddComponent<AudioSource>();
		OtherMenu menu = Make("Other Menu", root, "UI Root").AddComponent<OtherMenu>();
		Button("Back Button", menu.gameObject);
		menu.selectPanelObject = Make("Select Panel", menu.gameObject);
		foreach(string name in new[] { "Reward Button", "Setting Button", "About Button", "Web Button" }) {
			Button(name, menu.selectPanelObject);
		}
		menu.rewardPanelObject = Make("Reward Panel", menu.gameObject);
		menu.settingPanelObject = Make("Setting Panel", menu.gameObject);
		menu.soundCheckbox = Button("Sound Checkbox", menu.settingPanelObject).AddComponent<UICheckbox>();
		menu.soundCheckbox.gameObject.AddComponent<UIButtonSound>();
		menu.musicCheckbox = Button("Music Checkbox", menu.settingPanelObject).AddComponent<UICheckbox>();
		menu.replayCheckbox = Button("Replay Checkbox", menu.settingPanelObject).AddComponent<UICheckbox>();
		menu.aboutPanelObject = Make("About Panel", menu.gameObject);
		return menu;
	}

	// A press on a shown button (Find sees active objects only).
	static void Press(string name)
	{
		GameObject button = GameObject.Find(name);
		Assert.NotNull(button);
		Click(button);
	}

	static bool[] Shown(OtherMenu menu)
	{
		return new[] { menu.selectPanelObject.activeSelf, menu.rewardPanelObject.activeSelf, menu.settingPanelObject.activeSelf, menu.aboutPanelObject.activeSelf };
	}

	static GoodsInfo Goods(int id)
	{
		ArrayList all = new ArrayList();
		GoodsInfo.GetResource(all);
		foreach(GoodsInfo goods in all) {
			if(goods.id == id) {
				return goods;
			}
		}
		return null;
	}

	static List<string> Gears(PersonalInfo info)
	{
		List<string> gears = new List<string>();
		foreach(GearsInfo gear in info.gearsList) {
			gears.Add(gear.itemInfo.id + "x" + gear.number + (gear.inUse ? " in use" : "") + " " + gear.itemInfo.description);
		}
		return gears;
	}

	// Job 18: the switches are saved through UICheckbox -> ButtonSuport -> OtherMenu and shown again.
	[Fact]
	public void SoundMusicAndReplaySwitchesAreSavedAndShownAfterARestart()
	{
		OtherMenu menu = BuildOtherMenu();
		AudioSource music = GameObject.Find("HomeMenu").audio;
		Steps(2);
		Assert.True(menu.soundCheckbox.isChecked && menu.musicCheckbox.isChecked && menu.replayCheckbox.isChecked);
		Press("Setting Button");
		Steps(2);
		Assert.Equal(new[] { false, false, true, false }, Shown(menu));

		Click(menu.soundCheckbox.gameObject);
		Click(menu.replayCheckbox.gameObject);
		Click(menu.musicCheckbox.gameObject);
		Assert.Equal(0f, menu.soundCheckbox.GetComponent<UIButtonSound>().volume);
		Assert.True(music.mute);
		Click(menu.musicCheckbox.gameObject);
		Assert.False(music.mute);
		Assert.True(music.isPlaying);
		Click(menu.musicCheckbox.gameObject);
		Assert.True(music.mute);
		AssertNoErrors();

		Restart();
		menu = BuildOtherMenu();
		Steps(2);
		Assert.False(menu.soundCheckbox.isChecked || menu.musicCheckbox.isChecked || menu.replayCheckbox.isChecked);
		Assert.False(GlobalScript.Instance.IsSound || GlobalScript.Instance.IsMusic || GlobalScript.Instance.IsReplay);
		AssertNoErrors();
	}

	// Job 18: panels switch in two frames (the new one shows before the old one hides), Back
	// returns to the select panel, and the web button opens the page.
	[Fact]
	public void RewardAndAboutPanelsOpenInTwoStepsBackReturnsAndWebOpensThePage()
	{
		OtherMenu menu = BuildOtherMenu();
		Steps(2);
		Assert.Equal(new[] { true, false, false, false }, Shown(menu));

		Press("Reward Button");
		Steps(1);
		Assert.Equal(new[] { true, true, false, false }, Shown(menu));
		Steps(1);
		Assert.Equal(new[] { false, true, false, false }, Shown(menu));
		Press("Back Button");
		Steps(2);
		Assert.Equal(new[] { true, false, false, false }, Shown(menu));
		Press("About Button");
		Steps(2);
		Assert.Equal(new[] { false, false, false, true }, Shown(menu));
		Press("Back Button");
		Steps(2);

		Press("Web Button");
		Assert.StartsWith("http://", EngineHost.OpenedUrl);
		AssertNoErrors();
	}

	// Job 19: buying two characters raises GetCharactor1 twice and GetCharactor2 once it reaches
	// two; each reward is unlocked once and the panel shows them one after the other.
	[Fact]
	public void BoughtCharactersUnlockEachRewardOnceAndThePanelShowsThemInTurn()
	{
		GlobalObjects global = BuildGlobalObjects();
		GameObject buyRoot = Make("Buy UI Root", null, "UI Root");
		BuyMenu buyMenu = buyRoot.AddComponent<BuyMenu>();
		GameObject buyButton = Button("Buy Button", buyRoot);
		GlobalScript.Instance.personalInfo.coin = 6000;
		Steps(1);

		buyMenu.Setup(Goods(1));
		Click(buyButton);
		buyRoot.SetActive(true);
		buyMenu.Setup(Goods(3));
		Click(buyButton);
		StarReward.Counter counter = GlobalScript.Instance.starReward.counter;
		Assert.Equal(2, counter.count[(int)StarReward.Reward.GetCharactor1]);
		Assert.True(counter.flag[(int)StarReward.Reward.GetCharactor1] && counter.flag[(int)StarReward.Reward.GetCharactor2]);

		Transform offset = global.starRewardUI.transform.GetChild(0);
		UILabel label = offset.GetChild(0).GetComponent<UILabel>();
		Steps(1);
		Assert.True(global.starRewardUI.activeSelf);
		Assert.Equal("GetCharactor1", label.text);
		Steps(90);
		Assert.Equal(-300f, offset.localPosition.y, 3);
		Assert.Equal("GetCharactor1", label.text);
		Steps(100);
		Assert.True(global.starRewardUI.activeSelf);
		Assert.Equal("GetCharactor2", label.text);
		Steps(185);
		Assert.False(global.starRewardUI.activeSelf);
		Assert.Equal("GetCharactor2", label.text);
		AssertNoErrors();
	}

	// Job 19: each reward's threshold, and an unlocked reward stays unlocked after a restart
	// without being shown again.
	[Theory]
	[InlineData(StarReward.Reward.Double, 1)]
	[InlineData(StarReward.Reward.GetCharactor2, 2)]
	[InlineData(StarReward.Reward.MissionOver3, 3)]
	[InlineData(StarReward.Reward.MissionOver30, 30)]
	[InlineData(StarReward.Reward.MissionAllOver, 32)]
	[InlineData(StarReward.Reward.PointOver10000, 10000)]
	public void ARewardUnlocksAtItsCountOnceAcrossRuns(StarReward.Reward reward, int threshold)
	{
		GlobalObjects global = BuildGlobalObjects();
		Steps(1);
		StarReward stars = GlobalScript.Instance.starReward;
		stars.counter.count[(int)reward] = threshold - 1;
		stars.Check();
		Steps(1);
		Assert.False(stars.counter.flag[(int)reward]);
		Assert.False(global.starRewardUI.activeSelf);
		stars.counter.count[(int)reward] = threshold;
		stars.Check();
		Steps(1);
		Assert.True(global.starRewardUI.activeSelf);
		Assert.Equal(reward.ToString(), global.starRewardUI.GetComponentInChildren<UILabel>().text);
		AssertNoErrors();

		Restart();
		global = BuildGlobalObjects();
		Steps(1);
		stars = GlobalScript.Instance.starReward;
		Assert.True(stars.counter.flag[(int)reward]);
		Assert.Equal(threshold, stars.counter.count[(int)reward]);
		stars.counter.count[(int)reward]++;
		stars.Check();
		Steps(1);
		Assert.False(global.starRewardUI.activeSelf);
		AssertNoErrors();
	}

	// Job 20: a first run owns the sold-out goods (the default character and ball); what is saved
	// survives a restart, with gear linked again to the shop's goods and no second default gear.
	[Fact]
	public void FirstRunGetsTheDefaultGearAndSavedPlaySurvivesARestart()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		GlobalScript global = GlobalScript.Instance;
		PersonalInfo info = global.personalInfo;
		Assert.Equal(new[] { "2x1 in use Character: Bob", "21x1 in use Ball, 5.44 kg" }, Gears(info));
		Assert.True(info.charactorsInfo[1].unlock);
		Assert.False(info.charactorsInfo[0].unlock);
		Assert.Equal(1, global.SelectionCharactorIndex);
		Assert.True(global.IsSound && global.IsMusic && global.IsReplay);

		info.coin = 1234;
		info.ticket = 5;
		info.score = 9876;
		info.AddClearMission(3);
		info.AddClearMission(7);
		info.charactorsInfo[0].unlock = true;
		info.charactorsInfo[0].power = 450;
		info.charactorsInfo[0].ballName = "ball003";
		info.charactorsInfo[0].ballMass = 4.5f;
		global.IsReplay = false;
		global.SelectionCharactorIndex = 0;
		info.AddGears(Goods(22));
		info.AddGears(Goods(22));
		Assert.Equal(6.35f, Goods(22).value);

		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;	// the device's language changed
		Restart();
		global = GlobalScript.Instance;
		info = global.personalInfo;
		Assert.Equal(new[] { 1234, 5, 9876 }, new[] { info.coin, info.ticket, info.score });
		Assert.True(info.IsClearedMission(3) && info.IsClearedMission(7));
		Assert.False(info.IsClearedMission(5));
		Assert.Equal(new[] { "2x1 in use Character: Bob", "21x1 in use Ball, 5.44 kg", "22x2 Heavy ball, 6.35 kg" }, Gears(info));
		CharactorInfo2 ann = info.charactorsInfo[0];
		Assert.Equal("True 450 300 ball003 4.5 Ann", ann.unlock + " " + ann.power + " " + ann.spin + " " + ann.ballName + " " + ann.ballMass + " " + ann.name);
		Assert.True(info.charactorsInfo[1].unlock);
		Assert.False(info.charactorsInfo[2].unlock);
		Assert.Equal(0, global.SelectionCharactorIndex);
		Assert.True(global.IsSound && global.IsMusic);
		Assert.False(global.IsReplay);
		AssertNoErrors();
	}

	// Job 20: coins and tickets have saves of their own that keep them when no full save follows.
	[Fact]
	public void CoinAndTicketSavesKeepOnlyThem()
	{
		PersonalInfo info = GlobalScript.Instance.personalInfo;
		info.coin = 300;
		GlobalScript.Instance.CoinSave();
		info.ticket = 4;
		GlobalScript.Instance.TicketSave();
		info.score = 120;

		Restart();
		info = GlobalScript.Instance.personalInfo;
		Assert.Equal(new[] { 300, 4, 0 }, new[] { info.coin, info.ticket, info.score });
	}

	// Job 20: saved entries that can't be read are skipped: the character keeps its data file's
	// values; unreadable gear only is no gear, so the default gear is given.
	[Fact]
	public void UnreadableSavedEntriesAreSkipped()
	{
		PlayerPrefs.SetString("Personal.CharactorInfo.0", "Player 0;999");
		PlayerPrefs.SetInt("Personal.GearsNumber", 1);
		PlayerPrefs.SetString("Personal.GearsInfo.0", "22;1");
		PlayerPrefs.Save();
		Restart();

		PersonalInfo info = GlobalScript.Instance.personalInfo;
		Assert.Equal(400, info.charactorsInfo[0].power);
		Assert.Equal(new[] { "2x1 in use Character: Bob", "21x1 in use Ball, 5.44 kg" }, Gears(info));
	}
}
