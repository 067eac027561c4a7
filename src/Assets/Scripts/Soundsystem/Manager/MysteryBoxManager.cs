/*
 * Tracks mystery boxes and plays the opening sequence. The count lives in UserData.MysteryBoxes;
 * adding or opening a box saves it and refreshes three counter labels through SetHudInfo.
 * StartLottery grants a prize, plays the open animation and spends a box. After 0.35 seconds
 * ShowPrize hides the box and shows the prize model, and three seconds later ResetAnimation
 * returns the box to idle.
 */
using UnityEngine;

public class MysteryBoxManager : SingletonBehaviour<MysteryBoxManager>
{
	public ItemController ImmortalController;
	public ItemController ReviveController;
	public ItemController MysteryBoxController;
	
	public float animationTime = 1.0f;
	private float _animationTimer = 1.0f;
	
	public GameObject ImmortalPrize;
	public GameObject RevivePrize;
	public GameObject CoinPrize;
	
	public Animation BoxAnimation;
	public UILabel WindowCountingText;
	public UILabel MenuCountingText;
	
	public ParticleSystem BoxEffect;
	
	public static int MysteryBoxCount = 0;
	
	public bool animate = false;
	public bool Debug_AddBox = false;
	
	private GameObject CurrentObject = null;
	
	void Start()
	{
		SetHudInfo();
		ImmortalPrize.SetActive(false);
		RevivePrize.SetActive(false);
		CoinPrize.SetActive(false);
	}
	
	private void SetHudInfo()
	{
		if(UserData.MysteryBoxes>0)
		{
			MysteryBoxController.CounterText[0].text = UserData.MysteryBoxes.ToString();
			WindowCountingText.text = "Left: "+ UserData.MysteryBoxes.ToString();
			// The menu badge is shown only while at least one box remains.
			MenuCountingText.transform.parent.gameObject.SetActive(true);
			MenuCountingText.text = ""+UserData.MysteryBoxes.ToString();
		}
		else
		{
			MysteryBoxController.CounterText[0].text = "0";
			WindowCountingText.text = "Left: 0";
			MenuCountingText.transform.parent.gameObject.SetActive(false);
			MenuCountingText.text = ""+UserData.MysteryBoxes.ToString();
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if(Debug_AddBox)
		{
			AddMysteryBox();
			Debug_AddBox = false;
		}
	}
	
	public void ResetAnimation()
	{
		// Cancels any pending reset, so a manual call is not followed by a second delayed one.
		CancelInvoke("ResetAnimation");
		BoxAnimation.gameObject.SetActive(true);
		if(CurrentObject!=null)
		{
			CurrentObject.SetActive(false);
		}
		BoxAnimation.Play("idle");
	}
	
	public void PlayMysteryScene()
	{
		AddMysteryBox();
	}
	
	public void AddMysteryBox()
	{
		UserData.MysteryBoxes++;
		UserData.Save();
		
		SetHudInfo();
	}
	
	public void GetPrize()
	{
		// Splits [0, 1) into thirds. Below 0.333 gives 500 coins, below 0.666 gives an immortal
		// level, and anything else gives a revive level; for example, 0.5 grants immortal. The
		// prize is granted at once, before any animation plays.
		double randomValue = WorldManager.Random.NextDouble();
		_animationTimer = animationTime;
		if(randomValue<0.333)
		{
			CurrentObject = CoinPrize;
			UserData.coins += 500;
			UserData.Save();
		}
		else if(randomValue < 0.666)
		{
			CurrentObject = ImmortalPrize;
			ImmortalController.AddItem();
		}
		else
		{
			CurrentObject = RevivePrize;
			ReviveController.AddItem();
		}
		animate = true;
	}
	
	public void StartLottery()
	{
		if(UserData.MysteryBoxes>0)
		{
			// Cancels a pending ShowPrize, so a quick second open does not reveal the prize twice.
			CancelInvoke("ShowPrize");
			
			// The reset runs before GetPrize so the earlier prize model is hidden before
			// CurrentObject is replaced.
			ResetAnimation();
					
			GetPrize();
			
			BoxAnimation.Play("MysteryBox_open");
			UserData.MysteryBoxes--;
			UserData.Save();
			
			SetHudInfo();
			
			BoxEffect.Stop();
			BoxEffect.Play();
			Invoke("ShowPrize", 0.35f);
		}
		else
		{
			MenuManager.SetText("0 Mystery Boxes");
			BoxEffect.Stop();
		}
	}
	
	private void ShowPrize()
	{
		BoxAnimation.gameObject.SetActive(false);
		// CurrentObject is always set by the GetPrize call that StartLottery makes before
		// scheduling this method.
		CurrentObject.SetActive(true);
		Invoke("ResetAnimation", 3.0f);
	}
}
