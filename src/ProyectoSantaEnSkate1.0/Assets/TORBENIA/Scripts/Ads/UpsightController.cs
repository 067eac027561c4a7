// Plain stand-in for the Upsight (PlayHaven) ad service: no network, so every placement request finds no content.
using UnityEngine;

public class UpsightController : SingletonBehaviour<UpsightController>
{
	/// <summary>
	/// Each public method names one placement, a screen (main menu, death or shop) plus a content
	/// kind, and all twelve go through Request.
	/// </summary>
	public void RewardMainMenu () { Request ("main_menu_reward"); }
	public void AnnouncementMainMenu () { Request ("main_menu_announcement"); }
	public void VirtualGoodsPromotionMainMenu () { Request ("main_menu_virtual_goods"); }
	public void InternalCrossPromotionMainMenu () { Request ("main_menu_cross_promotion"); }

	public void AnnouncementDeath () { Request ("death_announcement"); }
	public void RewardDeath () { Request ("death_reward"); }
	public void VirtualGoodsPromotionDeath () { Request ("death_virtual_goods"); }
	public void InternalCrossPromotionDeath () { Request ("death_cross_promotion"); }

	public void AnnouncementShop () { Request ("shop_announcement"); }
	public void RewardShop () { Request ("shop_reward"); }
	public void VirtualGoodsPromotionShop () { Request ("shop_virtual_goods"); }
	public void InternalCrossPromotionShop () { Request ("shop_cross_promotion"); }

	/// <summary>
	/// Request only logs the placement name. Nothing is shown, no callback is raised and nothing is
	/// returned, so callers get no sign of whether content existed.
	/// </summary>
	void Request (string placement)
	{
		Debug.Log ("Upsight: no content for placement " + placement);
	}
}
