using UnityEngine;

// The Hero panel's choice of weapon (browsed with CharacterManager.OnNextWeapon/OnPrevWeapon) and skin.
// Only owned weapons and skins are kept: ResetWeapon/ResetSkin fall back to owned ones and save the choice.
public class MenuCharacters : SingletonBehaviour<MenuCharacters>
{
	public static GameObject chosenPrefab;

	public int[] WeaponPrices = { 0, 500, 1000, 2000, 3500, 5000, 7500, 10000, 15000, 20000, 30000, 50000 };

	int _skin;

	public bool IsWeaponUnlocked
	{
		get { return UserData.IsWeaponUnlocked(CharacterManager.Instance.ChosenWeapon); }
	}

	public bool IsSkinUnlocked
	{
		get { return UserData.IsSkinUnlocked(_skin); }
	}

	bool IsMale
	{
		get { return CharacterManager.Instance.chosenCharacter.name == "Male"; }
	}

	int SavedSkin
	{
		get { return IsMale ? UserData.MaleChosenSkin : UserData.FemaleChosenSkin; }
	}

	void Start()
	{
		_skin = SavedSkin;
		SelectWeapon(UserData.ChosenWeapon);
	}

	public void ResetWeapon()
	{
		int weapon = CharacterManager.Instance.ChosenWeapon;
		if (!UserData.IsWeaponUnlocked(weapon))
			weapon = UserData.IsWeaponUnlocked(UserData.ChosenWeapon) ? UserData.ChosenWeapon : UserData.GetBestWeaponIndex();
		SelectWeapon(weapon);
		UserData.ChosenWeapon = weapon;
		UserData.Save();
	}

	public void ResetSkin()
	{
		if (!IsSkinUnlocked)
			_skin = UserData.IsSkinUnlocked(SavedSkin) ? SavedSkin : 0;
		if (IsMale)
			UserData.MaleChosenSkin = _skin;
		else
			UserData.FemaleChosenSkin = _skin;
		UserData.Save();
	}

	// True when the coins are enough for the weapon after the best owned one.
	public bool IsNextWeaponAvailable()
	{
		int next = UserData.GetBestWeaponIndex() + 1;
		return next < WeaponPrices.Length && UserData.Coins >= WeaponPrices[next];
	}

	void SelectWeapon(int index)
	{
		CharacterManager.Instance.SwitchWeapon(index);
		CharacterManager.Instance.ChosenWeapon = index;
	}
}
