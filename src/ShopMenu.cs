/*
 * Shows the shop's goods for one category at a time in a scrolling grid and opens a purchase
 * dialog for the chosen item. GoodsInfo.GetResource loads the catalogue into goodsList once.
 * SoldOutUpdate marks goods already owned in personalInfo. ChangeGoodsList rebuilds the grid rows,
 * filtered by category and by player 0's character. Each row's button name carries its catalogue
 * index, which OnButtonClicked parses back to find the item, check the coin balance and pass it to
 * BuyMenu.Setup.
 */
using UnityEngine;
using System.Collections;

public class ShopMenu : MonoBehaviour
{
	public HomeMenu homeMenu;
	public UIRoot buyUIRoot;
	public UIRoot nameUIRoot;
	public GameObject goodsItemPrefab;
	
	UILabel captionLabel;
	UISlicedSprite goodsFrameSprite;
	GameObject draggableObject;
	GameObject goodsGrid;
	ArrayList goodsList = new ArrayList();
	GoodsInfo.GoodsType currentGoodsType;
	/// <summary>
	/// Character of player 0, read in Start and Reset; goods dedicated to another character are
	/// left out of the grid.
	/// </summary>
	int selectCharactorIndex;
	
	void Start()
	{
		selectCharactorIndex = GlobalScript.Instance.matchInfo.playersCharactorIndex[0];
		GameObject obj = GameObject.Find("Goods Gruop/Caption Label");
		if(obj != null){
			captionLabel = obj.GetComponent<UILabel>();
		}
		obj = GameObject.Find("Goods Gruop/Frame Sprite");
		if(obj != null){
			goodsFrameSprite = obj.GetComponent<UISlicedSprite>();
		}
		draggableObject = GameObject.Find("Goods Gruop/Scroll List");
		goodsGrid = GameObject.Find("Goods Grid");
		GoodsInfo.GetResource(goodsList);
		currentGoodsType = GoodsInfo.GoodsType.Charactor;
		SoldOutUpdate();
		OnButtonClicked("Charactor in Shop Button");
	}
	
	public void SoldOutUpdate()
	{
		// Goods of type Item are skipped, so they stay buyable after purchase; other goods are
		// marked when an owned gear has the same id.
		foreach(GoodsInfo goodsInfo in goodsList){
			if(goodsInfo == null)continue;
			if(goodsInfo.goodsType == GoodsInfo.GoodsType.Item)continue;
			foreach(GearsInfo gearsInfo in GlobalScript.Instance.personalInfo.gearsList){
				if(gearsInfo.itemInfo.id == goodsInfo.id){
					goodsInfo.soldOut = true;
				}
			}
		}
		ChangeGoodsList(currentGoodsType);
	}
	
