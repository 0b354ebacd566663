/*
 * Builds a list of skin cards from the skin configuration and lets the player pick or buy a skin.
 * Start creates one card per SkinItemConfig under the grid and names it after the config id. It
 * trims each card's heart and skill icons and turns on one of four state buttons (choose_ok,
 * choose_select, choose_unlock, choose_lock) or the description. Every state button calls
 * selectSkinItemButtonCallback, which finds the card by its parent's name, moves the highlight
 * from currentSkinObj to it and stores the choice. On a purchase it also deducts coins and
 * refreshes the lock state of the remaining cards. skinItemsList and currentSkinObj are shared by
 * both methods, so Start must run before any click.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChooseSkinPanelManager : MonoBehaviour {

	public GameObject closeButton;
	public UIGrid grid;
	public UIAtlas startAtlas;
	/// <summary>
	/// Config rows in display order; card i in skinItemsList is built from entry i, and
	/// getSkinItemConfigByName searches this list by id.
	/// </summary>
	private List<SkinItemConfig> skinListCoinfigData;
	/// <summary>
	/// Cards created by Start, each named with its config id so that clicks can be matched back to
	/// it.
	/// </summary>
	private List<GameObject> skinItemsList=new List<GameObject>();
	/// <summary>
	/// Card of the skin currently in use; the click handler resets this card before highlighting
	/// the clicked one.
	/// </summary>
	private GameObject currentSkinObj;
	// Use this for initialization
	void Start () {
		
		// Skill rows keyed by skill id, used only to look up icon sprites for each skin's
		// skillIds.
		Dictionary<int,SkillData>  skillData = LoadSkill.getSkillDictionary("CSV/skill");
		// Config is fetched only when no list is set yet, so a list that is already present is
		// kept.
		if(this.skinListCoinfigData==null)
		{
			this.skinListCoinfigData=Singleton<ConditionManager>.Instance.getSkinConfigItem();
		}
		UIEventListener.Get (this.closeButton.gameObject).onClick = ButtonClose;
		if(grid)
		{
			for(int i=0;i<this.skinListCoinfigData.Count;i++)
			{
				SkinItemConfig skinConfig=this.skinListCoinfigData[i];
				GameObject item =NGUITools.AddChild(grid.gameObject,Resources.Load("prefab/Skins/item_skin")as GameObject);
				// The card name is the config id as text; selectSkinItemButtonCallback and
				// getSkinItemConfigByName rely on this to find the card and its data.
				item.name=string.Empty+skinConfig.id;
				UILabel skinName=item.transform.FindChild("name").gameObject.GetComponent<UILabel>();
				if(skinName)
				{
					skinName.text=Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_name_{0}",skinConfig.id));
				}
				UISprite skinHearSprite=item.transform.FindChild("herosprite").gameObject.GetComponent<UISprite>();
				if(skinHearSprite)
				{
					skinHearSprite.spriteName=string.Format("char_{0}",skinConfig.skinId);
				}
				Transform mHps = item.transform.FindChild("hps");
				if(mHps)
				{
					// Removal starts at cell7 and deletes 7 - hp hearts, e.g. hp 4 deletes cell7,
					// cell6 and cell5 and keeps the first four.
					for(int j=0;j<(7-skinConfig.hp);j++)
					{
						Transform heart=mHps.FindChild("cell"+(7-j));
						NGUITools.Destroy(heart.gameObject);
					}
					// Moves the heart row right by 14 units per removed heart, e.g. hp 4 moves it
					// by 42.
					mHps.localPosition=new Vector3(mHps.localPosition.x+((7-skinConfig.hp)*14),mHps.localPosition.y,mHps.localPosition.z);
				}
				
				Transform mskills = item.transform.FindChild("skills");
				int count=0;
				if(skillData!=null)
				{
					// skillIds is comma-separated; empty entries, as from a trailing or doubled
					// comma, are skipped and not counted.
					string[] idList= skinConfig.skillIds.Split(',');
					if(mskills)
					{
						int j=0;
						foreach(string skillId in idList)
						{
							if(skillId==string.Empty)
							{
								continue;
							}
							// count and j both count every non-empty id, including ids missing
							// from skillData, so an unknown id keeps its slot but leaves that
							// slot's default icon.
							count++;
							if(skillData.ContainsKey(int.Parse(skillId)))
							{
								// Slots fill left to right: the j-th non-empty id goes to
								// skillicon(j+1).
								UISprite skilluisprite=mskills.FindChild("skillicon"+(j+1)).gameObject.GetComponent<UISprite>();
							
								if(skilluisprite)
								{
									skilluisprite.spriteName=skillData[int.Parse(skillId)].icon;
								}
							}
							j++;
						}
						
												
						// Deletes unused slots from skillicon3 downwards, e.g. two ids leave j = 2
						// and delete only skillicon3.
						for(int k=0;k<(3-j);k++)
						{
							Transform skillicon=mskills.FindChild("skillicon"+(3-k));
							NGUITools.Destroy(skillicon.gameObject);
						}
					}
				}
				// Shifts the skill row right by 35 units per missing skill, e.g. one skill moves
				// it by 70; when skillData is null, count stays 0 and the shift is 105.
				mskills.localPosition=new Vector3(mskills.localPosition.x+((3-count)*35),mskills.localPosition.y,mskills.localPosition.z);
				Transform unlock=item.transform.FindChild("choose_unlock");
				Transform locked=item.transform.FindChild("choose_lock");
				Transform ok=item.transform.FindChild("choose_ok");
				Transform select=item.transform.FindChild("choose_select");
				UIEventListener.Get(ok.gameObject).onClick=selectSkinItemButtonCallback;
				UIEventListener.Get(select.gameObject).onClick=selectSkinItemButtonCallback;
				UIEventListener.Get(unlock.gameObject).onClick=selectSkinItemButtonCallback;
				UIEventListener.Get(locked.gameObject).onClick=selectSkinItemButtonCallback;
				Transform getInTextLabel=unlock.FindChild("coinIcon").gameObject.transform.FindChild("coinNum");
				Transform getInTextLabel2=locked.FindChild("coinIcon").gameObject.transform.FindChild("coinNum");
				Transform coinIcon=unlock.FindChild("coinIcon");
				
				Transform selectButtonTLabel=select.FindChild("button_select");
				selectButtonTLabel.GetComponent<UILabel>().text=Singleton<LanguageManager>.Instance.getLanguageByTID("button_select");
				
				UILabel skin_desLabel=item.transform.FindChild("des").gameObject.GetComponent<UILabel>();
				if(skin_desLabel)
				{
					skin_desLabel.text=Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_des_{0}",skinConfig.id));
				}
				
				// The if/else chain picks one display state: the skin in use, an owned skin, a
				// skin that can be bought, or a skin that cannot be bought, which shows only its
				// description.
				if(skinConfig.id==Singleton<UserDataManager>.Instance.getSkinId())
				{
												
					unlock.gameObject.SetActive(false);
					select.gameObject.SetActive(false);
					locked.gameObject.SetActive(false);
					ok.gameObject.SetActive(true);
					// Records the in-use card so that the first click on another card can reset
					// it.
					currentSkinObj=item;
					if(skin_desLabel!=null)
					{
						skin_desLabel.gameObject.SetActive(false);
					}
					UISprite bgSprite=item.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
					UISprite bgBlueSprite=bgSprite.transform.FindChild("blue").gameObject.GetComponent<UISprite>();
					bgBlueSprite.gameObject.SetActive(true);
					skinName.color=new Color(1,1,1,1);
					skinHearSprite.spriteName=string.Format("char_{0}",skinConfig.skinId);
					//显示头像红底
					Transform mherosprite_bg = item.transform.FindChild("herosprite_bg");
					if(mherosprite_bg)
					{
						mherosprite_bg.gameObject.SetActive(true);
					}
				}else if(Singleton<UserDataManager>.Instance.getIsUnlockSkinId(skinConfig.id))//是否购买
				{
					ok.gameObject.SetActive(false);
					select.gameObject.SetActive(true);
					unlock.gameObject.SetActive(false);
					locked.gameObject.SetActive(false);
										
					if(skin_desLabel!=null)
					{
						skin_desLabel.gameObject.SetActive(false);
					}
					
				}else if(skinConfig.buy==1)//是否可以购买
				{
					ok.gameObject.SetActive(false);
					select.gameObject.SetActive(false);
					skin_desLabel.gameObject.SetActive(false);
										
					// A buyable skin the player cannot afford shows choose_lock instead of
					// choose_unlock; both carry the price, so the later refresh in
					// selectSkinItemButtonCallback can switch between them.
					if(Singleton<UserDataManager>.Instance.coinNum<skinConfig.skinPrice)
					{
						locked.gameObject.SetActive(true);
						unlock.gameObject.SetActive(false);
					}else
					{
						locked.gameObject.SetActive(false);
						unlock.gameObject.SetActive(true);
					}
					getInTextLabel.GetComponent<UILabel>().text=skinConfig.skinPrice.ToString();
					getInTextLabel2.GetComponent<UILabel>().text=skinConfig.skinPrice.ToString();
				}else
				{
					ok.gameObject.SetActive(false);
					select.gameObject.SetActive(false);
					unlock.gameObject.SetActive(false);
					locked.gameObject.SetActive(false);
					skin_desLabel.gameObject.SetActive(true);
				}
				
				// Even-indexed cards have their bg, blue and shadow sprites lowered by 10 in
				// depth, so neighbouring cards draw at different depths.
				if(i%2==0)
				{
					UISprite bgSprite=item.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
					UISprite blueBg=bgSprite.transform.FindChild("blue").gameObject.GetComponent<UISprite>();
					UISprite shadow=bgSprite.transform.FindChild("shadow").gameObject.GetComponent<UISprite>();
					bgSprite.GetComponent<UISprite>().depth=bgSprite.GetComponent<UISprite>().depth-10;
					blueBg.GetComponent<UISprite>().depth=blueBg.GetComponent<UISprite>().depth-10;
					shadow.GetComponent<UISprite>().depth=shadow.GetComponent<UISprite>().depth-10;
				}
				
				if(i==(skinListCoinfigData.Count-1))
				{
					UISprite bgSprite=item.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
					UIWidget mwidth=bgSprite.transform.FindChild("width").gameObject.GetComponent<UIWidget>();
					mwidth.width=mwidth.width+100;
				}
				skinItemsList.Add(item);
			}
			
		}
		
		grid.repositionNow=true;
		grid.Reposition();
		BoxCollider gridBoxCollider=grid.gameObject.GetComponent<BoxCollider>();
		// The grid collider spans 290 units per card and is offset by -492, e.g. 4 cards give
		// width 1160 and centre x 580 - 492 = 88.
		gridBoxCollider.size=new Vector3(290*skinListCoinfigData.Count,gridBoxCollider.size.y,gridBoxCollider.size.z);
		gridBoxCollider.center=new Vector3(((290*skinListCoinfigData.Count)/2)-492,gridBoxCollider.center.y,gridBoxCollider.center.z);
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// obj is the clicked state button, so its parent is the card and the parent's name is the
	/// config id.
	/// </summary>
	public void selectSkinItemButtonCallback(GameObject obj)
	{
		Singleton<AudioManager>.Instance.playButton();
		Debugger.Log ("button Press: "+obj.transform.parent.gameObject.name);
		for(int k=0;k<skinItemsList.Count;k++)
		{
			if(skinItemsList[k].name==obj.transform.parent.gameObject.name)//choose skin item
			{
				GameObject currentSkinItem=skinItemsList[k];
				// Clicking the card already in use changes nothing.
				if(currentSkinItem==currentSkinObj)//已是选中的皮肤
				{
					return;
				}
				string CurrentSkinName=obj.transform.parent.gameObject.name;
				SkinItemConfig data= getSkinItemConfigByName(CurrentSkinName);
				// For a locked, buyable skin the coin total is checked before any UI or saved data
				// changes, so a purchase that fails leaves everything as it was.
				if(data.buy==1&&!Singleton<UserDataManager>.Instance.getIsUnlockSkinId(data.id))//点击的是购买按钮
				{
					int totalCoin=Singleton<UserDataManager>.Instance.GetGoldCoinCount();//获取金币总量
					if(totalCoin<data.skinPrice)//金币不足
					{
						Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("goldInsufficient"),new Vector3(0,Screen.height/10f*2,0f));
						return;
					}
				}
				Transform unlock=skinItemsList[k].transform.FindChild("choose_unlock");
				Transform ok=skinItemsList[k].transform.FindChild("choose_ok");
				Transform select=skinItemsList[k].transform.FindChild("choose_select");
				Transform locked=skinItemsList[k].transform.FindChild("choose_lock");
				// The clicked card takes the in-use look: choose_ok, blue background, white name
				// and the red portrait background.
				ok.gameObject.SetActive(true);
				select.gameObject.SetActive(false);
				unlock.gameObject.SetActive(false);
				locked.gameObject.SetActive(false);
				UISprite bgSprite=skinItemsList[k].transform.FindChild("bg").gameObject.GetComponent<UISprite>();
				UISprite bgBlueSprite=bgSprite.transform.FindChild("blue").gameObject.GetComponent<UISprite>();
				bgBlueSprite.gameObject.SetActive(true);
				
				UILabel skinName=currentSkinItem.transform.FindChild("name").gameObject.GetComponent<UILabel>();
				skinName.color=new Color(1,1,1,1);
				
				UISprite skinHearSprite=currentSkinItem.transform.FindChild("herosprite").gameObject.GetComponent<UISprite>();
				skinHearSprite.spriteName=string.Format("char_{0}",data.skinId);
				//显示头像红底
				
				Transform mherosprite_bg = skinItemsList[k].transform.FindChild("herosprite_bg");
				if(mherosprite_bg)
				{
					mherosprite_bg.gameObject.SetActive(true);
				}
				
				// The previously used card returns to the owned look, with choose_select shown, a
				// black name and no blue or red background.
				UISprite bgSprite2=currentSkinObj.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
				UISprite bgBlueSprite2=bgSprite2.transform.FindChild("blue").gameObject.GetComponent<UISprite>();
				bgBlueSprite2.gameObject.SetActive(false);
				UILabel skinName2=currentSkinObj.transform.FindChild("name").gameObject.GetComponent<UILabel>();
				skinName2.color=new Color(0,0,0,1);
				UISprite skinHearSprite2=currentSkinObj.transform.FindChild("herosprite").gameObject.GetComponent<UISprite>();
				SkinItemConfig data2= getSkinItemConfigByName(currentSkinObj.name);
				skinHearSprite2.spriteName=string.Format("char_{0}",data2.skinId);
				
				Transform unlock2=currentSkinObj.transform.FindChild("choose_unlock");
				Transform ok2=currentSkinObj.transform.FindChild("choose_ok");
				Transform select2=currentSkinObj.transform.FindChild("choose_select");
				Transform locked2=currentSkinObj.transform.FindChild("choose_lock");
				unlock2.gameObject.SetActive(false);
				ok2.gameObject.SetActive(false);
				locked2.gameObject.SetActive(false);
				select2.gameObject.SetActive(true);
				//还原头像红底
				Transform mherosprite_bg2 = currentSkinObj.transform.FindChild("herosprite_bg");
				if(mherosprite_bg2)
				{
					mherosprite_bg2.gameObject.SetActive(false);
				}
				
				// currentSkinObj may move only after the old card has been reset above, since that
				// reset reads it.
				currentSkinObj=skinItemsList[k];
				
				// Saves both the config id, taken from the card name, and the config's skinId as
				// the resource id.
				Singleton<UserDataManager>.Instance.setSkinId(int.Parse(obj.transform.parent.gameObject.name));
				Singleton<UserDataManager>.Instance.SetSkinResID(int.Parse(data.skinId));
				// Same test as before the coin check; the skin still reads as locked here because
				// setUnlockSkinId has not run yet.
				if(data!=null&&data.buy==1&&!Singleton<UserDataManager>.Instance.getIsUnlockSkinId(data.id))//点击的是购买按钮
				{
					//刷选按钮状态
					int totalCoin=Singleton<UserDataManager>.Instance.GetGoldCoinCount();//获取金币总量
					// Unlocking before the refresh loop makes that loop skip the card just bought,
					// so its choose_ok state stays.
					Singleton<UserDataManager>.Instance.setUnlockSkinId(data.id,true);//解锁该皮肤
					// e.g. 500 coins and a price of 300 leave 200.
					int afterCoin=totalCoin-data.skinPrice;//购买皮肤后货币总量
					
					Singleton<UserDataManager>.Instance.SetGoldCoinCount(afterCoin);
					
					int tempCoin=Singleton<UserDataManager>.Instance.GetGoldCoinCount();//获取金币总量
					// Rechecks every other buyable, still-locked card against the new total, e.g.
					// with 200 left a 250-coin skin switches to choose_lock and a 150-coin skin to
					// choose_unlock.
					for(int i=0;i<skinItemsList.Count;i++)//遍历 刷选按钮状态
					{
						SkinItemConfig tempSkinItem=getSkinItemConfigByName(skinItemsList[i].name);
						if(tempSkinItem==null)
						{
							continue;
						}
						if(tempSkinItem.buy!=1)
						{
							continue;
						}
						if(Singleton<UserDataManager>.Instance.getIsUnlockSkinId(tempSkinItem.id))//该皮肤是否已经解锁
						{
							continue;
						}
						if(tempCoin<tempSkinItem.skinPrice)//金币是否足够
						{
							// Writes the unlocked flag as false for skins the new total cannot
							// cover.
							Singleton<UserDataManager>.Instance.setUnlockSkinId(tempSkinItem.id,false);//不够金币
							Transform unlock3=skinItemsList[i].transform.FindChild("choose_unlock");
							unlock3.gameObject.SetActive(false);
							Transform locked3=skinItemsList[i].transform.FindChild("choose_lock");
							locked3.gameObject.SetActive(true);
						}else
						{
							Transform unlock3=skinItemsList[i].transform.FindChild("choose_unlock");
							unlock3.gameObject.SetActive(true);
							Transform locked3=skinItemsList[i].transform.FindChild("choose_lock");
							locked3.gameObject.SetActive(false);
						}
						
					}
				}
				return;
			}
		}
	}
	
	public void ButtonClose(GameObject obj)
	{
		// Slides moveContainer back over 0.2 s after a 0.05 s delay, and pops this UI only when
		// that tween finishes.
		TweenPosition moveContainer = gameObject.transform.FindChild("moveContainer").GetComponent<TweenPosition>();
		if(moveContainer!=null)
		{
			moveContainer.duration=0.2f;
			moveContainer.delay=0.05f;
			moveContainer.PlayReverse();
			moveContainer.style=UITweener.Style.Once;
			EventDelegate.Callback onCompletedEvent=new EventDelegate.Callback(delegate() {
				Debugger.Log("move finished");
				UIManager.PopUI();			
			});
			EventDelegate.Add(moveContainer.onFinished, onCompletedEvent);
		}
		
	}
	
	/// <summary>
	/// Linear search comparing the card name with each config id as text; returns null when nothing
	/// matches.
	/// </summary>
	private SkinItemConfig getSkinItemConfigByName(string name)
	{
		for( int i=0; i<skinListCoinfigData.Count; i++ )
		{
			SkinItemConfig skinConfig = skinListCoinfigData[i];
			if(name==skinConfig.id.ToString()){
				return skinConfig;
			}
		}
		
		
		return null;
	}
}
