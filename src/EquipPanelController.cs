/*
 * Drives the shop panel where clothing items are bought and equipped and four upgrades are
 * levelled, all backed by static state in RunnerGameManager. Awake loads 43 prices from a text
 * asset. DecoratePanel then copies shop, upgrade and outfit state from RunnerGameManager into the
 * UI and onto two ClothConfiguration models. The buy, equip and tab handlers change
 * RunnerGameManager directly and then refresh the affected labels. DecoratePanel needs the prices
 * loaded first, which Awake running before Start provides.
 */
using UnityEngine;
using UnityEngine.UI;



public class EquipPanelController : MonoBehaviour {
	public Button[] items;
	public Image[] itemStatusImages;
	public Image[] itemCoins;
	public Text[] itemPrices;
	/// <summary>
	/// Per-item state for the 22 items: 0 cannot afford, 1 affordable but not owned, 2 owned, 3
	/// equipped. DecoratePanel and ItemButtonClick switch items between 0 and 1 by comparing prices
	/// with the current coins.
	/// </summary>
	public int[] itemsStatus;
	/// <summary>
	/// Filled by Awake with 43 entries. Entries 0–21 are item prices, 22–41 are upgrade prices laid
	/// out as 22 + 5 × upgrade + level, and 42 is the price of one extra continue.
	/// </summary>
	public int[] prices; 
	public Sprite spriteLocked;
	public Sprite spriteUnlocked;
	public Sprite spriteEquiped;
	public Sprite spriteNeutral;
	/// <summary>
	/// //Upgrades
	/// </summary>
	public Sprite upgrdeBarYellow;
	public Sprite upgradeBarGreen;
	/// <summary>
	/// Current level, 0 to 5, of each of the four upgrades. After DecoratePanel this is the same
	/// array object as RunnerGameManager.upgradesConfiguration.
	/// </summary>
	public int[] upgradeValues;
	public GameObject[] upgradeBars;
	public GameObject[] upgradeCoins;
	public Text[] upgradesPrices;
	public GameObject[] upgradeButtons;
	public GameObject tabPanel;
	public Button buttonUpgrades;
	public Button buttonCustomize;
	public GameObject panelUpgrades;
	public GameObject panelItems;
	public TextAsset asset;
	public Text coinsText;
	public Text kissesText;
	public Text kissBuyPriceText;
	public GameObject shopModel;
	public GameObject sceneModel;
	public GameObject kissPlusOne;
	public MenuSoundManager menuSoundManager;
	public Text equipPanelCoins;
	public Text upgradePanelCoins;
	public Text upgradePanelKisses;

	void Awake()
	{
		// Lines containing # are skipped. Every other line must hold a '-' followed by an integer,
		// which becomes the next price. The loop stops after 43 prices, so the asset needs at
		// least that many usable lines.
		string[] split1 = asset.text.Split ('\n');
		int i = 0,i2 = 0;
		while (i < 43) 
		{
			if(!split1[i2].Contains("#"))
			{
				string[] split2 = split1[i2].Split ('-');
				prices [i] = int.Parse (split2 [1]);
				i++;
			}
			i2++;
		}
		buttonCustomize.interactable = false;
		kissPlusOne.SetActive (false);
		// Takes an initial copy of shop status so itemsStatus is filled before Start redraws the
		// panel.
		for (int i1 = 0; i1 < 22; i1++) {
			itemsStatus[i1]=RunnerGameManager.shopConfiguration[i1];
		}

	}

