namespace Game.Data
{
	/// <summary>
	/// AudioManager files each AudioData at the index of its type, so the values run from zero.
	/// </summary>
	public enum SfxType
	{
		Button,
		WeaponImpact,
		EnemyDie,
		Explosion,
		BuildingUpgraded,
		BuildingMoved
	}
}
