using Game.Character;

namespace Game.Gameplay
{
	/// <summary>
	/// Follows its enemy and damages only that enemy on reaching it.
	/// </summary>
	public class ProjectilePiercing : ProjectileBase
	{
		private EnemyBase targetEnemy;
		private float damage;

		/// <summary>
		/// Starts from the current transform position, so set that first.
		/// </summary>
		public void Init(EnemyBase target, float damage)
		{
			targetEnemy = target;
			this.damage = damage;
			Init(transform.position, target.transform.position);
		}

		protected override void Update()
		{
			// A destroyed enemy compares equal to null, so the arrow flies on to its last position.
			if (targetEnemy != null)
				targetPosition = targetEnemy.transform.position;
			base.Update();
		}

		protected override void ReachTarget()
		{
			if (targetEnemy != null)
				targetEnemy.Damage(damage);
			base.ReachTarget();
		}
	}
}