	public void DecoratePanel(){

		for (int i = 0; i < 22; i++) {
			itemsStatus[i]=RunnerGameManager.shopConfiguration[i];
		}
		// Arrays are reference types, so this shares the array rather than copying it; level
		// changes made through either name are seen by both.
		upgradeValues = RunnerGameManager.upgradesConfiguration;

		// Each of the three outfit slots holds the equipped item index, or 99 for nothing. The
		// item in each slot is forced to status 3.
		if(RunnerGameManager.modelConfiguration[0]!=99)
			itemsStatus[RunnerGameManager.modelConfiguration[0]]=3;
		if(RunnerGameManager.modelConfiguration[1]!=99)
			itemsStatus[RunnerGameManager.modelConfiguration[1]]=3;
		if(RunnerGameManager.modelConfiguration[2]!=99)
			itemsStatus[RunnerGameManager.modelConfiguration[2]]=3;

		// Items at status 0 or 1 are reclassified by affordability on each redraw. For example,
		// price 300 with 250 coins gives 0, and with 300 coins gives 1. Owned and equipped items
		// are left alone.
		for (int i = 0; i < 22; i++) {
			if(prices[i]<=RunnerGameManager.coins && itemsStatus[i]==0){
					itemsStatus[i]=1;
				}
			if(prices[i]>RunnerGameManager.coins && itemsStatus[i]==1){
				itemsStatus[i]=0;
			}
				
			switch(itemsStatus[i]){
			case 0:
				itemStatusImages[i].overrideSprite=spriteLocked;
				itemPrices[i].text=prices[i].ToString();
				break;
			case 1:
				itemStatusImages[i].overrideSprite=spriteUnlocked;
				itemPrices[i].text=prices[i].ToString();
				break;
			case 2:
				itemStatusImages[i].overrideSprite=spriteNeutral;
				itemPrices[i].text="EQUIP";
				itemCoins[i].overrideSprite=spriteNeutral;
				break;
			case 3:
				itemStatusImages[i].enabled=true;
				itemStatusImages[i].overrideSprite=spriteEquiped;
				itemPrices[i].text="EQUIPPED ";
				itemCoins[i].overrideSprite=spriteNeutral;
				break;
			}
		}
		// The shop preview and the scene character get the same three slots, so both show the same
		// outfit.
		shopModel.GetComponent<ClothConfiguration>().config[0]=RunnerGameManager.modelConfiguration[0];
		shopModel.GetComponent<ClothConfiguration>().config[1]=RunnerGameManager.modelConfiguration[1];
		shopModel.GetComponent<ClothConfiguration>().config[2]=RunnerGameManager.modelConfiguration[2];
		shopModel.GetComponent<ClothConfiguration>().ConfigureClothes();

		sceneModel.GetComponent<ClothConfiguration>().config[0]=RunnerGameManager.modelConfiguration[0];
		sceneModel.GetComponent<ClothConfiguration>().config[1]=RunnerGameManager.modelConfiguration[1];
		sceneModel.GetComponent<ClothConfiguration>().config[2]=RunnerGameManager.modelConfiguration[2];
		sceneModel.GetComponent<ClothConfiguration>().ConfigureClothes();

		// Each level maps to a bar fill fraction. At level 5 the bar turns green and the buy
		// button is hidden; otherwise the label shows the next level's price, e.g. upgrade 2 at
		// level 1 reads prices[33].
		for (int i = 0; i < 4 ; i++) {
			float value=0.0f;
			switch(upgradeValues[i]){
			case 0:
				value=0.0f;
				break;
			case 1:
				value=0.218f;
				break;
			case 2:
				value=0.403f;
				break;
			case 3:
				value=0.595f;
				break;
			case 4:
				value=0.784f;
				break;
			case 5:
				value=1.0f;
				break;
			}
			upgradeBars[i].GetComponent<Image>().fillAmount=value;
			if(upgradeValues[i]==5){
				upgradeBars[i].GetComponent<Image>().overrideSprite=upgradeBarGreen;
				upgradeCoins[i].SetActive(false);
				upgradesPrices[i].text="MAX";
				upgradeButtons[i].SetActive(false);
			}else{
				upgradesPrices[i].text=prices[22+(5*i)+upgradeValues[i]].ToString();
			}
		}
		kissBuyPriceText.text = prices [42].ToString();

		equipPanelCoins.text = RunnerGameManager.coins.ToString ();
		upgradePanelCoins.text =  RunnerGameManager.coins.ToString ();
		upgradePanelKisses.text =  RunnerGameManager.continues.ToString ();

	}

	void Start () {
	
		DecoratePanel ();
	}
	
