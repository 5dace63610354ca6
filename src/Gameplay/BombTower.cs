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

		float rangeSqrt;

		public override void Init(BuildingType type, GameManager gameManager)
		{
			base.Init(type, gameManager);
			prefabLibrary = Global.ResourcesManager.PrefabLibrary;
			InitRangeLine();
			// Keeps the range from before activation; upgrades do not refresh it.
			rangeSqrt = range * range;
		}

		void Update()
		{
			if (!placed)
				return;

			if (targetEnemy == null || targetEnemy.Health <= 0)
				targetEnemy = gameManager.WaveManager.GetEnemyInRange(transform.position, range);
			else if (IsFiring)
			{
				if (Vector3.SqrMagnitude(transform.position - targetEnemy.transform.position) <= rangeSqrt)
				{
					ProjectileSplash projectile = Instantiate(prefabLibrary.SplashProjectilePrefab, gameManager.WorldBuilder.DynamicObjectsHolder);
					projectile.transform.position = firepoint.position;
					// Aimed at the enemy's position at fire time, not at the enemy itself, so a
					// moving enemy can step out of the splash.
					projectile.Init(targetEnemy.transform.position, attack, gameManager);
				}
				else
					targetEnemy = null;
			}
		}
	}
}
