/*
 * Builds the mission list from the "Missions" text asset in Resources. Each mission element
 * collects the attributes of its content and format children into a MissionInfo, which is added to
 * missionsList when the mission element closes. Start then creates one item prefab per mission
 * under "Mission Grid", stacked 120 units apart and named with the list index, and fills in the
 * stars, ticket cost, description and cleared marker. Clicks come back through OnButtonClicked
 * with the item name, whose trailing number indexes missionsList; with enough tickets the mission
 * is stored in matchInfo and the player select menu opens.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class MissionMenu : MonoBehaviour {

	public HomeMenu homeMenu;
	public P1SelectMenu p1SelectMenu;
	public UIRoot missionUIRoot;
	public GameObject missionItemPrefab;

	private GameObject missionGrid;
	private GameObject draggableObject;
	/// <summary>
	/// Holds MissionInfo objects in file order; item names and click parsing depend on this index.
	/// </summary>
	private ArrayList missionsList = new ArrayList();

	private void Start () {
		draggableObject = GameObject.Find("Mission Panel");

		TextAsset textAsset = Instantiate(Resources.Load("Missions", typeof(TextAsset))) as TextAsset;
		if(textAsset != null)
		{
			XmlTextReader xmlTextReader = new XmlTextReader(new System.IO.StringReader(textAsset.text));
			// With no resolver, the reader does not fetch external resources such as DTDs.
			xmlTextReader.XmlResolver = null;
			try
			{
				bool missionFlag = false;
				MissionInfo missionInfo = null;
				while(xmlTextReader.Read())
				{
					switch(xmlTextReader.NodeType)
					{
						case XmlNodeType.Element:
							// Element and attribute names are compared in lower case, so "Mission"
							// and "MISSION" also match.
							if(xmlTextReader.Name.ToLower() == "mission")
							{
								missionFlag = true;
								missionInfo = new MissionInfo();
							}
							// Content and format elements outside a mission element are ignored.
							if(missionFlag == true)
							{
								if(xmlTextReader.Name.ToLower() == "content" && xmlTextReader.MoveToFirstAttribute())
								{
									do
									{
										switch(xmlTextReader.Name.ToLower())
										{
											case "id":
												missionInfo.id = int.Parse(xmlTextReader.Value);
												break;
											case "description":
												missionInfo.description = xmlTextReader.Value;
												break;
											case "difficulty":
												missionInfo.difficulty = int.Parse(xmlTextReader.Value);
												break;
											case "cleared":
												missionInfo.cleared = bool.Parse(xmlTextReader.Value);
												break;
											case "ticket":
												missionInfo.ticket = int.Parse(xmlTextReader.Value);
												break;
											case "coin":
												missionInfo.coin = int.Parse(xmlTextReader.Value);
												break;
											default:
												break;
										}
									} while(xmlTextReader.MoveToNextAttribute());
								}
								else if(xmlTextReader.Name.ToLower() == "format" && xmlTextReader.MoveToFirstAttribute())
								{
									do
									{
										switch(xmlTextReader.Name.ToLower())
										{
											case "framenumber":
												missionInfo.frameNumber = int.Parse(xmlTextReader.Value);
												break;
											case "lastframeenable":
												missionInfo.lastFrameEnable = bool.Parse(xmlTextReader.Value);
												break;
											case "oneshotonly":
												missionInfo.oneShotOnly = bool.Parse(xmlTextReader.Value);
												break;
											case "oneshotreset":
												missionInfo.oneShotReset = bool.Parse(xmlTextReader.Value);
												break;
											case "lastthrow":
												missionInfo.lastThrow = bool.Parse(xmlTextReader.Value);
												break;
											case "enemyindex":
												missionInfo.enemyIndex = int.Parse(xmlTextReader.Value);
												break;
											case "pins":
												// Each character must be a digit; a '0' at position
												// i sets bit i, so "0110" gives bits 0 and 3, value
												// 9. Positions past 31 wrap through i&0x1f.
												missionInfo.fallPins = 0;
												for(int i = 0; i < xmlTextReader.Value.Length; i++)
												{
													int bit = int.Parse(xmlTextReader.Value.Substring(i, 1));
													if(bit == 0)
													{
														missionInfo.fallPins |= (1 << (i&0x1f));
													}
												}
												break;
											case "clearpins":
												// Uses the same encoding as pins.
												missionInfo.clearPins = 0;
												for(int i = 0; i < xmlTextReader.Value.Length; i++)
												{
													int bit = int.Parse(xmlTextReader.Value.Substring(i, 1));
													if(bit == 0)
													{
														missionInfo.clearPins |= (1 << (i&0x1f));
													}
												}
												break;
											case "falledclear":
												missionInfo.falledClear = bool.Parse(xmlTextReader.Value);
												break;
											case "clearcheckid":
												missionInfo.clearCheckID = int.Parse(xmlTextReader.Value);
												break;
											case "blocks":
												missionInfo.blocks = int.Parse(xmlTextReader.Value);
												break;
											case "overpoints":
												missionInfo.overPoints = int.Parse(xmlTextReader.Value);
												break;
											case "scoreboard":
												missionInfo.scoreBoard = bool.Parse(xmlTextReader.Value);
												break;
											default:
												break;
										}
									} while(xmlTextReader.MoveToNextAttribute());
								}
							}
							break;
						case XmlNodeType.Text :
							break;
						case XmlNodeType.EndElement :
							if(xmlTextReader.Name.ToLower() == "mission" && missionFlag == true && missionInfo != null)
							{
								// A mission is kept only when its end tag is read, so a mission
								// cut off by a parse error is dropped.
								missionsList.Add(missionInfo);
								missionFlag = false;
								missionInfo = null;
							}
							break;
					}
				} 
			}
			catch (Exception e) 
			{
				// Any parse failure, such as a non-numeric id, stops reading; missions already
				// added stay in the list.
				Debug.LogError("Mission XML Load Error." + e.Message);
			}
			finally 
			{
				xmlTextReader.Close();
			}
		}

		missionGrid = GameObject.Find("Mission Grid");
		if(missionGrid != null)
		{
			for(int i = 0; i < missionsList.Count; i++)
			{
				MissionInfo missionInfo = missionsList[i] as MissionInfo;
				if(missionInfo == null)
				{
					continue;
				}

				GameObject instance = Instantiate(missionItemPrefab) as GameObject;
				if(instance != null)
				{
					// The name ends with the list index, which OnButtonClicked parses back; clicks
					// match only if the prefab is named "Mission Item".
					instance.name = missionItemPrefab.name + " " + i.ToString();
					instance.transform.parent = missionGrid.transform;
					// y = i * -120, so item 3 sits at -360.
					instance.transform.localPosition = new Vector3(0.0f, i*-120, 0.0f);						//120ドット感覚とする
					instance.transform.localRotation = Quaternion.identity;
					instance.transform.localScale = Vector3.one;
					// Only direct children of the item are matched by name.
					foreach(Transform child in instance.transform)
					{
						UILabel label = child.GetComponent<UILabel>();
						switch(child.name)
						{
							// StarN is shown when difficulty is at least N, so difficulty 3 shows
							// Star1 to Star3 and hides Star4 to Star10.
							case "Star1":
								if(missionInfo.difficulty >= 1)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star2":
								if(missionInfo.difficulty >= 2)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star3":
								if(missionInfo.difficulty >= 3)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star4":
								if(missionInfo.difficulty >= 4)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star5":
								if(missionInfo.difficulty >= 5)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star6":
								if(missionInfo.difficulty >= 6)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star7":
								if(missionInfo.difficulty >= 7)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star8":
								if(missionInfo.difficulty >= 8)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star9":
								if(missionInfo.difficulty >= 9)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Star10":
								if(missionInfo.difficulty >= 10)
								{
									child.gameObject.SetActive(true);
								}
								else
								{
									child.gameObject.SetActive(false);
								}
								break;
							case "Ticket Number Label":
								if(label)
								{
									// Single-digit values get two leading spaces, e.g. 5 shows as
									// "  5".
									if(missionInfo.ticket < 10)
									{
										label.text = "  " + missionInfo.ticket.ToString();
									}
									else
									{
										label.text = missionInfo.ticket.ToString();
									}
								}
								break;
							case "Description Label":
								if(label)
								{
									label.text = missionInfo.description;
								}
								break;
							case "Clear Label":
								if(label)
								{
									// The cleared marker comes from saved progress through
									// IsClearedMission, not from the cleared attribute in the XML.
									if(GlobalScript.Instance.personalInfo.IsClearedMission(missionInfo.id))
									{
										label.enabled = true;
									}
									else
									{
										label.enabled = false;
									}
								}
								break;
							default:
								break;
						}
					}
				}
			}
		}
	}
	
	private void Update () {
	}

	public void Reset () {
		ScrollReset();
	}

	/// <summary>
	/// Puts the panel back at a fixed offset and sets the clip centre y to match, leaving the other
	/// clip values unchanged.
	/// </summary>
	private void ScrollReset () {
		UIPanel uiPanel = null;
		if(draggableObject != null)
		{
			uiPanel = draggableObject.GetComponent<UIPanel>();
		}
		if(uiPanel != null)
		{
			//基準地点 local 0,-42.63246
			draggableObject.transform.localPosition = new Vector3(0.0f, -42.63246f, 0.0f);
			//基準面 clipRange x,4.851528
			uiPanel.clipRange = new Vector4(uiPanel.clipRange.x, 4.851528f, uiPanel.clipRange.z, uiPanel.clipRange.w);
		}
	}

	//----Private functions----
	private void OnButtonClicked (string buttonName) {
		if(buttonName == null)
		{
			return;
		}
		// No button, not even Back, is handled unless both menus are assigned.
		if(homeMenu == null || p1SelectMenu == null)
		{
			return;
		}
		switch(buttonName)
		{
			case "Back Button":
				homeMenu.GoBack();
				break;
			default:
				break;
		}

		// "Mission Item 12" gives index 12; a non-numeric tail makes int.Parse throw.
		if(buttonName.Length > "Mission Item ".Length && buttonName.Substring(0, "Mission Item ".Length) == "Mission Item ")
		{
			int index = -1;
			string numberString = buttonName.Substring("Mission Item ".Length);
			if(numberString != null)
			{
				index = int.Parse(numberString);
			}

			if(index >= 0 && index < missionsList.Count)
			{
				MissionInfo missionInfo = missionsList[index] as MissionInfo;
				if(missionInfo == null)
				{
					return;
				}
				//チケットが足りなかったら、メッセージを出してミッションに移行させない
				if(GlobalScript.Instance.personalInfo.ticket < missionInfo.ticket)
				{
					// The message is shown only when no other message is open; either way the
					// click goes no further.
					GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
					if(globalObjects && globalObjects.CurrentMesage == GlobalObjects.MessageType.Nothing)
					{
						globalObjects.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKMessage, "票不足", false, null);
					}
					return;
				}
				GlobalScript.Instance.matchInfo.missionInfo = missionInfo;
				p1SelectMenu.Reset(1);
				homeMenu.GoNext(HomeMenu.MenuType.P1Select);
			}
		}
	}
}
