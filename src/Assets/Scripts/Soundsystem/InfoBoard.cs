/*
 * Copies UserData values onto the shop and HUD labels. It refreshes once in Start and again on
 * each UserData.OnDataChange, and it unsubscribes when destroyed. Awake calls UserData.ResetEvent
 * before this object's Start adds its handler.
 */
using UnityEngine;

public class InfoBoard : SingletonBehaviour<InfoBoard> {
	
	public UILabel CoinsText;
	public UILabel DiamondsText;
	public UILabel RocketsText;
	public UILabel GrenadesText;

	public UILabel CharPanelCoinsText;

	public UILabel PoinstText;

	public UILabel RoboInfoText;
	public UILabel RoboInfoCost;
	
	public UILabel LevelLabel;
	public UISprite LevelProgress;
	
	public UILabel CoinsNoAdsInfoLabel;
	public UILabel ReviveNoAdsInfoLabel;
	
	public GameObject ShopAdsButton;
	public GameObject DoubleCoinsShopButtons;
	
	public UITable ShopTable;
	
	void Awake()
	{
		UserData.ResetEvent();
	}

	// Use this for initialization
	void Start () 
	{
		InfoChanged();
		UserData.OnDataChange += InfoChanged;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnDestroy()
	{
		UserData.OnDataChange -= InfoChanged;
	}
	
	public void InfoChanged()
	{
		// CoinsText, CharPanelCoinsText, PoinstText and the two shop objects are used without null
		// checks, so they must be assigned. The other labels are optional.
		CoinsText.text = "($) "+ UserData.coins.ToString();

		// This reuses the already formatted text, including the "($) " prefix.
		CharPanelCoinsText.text = CoinsText.text;

		PoinstText.text = UserData.globalPoints.ToString();

		if(DiamondsText!=null)
		{
			DiamondsText.text = UserData.upgradeLevel_diamonds.ToString();
		}

		if(GrenadesText!=null)
		{
			GrenadesText.text = UserData.GrenadesCount.ToString();
		}

		if(RocketsText!=null)
		{
			RocketsText.text = UserData.RocketsCount.ToString();
		}
		
		if(LevelProgress!=null)
		{
			// The float cast avoids integer division. For example, 30 of 120 experience gives a
			// fill of 0.25.
			LevelProgress.fillAmount = (float)UserData.Experience/UserData.NextLevelExperience;
		}
		
		if(LevelLabel!=null)
		{
			LevelLabel.text = "Level "+ UserData.Level;
		}
		
		// These branches only hide shop buttons and never reshow them. Reposition lays the table
		// out again after a child has been deactivated.
		if(UserData.removeAds)
		{
			ShopAdsButton.SetActive(false);
			ShopTable.Reposition();
		}
		if(UserData.doubleCoins == 1)
		{
			DoubleCoinsShopButtons.SetActive(false);
			ShopTable.Reposition();
		}
	}
}
