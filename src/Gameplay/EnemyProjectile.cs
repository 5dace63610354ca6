/*
 * An enemy shot that flies to a building's position at launch and, on arrival, damages that
 * building unless it has been destroyed in the meantime.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public class EnemyProjectile : ProjectileBase
	{
		private BuildingBase targetBuilding;
		private float damage;

		public void Init(Vector3 start, BuildingBase target, float damage)
		{
			this.damage = damage;
			targetBuilding = target;
			Init(start, target.transform.position);
		}

		protected override void ReachTarget()
		{
			if (targetBuilding != null)
				targetBuilding.Damage(damage);
			base.ReachTarget();
		}
	}
}
