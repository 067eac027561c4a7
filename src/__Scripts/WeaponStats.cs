// Stats of one main weapon; every value grows with the weapon's tier.
[System.Serializable]
public class WeaponStats
{
	public int Speed;
	public int MaxAmmo;
	public int ReloadTime;
	public int Damage;
	public float CritChance;
	public int ScoreMulitplier;
}
