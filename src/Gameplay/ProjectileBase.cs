using UnityEngine;

namespace Game.Gameplay
{
	/// <summary>
	/// Flies straight to targetPosition at a fixed speed, runs ReachTarget there and is destroyed.
	/// </summary>
	public class ProjectileBase : MonoBehaviour
	{
		[SerializeField] private float speed = 60;
		protected Vector3 targetPosition;

		public void Init(Vector3 start, Vector3 target)
		{
			transform.position = start;
			targetPosition = target;
		}

		protected virtual void Update()
		{
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
			if (transform.position == targetPosition)
				ReachTarget();
		}

		protected virtual void ReachTarget()
		{
			Destroy(gameObject);
		}
	}
}
