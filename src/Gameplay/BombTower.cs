/*
 * Placed bomb tower that uses the same targeting loop as the archer tower but fires splash
 * projectiles.
 */
using UnityEngine;
using Game.Data;
using Game.Character;

namespace Game.Gameplay
{
	public class BombTower : BuildingBase
	{
		PrefabLibrary prefabLibrary;
		EnemyBase targetEnemy;

		[SerializeField] private Transform firepoint;

		public override void Init(BuildingType type, GameManager gameManager)
		{
			base.Init(type, gameManager);
			prefabLibrary = Global.ResourcesManager.PrefabLibrary;
			InitRangeLine();
		}

		void Update()
		{
			if (!placed)
				return;

			// Out-of-range targets are dropped below, so the next frame searches again through
			// GetEnemyInRange.
			if (targetEnemy == null || targetEnemy.Health <= 0)
				targetEnemy = gameManager.WaveManager.GetEnemyInRange(transform.position, range);
			else if (IsFiring)
			{
				if (Vector3.SqrMagnitude(transform.position - targetEnemy.transform.position) <= range * range)
				{
					ProjectileSplash projectile = Instantiate(prefabLibrary.SplashProjectilePrefab, gameManager.WorldBuilder.DynamicObjectsHolder);
					projectile.transform.position = firepoint.position;
					// The splash projectile receives the enemy's position at the moment of firing,
					// not the enemy itself, so it lands where the enemy was.
					projectile.Init(targetEnemy.transform.position, attack, gameManager);
				}
				else
					targetEnemy = null;
			}
		}
	}
}
