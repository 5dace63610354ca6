/*
 * Tuning assets for buildings: damageability and sandbox-only flags plus an ordered list of
 * upgrade levels, each holding cost, health, damage, fire rate and range.
 */
using Game.Gameplay;
using UnityEngine;

namespace Game.Data
{
	[CreateAssetMenu(menuName = "Data/BuildingData")]
	public class BuildingData : ScriptableObject
	{
		/// <summary>
		/// Index 0 applies on activation; a level's Cost becomes the building's value, and the next
		/// level's Cost becomes its upgrade price.
		/// </summary>
		[SerializeField] private TowerUpgradeData[] upgrades;
		[SerializeField] private bool sandBoxOnly;
		[SerializeField] private bool canBeDamaged = true;

		public bool CanBeDamaged => canBeDamaged;

		public TowerUpgradeData[] Upgrades => upgrades;

		public bool SandBoxOnly => sandBoxOnly;
	}

	[System.Serializable]
	public class TowerUpgradeData
	{
		[SerializeField, Range(1, 100)] private int cost = 4;
		[SerializeField, Range(5, 300)] private int health = 4;
		[SerializeField, Range(1, 50)] private float damage = 4;
		[SerializeField, Range(0, 5)] private float fireRate = 2f;
		[SerializeField, Range(0, 35)] private float range = 15;

		public int Cost => cost;
		public int Health => health;
		public float Damage => damage;
		public float FireRate => fireRate;
		public float Range => range;
	}
}
