using UnityEngine;
using Game.Character;

namespace Game.Gameplay
{
	/// <summary>
	/// Flies to a fixed point and damages every living enemy within splashRadius of it.
	/// </summary>
	public class ProjectileSplash : ProjectileBase
	{
		[SerializeField] private float splashRadius = 10;
		private float damage;
		private GameManager gameManager;

		/// <summary>
		/// Starts from the current transform position, so set that first.
		/// </summary>
		public void Init(Vector3 target, float damage, GameManager gameManager)
		{
			this.damage = damage;
			this.gameManager = gameManager;
			Init(transform.position, target);
		}

		protected override void ReachTarget()
		{
			foreach (EnemyBase enemy in gameManager.WaveManager.GetEnemiesInRange(targetPosition, splashRadius))
				enemy.Damage(damage);

			GameObject particle = Instantiate(Global.ResourcesManager.PrefabLibrary.GetParticlePrefab(ParticleType.SplashDamage), targetPosition, Quaternion.identity, gameManager.WorldBuilder.DynamicObjectsHolder);
			Destroy(particle, 2f);
			base.ReachTarget();
		}
	}
}
