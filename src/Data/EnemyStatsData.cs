/*
 * Per-enemy tuning assets with no logic of their own: the enemy's CharacterType, an ordered array
 * of destination priorities, damage, health and speed each given as a min, a max and an
 * AnimationCurve, and a set of weapon options.
 */
using Game.Character;
using UnityEngine;

namespace Game.Data
{
	[CreateAssetMenu(menuName = "Data/Enemy Stats Data")]
	public class EnemyStatsData : ScriptableObject
	{
		[SerializeField] private CharacterType enemyType;
		[SerializeField] private DestinationType[] priorities;
		[SerializeField] private float minDamage;
		[SerializeField] private float maxDamage;
		[SerializeField] private AnimationCurve damage;
		[SerializeField] private float minHealth;
		[SerializeField] private float maxHealth;
		[SerializeField] private AnimationCurve health;
		[SerializeField] private float minSpeed;
		[SerializeField] private float maxSpeed;
		[SerializeField] private AnimationCurve speed;
		[SerializeField] private WeaponData[] weapons;
		public AnimationCurve Damage => damage;
		public AnimationCurve Health => health;
		public AnimationCurve Speed => speed;
		public WeaponData[] Weapons => weapons;
		public float MinDamage => minDamage;

		public float MaxDamage => maxDamage;

		public float MinHealth => minHealth;

		public float MaxHealth => maxHealth;

		public float MinSpeed => minSpeed;

		public float MaxSpeed => maxSpeed;

		public DestinationType[] Priorities => priorities;
		public CharacterType EnemyType => enemyType;
	}

	/// <summary>
	/// One weapon option: an array of weapon GameObjects, an EnemyProjectile prefab and an
	/// AttackAnimation; being Serializable, it is edited inline inside the owning stats asset
	/// rather than as its own asset.
	/// </summary>
	[System.Serializable]
	public class WeaponData
	{
		[SerializeField] private GameObject[] weapons;
		[SerializeField] private Gameplay.EnemyProjectile projectile;
		[SerializeField] private AttackAnimation attackAnimation;

		public GameObject[] Weapons => weapons;

		public AttackAnimation AttackAnimation => attackAnimation;
		public Gameplay.EnemyProjectile Projectile => projectile;
	}
}