	public void BuyUpgrade(int index)
	{
		// The price lookup uses the current level, so buying upgrade 0 at level 3 costs prices[25]
		// and raises the level to 4. The button is hidden at level 5, so this is normally reached
		// only for levels 0 to 4.
		if (RunnerGameManager.coins >= prices[22+(5*index)+upgradeValues[index]]) {
			if(upgradeValues[index]<=5){
				RunnerGameManager.coins-= prices[22+(5*index)+upgradeValues[index]];
				coinsText.text=RunnerGameManager.coins.ToString();
				Debug.Log("price"+prices[22+(5*index)+upgradeValues[index]]);
				upgradeValues[index]++;
				RunnerGameManager.upgradesConfiguration[index]=upgradeValues[index];
			}

			// Redraws only this upgrade's bar and price, using the same fill table as
			// DecoratePanel. When coins fall short, nothing changes.
			float value=0.0f;
			switch(upgradeValues[index]){
			case 0:
				value=0.0f;
				break;
			case 1:
				value=0.218f;
				break;
			case 2:
				value=0.403f;
				break;
			case 3:
				value=0.595f;
				break;
			case 4:
				value=0.784f;
				break;
			case 5:
				value=1.0f;
				break;
			}
			upgradeBars[index].GetComponent<Image>().fillAmount=value;
			if(upgradeValues[index]==5){
				upgradeBars[index].GetComponent<Image>().overrideSprite=upgradeBarGreen;
				upgradeCoins[index].SetActive(false);
				upgradesPrices[index].text="MAX";
				upgradeButtons[index].SetActive(false);
			}else{
				upgradesPrices[index].text=prices[22+(5*index)+upgradeValues[index]].ToString();
			}
			upgradePanelCoins.text =  RunnerGameManager.coins.ToString ();
		} 
	}
	public void BuyKiss(){
		// One continue costs prices[42]. The +1 label animation restarts from time 0 on every
		// purchase.
		if (RunnerGameManager.coins >= prices [42]) {
			RunnerGameManager.continues++;
			RunnerGameManager.coins-= prices[42];
			kissesText.text=RunnerGameManager.continues.ToString();
			coinsText.text=RunnerGameManager.coins.ToString();
			kissPlusOne.SetActive(true);
			kissPlusOne.GetComponent<Animator>().Play("AnimateText",0,0);
			upgradePanelCoins.text =  RunnerGameManager.coins.ToString ();
			upgradePanelKisses.text =  RunnerGameManager.continues.ToString ();
			menuSoundManager.BuySound();
		}
	}
	public void ItemButtonClick (int index) {
		// Refreshes statuses from RunnerGameManager first, so the click is judged against current
		// coins and ownership.
		DecoratePanel ();
			
		// Clicks on status 0 and 3 do nothing. Status 1 buys the item and moves it to 2; status 2
		// equips it in its slot.
		switch(itemsStatus[index]){
		case 0:
			break;
		case 1:
			if(prices[index]<=RunnerGameManager.coins){
				RunnerGameManager.coins -=prices[index];
				itemStatusImages[index].overrideSprite=spriteNeutral;
				itemPrices[index].text="EQUIP";
				itemCoins[index].overrideSprite=spriteNeutral;
				RunnerGameManager.shopConfiguration[index]=2;
				itemsStatus[index]=2;
				coinsText.text=RunnerGameManager.coins.ToString();
				equipPanelCoins.text =  RunnerGameManager.coins.ToString ();
				upgradePanelCoins.text =  RunnerGameManager.coins.ToString ();
				menuSoundManager.BuySound();
			}
			break;
		case 2:
			// Item ranges pick the slot: 0–5 is slot 0, 6–15 slot 1 and 16–21 slot 2. Any item
			// already equipped in the same range drops back to status 2, so each slot keeps one
			// equipped item.
			if(index>=0 && index < 6){
				RunnerGameManager.modelConfiguration[0]=index;
				for (int i = 0; i < 6; i++) {
					if(itemsStatus[i]==3){
						RunnerGameManager.shopConfiguration[i]=2;
						itemsStatus[i]=2;
						itemStatusImages[i].overrideSprite=spriteNeutral;
						itemPrices[i].text="EQUIP";
						itemCoins[i].overrideSprite=spriteNeutral;
					}
				}
				RunnerGameManager.shopConfiguration[index]=3;
				itemsStatus[index]=3;
				
				itemPrices[index].text="EQUIPPED";
				itemStatusImages[index].overrideSprite=spriteEquiped;

			}else if(index > 5 && index <16){
				RunnerGameManager.modelConfiguration[1]=index;
				for (int i = 6; i < 16; i++) {
					if(itemsStatus[i]==3){
						RunnerGameManager.shopConfiguration[i]=2;
						itemsStatus[i]=2;
						itemStatusImages[i].overrideSprite=spriteNeutral;
						itemPrices[i].text="EQUIP";
						itemCoins[i].overrideSprite=spriteNeutral;
					}
				}
				RunnerGameManager.shopConfiguration[index]=3;
				itemsStatus[index]=3;
				
				itemPrices[index].text="EQUIPPED";
				itemStatusImages[index].enabled=true;
				itemStatusImages[index].overrideSprite=spriteEquiped;
			}else if(index > 15){
				RunnerGameManager.modelConfiguration[2]=index;
				for (int i = 16; i < 22; i++) {
					if(itemsStatus[i]==3){
						RunnerGameManager.shopConfiguration[i]=2;
						itemsStatus[i]=2;
						itemStatusImages[i].overrideSprite=spriteNeutral;
						itemPrices[i].text="EQUIP";
						itemCoins[i].overrideSprite=spriteNeutral;
					}
				}
				RunnerGameManager.shopConfiguration[index]=3;
				itemsStatus[index]=3;
				
				itemPrices[index].text="EQUIPPED";
				itemStatusImages[index].enabled=true;
				itemStatusImages[index].overrideSprite=spriteEquiped;
			}
			menuSoundManager.EquipSound();
			break;
		case 3:
			break;
		}

				
		// Coins may have dropped after a purchase, so affordability is recomputed. All 22 statuses
		// are then written back to RunnerGameManager.shopConfiguration.
		for (int i = 0; i < 22; i++) {
			if(prices[i]<=RunnerGameManager.coins && itemsStatus[i]==0){
				itemsStatus[i]=1;
			}
			if(prices[i]>RunnerGameManager.coins && itemsStatus[i]==1){
				itemsStatus[i]=0;
			}

		}
		for (int i = 0; i < 22 ; i++) {
			RunnerGameManager.shopConfiguration[i]=itemsStatus[i];
		}
		
		// Reapplies the possibly changed slots to both models.
		shopModel.GetComponent<ClothConfiguration>().config[0]=RunnerGameManager.modelConfiguration[0];
		shopModel.GetComponent<ClothConfiguration>().config[1]=RunnerGameManager.modelConfiguration[1];
		shopModel.GetComponent<ClothConfiguration>().config[2]=RunnerGameManager.modelConfiguration[2];
		shopModel.GetComponent<ClothConfiguration>().ConfigureClothes();

		sceneModel.GetComponent<ClothConfiguration>().config[0]=RunnerGameManager.modelConfiguration[0];
		sceneModel.GetComponent<ClothConfiguration>().config[1]=RunnerGameManager.modelConfiguration[1];
		sceneModel.GetComponent<ClothConfiguration>().config[2]=RunnerGameManager.modelConfiguration[2];
		sceneModel.GetComponent<ClothConfiguration>().ConfigureClothes();


	}

	/// <summary>
	/// Tab 0 shows items and tab 1 shows upgrades; the button of the pressed tab is disabled. Tab 0
	/// forces a positive x scale on tabPanel, while tab 1 negates the current one, mirroring the
	/// tab graphic.
	/// </summary>
	public void SwitchTab(int tab){
		if (tab == 0) {
			buttonCustomize.interactable=false;
			buttonUpgrades.interactable=true;
			panelItems.SetActive(true);
			panelUpgrades.SetActive(false);
			tabPanel.transform.localScale=new Vector3(Mathf.Abs(tabPanel.transform.localScale.x),tabPanel.transform.localScale.y,tabPanel.transform.localScale.z);
		}
		if (tab == 1) {
			buttonCustomize.interactable=true;
			buttonUpgrades.interactable=false;
			panelItems.SetActive(false);
			panelUpgrades.SetActive(true);
			tabPanel.transform.localScale=new Vector3(-tabPanel.transform.localScale.x,tabPanel.transform.localScale.y,tabPanel.transform.localScale.z);
		}
		DecoratePanel ();
	}
	
}