	void ChangeGoodsList(GoodsInfo.GoodsType goodsType)
	{
		if(goodsGrid == null)
			return;
		
		// Old rows are removed back to front; Object.Destroy takes effect at the end of the frame,
		// and new rows are placed by count rather than by the children still present.
		for(int i=goodsGrid.transform.childCount - 1 ; i >= 0 ; i--){
				Object.Destroy(goodsGrid.transform.GetChild(i).gameObject);
		}
		GameObject obj;
		int count = 0;
		for(int i=0;i<goodsList.Count;i++){
			GoodsInfo item = goodsList[i] as GoodsInfo;
			if(item == null)
				continue;
			if(item.goodsType != goodsType)
				continue;
			// A negative dedicated value means the goods fit any character; otherwise it must
			// equal selectCharactorIndex.
			if(item.dedicated >= 0 && item.dedicated != selectCharactorIndex)
				continue;
			obj = Instantiate(goodsItemPrefab) as GameObject;
			if(obj != null && obj.transform.childCount > 0){
				obj.name = goodsItemPrefab.name + " " + count.ToString();
				obj.transform.parent = goodsGrid.transform;
				// Rows stack downward 120 units apart, so the third matching item sits at y =
				// -240.
				obj.transform.localPosition = new Vector3(0.0f, count * -120.0f,0.0f);
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
				GameObject child = obj.transform.GetChild(0).gameObject;
				if(child == null)
					continue;
				// The name carries i, the index in goodsList, not the row number, because
				// OnButtonClicked looks the item up by it; the eighth catalogue entry is Goods
				// Button 7 even when it is the first row.
				child.name = "Goods Button " + i.ToString();
				if(item.soldOut == false){
					// A sold-out row takes no clicks because its collider is off, and it shows
					// SOLD instead of a price.
					child.collider.enabled = true;
				}
				else{
					child.collider.enabled = false;
				}
				foreach(Transform part in child.transform){
					UILabel lbl = part.GetComponent<UILabel>();
					UISprite sp = part.GetComponent<UISprite>();
					UIWidget wig = part.GetComponent<UIWidget>();
					switch(part.name){
					case "Background":
						wig.color = Color.white;
						break;
					case "Item Icon":
						if(sp){
							sp.spriteName = item.iconName;
						}
						break;
					case "Description Label":
						if(lbl){
							lbl.text = item.description;
						}
						break;
					case "Price Label":
						if(lbl){
							if(item.soldOut == false)
								lbl.text = item.price.ToString();
							else
								lbl.text = "SOLD";
						}
						break;
					}
				}
			}
			count++;
		}
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// Re-reads player 0's character so that dedicated goods follow the latest choice, and returns
	/// to the Charactor category with the scroll at its start.
	/// </summary>
	public void Reset()
	{
		selectCharactorIndex = GlobalScript.Instance.matchInfo.playersCharactorIndex[0];
		currentGoodsType = GoodsInfo.GoodsType.Charactor;
		SoldOutUpdate();
		ScrollReset();
		if(captionLabel != null){
			captionLabel.text = "角色 商店\0\0\0\0\0\0";
		}
		if(goodsFrameSprite != null){
			goodsFrameSprite.spriteName = "Chra_Waku";
		}
	}
	
	/// <summary>
	/// Puts the scroll list back at its origin and sets the vertical clip offset while keeping the
	/// other clip values. It also disables the SpringPanel so that it does not keep animating the
	/// list after the jump.
	/// </summary>
	void ScrollReset()
	{
		UIPanel p = null;
		SpringPanel sprPanel = null;
		if(draggableObject != null){
			p = draggableObject.GetComponent<UIPanel>();
			sprPanel = draggableObject.GetComponent<SpringPanel>();
		}
		if(p != null){
			draggableObject.transform.localPosition = Vector3.zero;
			p.clipRange = new Vector4(p.clipRange.x, -10.0f, p.clipRange.z, p.clipRange.w);
		}
		if(sprPanel != null){
			sprPanel.enabled = false;
		}
	}

	void OnButtonClicked(string buttonName)
	{
		if(buttonName == null)return;
		
		if(buttonName == "Back Button"){
			// Back first closes the purchase dialog when it is open; only without it does Back
			// leave the shop.
			if(buyUIRoot && buyUIRoot.gameObject.activeSelf){
				buyUIRoot.gameObject.SetActive(false);
			}
			else if(homeMenu != null)
				homeMenu.GoBack();
		}
		else if(buttonName == "Charactor in Shop Button"){
			currentGoodsType = GoodsInfo.GoodsType.Charactor;
			if(captionLabel != null){
				captionLabel.text = "角色 商店\0\0\0\0\0\0";
			}
			if(goodsFrameSprite != null){
				goodsFrameSprite.spriteName = "Chra_Waku";
			}
			ChangeGoodsList(GoodsInfo.GoodsType.Charactor);
			ScrollReset();
		}
		else if(buttonName == "Costume Button"){
			currentGoodsType = GoodsInfo.GoodsType.Costume;
			if(captionLabel != null){
				captionLabel.text = "服装 商店\0\0\0\0\0\0";
			}
			if(goodsFrameSprite != null){
				goodsFrameSprite.spriteName = "Cost_Waku";
			}
			ChangeGoodsList(GoodsInfo.GoodsType.Costume);
			ScrollReset();
		}
		else if(buttonName == "Ball Button"){
			currentGoodsType = GoodsInfo.GoodsType.Ball;
			if(captionLabel != null){
				captionLabel.text = "保龄 商店\0\0\0";
			}
			if(goodsFrameSprite != null){
				goodsFrameSprite.spriteName = "Ball_Waku";
			}
			ChangeGoodsList(GoodsInfo.GoodsType.Ball);
			ScrollReset();
		}
		else if(buttonName == "Item Button"){
			currentGoodsType = GoodsInfo.GoodsType.Item;
			if(captionLabel != null){
				captionLabel.text = "道具 商店\0\0\0\0";
			}
			if(goodsFrameSprite != null){
				goodsFrameSprite.spriteName = "Item_Waku";
			}
			ChangeGoodsList(GoodsInfo.GoodsType.Item);
			ScrollReset();
		}
		
		// The prefix is 13 characters long, so the length check needs at least one character after
		// it, and Substring(13) yields the index, for example 12 from Goods Button 12.
		if(buttonName.Length > 13 && buttonName.Substring(0,13) == "Goods Button "){
			int number = -1;
			string valueStr = buttonName.Substring(13);
			if(valueStr != null)
				number = int.Parse(valueStr);
			if(number >= 0 && number < goodsList.Count){
				GoodsInfo item = goodsList[number] as GoodsInfo;
				// With too few coins, a message appears, but only when no other message box is
				// showing; otherwise the dialog opens and Setup receives the chosen GoodsInfo.
				if(item.price > GlobalScript.Instance.personalInfo.coin){
					GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
					if(globalObjects && globalObjects.CurrentMesage == GlobalObjects.MessageType.Nothing)
						globalObjects.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKMessage, "硬币不足\0\0\0\0\0", false, null);
				}
				else if(buyUIRoot != null){
					buyUIRoot.gameObject.SetActive(true);
					BuyMenu buyMenu = buyUIRoot.GetComponent<BuyMenu>();
					if(buyMenu != null)
						buyMenu.Setup(item);
				}
			}
		}
	}
}
