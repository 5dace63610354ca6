/*
 * Placed archer tower: each frame it keeps a target from the wave manager and, on each fire tick
 * while that target stays in range, spawns a piercing projectile aimed at the enemy.
 */
using UnityEngine;
using Game.Data;
using Game.Character;

namespace Game.Gameplay
{
	public class ArcherTower : BuildingBase
	{
		PrefabLibrary prefabLibrary;
		EnemyBase targetEnemy;

		[SerializeField] private Transform firePoint;

		public override void Init(BuildingType type, GameManager gameManager)
		{
			base.Init(type, gameManager);
			prefabLibrary = Global.ResourcesManager.PrefabLibrary;
			InitRangeLine();
		}

		private void Update()
		{
			if (!placed)
				return;

			// A dead or missing target is replaced this frame without firing, and the fire timer
			// only advances while a target is held.
			if (targetEnemy == null || targetEnemy.Health <= 0)
				targetEnemy = gameManager.WaveManager.GetEnemyInRange(transform.position, range);
			else if (IsFiring)
			{
				// Squared distance avoids a square root; range follows the current level.
				if (Vector3.SqrMagnitude(transform.position - targetEnemy.transform.position) <= range * range)
				{
					ProjectilePiercing projectile = Instantiate(prefabLibrary.PiercingProjectilePrefab, gameManager.WorldBuilder.DynamicObjectsHolder);
					projectile.transform.position = firePoint.position;
					projectile.Init(targetEnemy, attack);
				}
				else
					targetEnemy = null;
			}
		}
	}
}
