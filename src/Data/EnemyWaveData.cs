/*
 * One enemy wave: its spawn groups, the tax money earned (0 to 40) and a delay before the next
 * wave. Each group names an enemy stats asset, a level in 0 to 1, a count of 1 to 100 (3 by
 * default) and a delay of up to 5 before the next group.
 */
using UnityEngine;

namespace Game.Data
{
	[CreateAssetMenu(menuName = "Data/Enemy Wave Data")]
	public class EnemyWaveData : ScriptableObject
	{
		[SerializeField, HideInInspector] private EnemySpawnData[] enemies;
		[SerializeField, Range(0, 40)] private int taxMoneyEarned;
		[SerializeField] private float delayBeforeNextWave;

		public EnemySpawnData[] Enemies => enemies;

		public float DelayBeforeNextWave => delayBeforeNextWave;

		public int TaxMoneyEarned => taxMoneyEarned;
	}

	[System.Serializable]
	public class EnemySpawnData
	{
		[SerializeField] private EnemyStatsData enemy;
		[SerializeField, Range(0, 1)] private float level;
		[SerializeField, Range(0, 5)] private float delayUntilNextGroup;
		[SerializeField, Range(1, 100)] private int amount = 3;

		public EnemyStatsData Enemy => enemy;
		public float Level => level;

		public float DelayUntilNextGroup => delayUntilNextGroup;

		public int Amount => amount;
	}
}
