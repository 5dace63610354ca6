using UnityEngine;

namespace Game.Data
{
	[CreateAssetMenu(menuName = "Data/Campaign Data")]
	public class CampaignData : ScriptableObject
	{
		[SerializeField] private StoryData story;

		[SerializeField, HideInInspector] private EnemyWaveData[] enemyWaves;
		[SerializeField, HideInInspector] private bool[] levelLayout;

		/// <summary>
		/// Enemies the castle can take: GameManager starts Life at this value, and the game is lost
		/// when Life falls below zero.
		/// </summary>
		[SerializeField] private int maxEnemyIntoCastleAllowed = 4;
		[SerializeField] private int startingMoney = 100;
		[SerializeField, Range(1, 100)] private int worldWidth = 5;
		[SerializeField, Range(5, 100)] private int worldHeight = 10;

		public int MaxEnemyIntoCastleAllowed => maxEnemyIntoCastleAllowed;

		public int StartingMoney => startingMoney;

		public EnemyWaveData[] EnemyWaves => enemyWaves;

		public int WorldWidth => worldWidth;

		public int WorldHeight => worldHeight;

		public StoryData Story => story;

		/// <summary>
		/// Column-major layout: the flag for (x, y) sits at x * worldHeight + y, so with
		/// worldHeight 10, (2, 3) reads index 23. The array must hold worldWidth * worldHeight
		/// entries.
		/// </summary>
		public bool IsLevelObstacle(int x, int y) => levelLayout[x * worldHeight + y];
	}
}
