using System.Collections.Generic;
using Game.Character;
using Game.Data;
using Game.Global;
using UnityEngine;

namespace Game.Gameplay
{
	/// <summary>
	/// Sends the campaign's waves group by group from the far row and keeps the living enemies.
	/// </summary>
	[DisallowMultipleComponent]
	public class WaveManager : MonoBehaviour
	{
		private readonly List<EnemyBase> livingEnemies = new List<EnemyBase>();
		private GameManager gameManager;
		private EnemyWaveData[] waves;
		private int waveIndex;
		private int groupIndex;
		private bool waveCompleted;
		private bool running;

		/// <summary>
		/// Seconds until the next group, or after a completed wave until the next wave.
		/// </summary>
		private float timer;

		public bool WaveStarted { get; private set; }

		/// <summary>
		/// Forgets the enemies of an earlier game; no wave runs until StartFirstWave.
		/// </summary>
		public void Init(EnemyWaveData[] enemyWaves)
		{
			gameManager = GetComponent<GameManager>();
			foreach (EnemyBase enemy in livingEnemies)
				gameManager.WorldBuilder.MapUpdatedEvent -= enemy.OnMapUpdated;
			livingEnemies.Clear();
			waves = enemyWaves;
			running = false;
			WaveStarted = false;
		}

		public void StartFirstWave()
		{
			StartWave(0);
		}

		private void StartWave(int index)
		{
			waveIndex = index;
			groupIndex = 0;
			timer = 0;
			waveCompleted = false;
			running = true;
			WaveStarted = true;
			gameManager.OnWaveStarted(waves[index]);
		}

		/// <summary>
		/// No more enemies come; those on the map stay.
		/// </summary>
		public void Stop()
		{
			running = false;
		}

		private void Update()
		{
			if (!running)
				return;

			timer -= Time.deltaTime;
			if (timer > 0)
				return;

			EnemyWaveData wave = waves[waveIndex];
			if (groupIndex < wave.Enemies.Length)
			{
				EnemySpawnData group = wave.Enemies[groupIndex++];
				SpawnGroup(group);
				timer = group.DelayUntilNextGroup;
			}
			else if (waveCompleted)
			{
				StartWave(waveIndex + 1);
			}
			else if (livingEnemies.Count == 0)
			{
				waveCompleted = true;
				timer = wave.DelayBeforeNextWave;
				bool lastWave = waveIndex == waves.Length - 1;
				running = !lastWave;
				gameManager.OnWaveCompleted(wave, lastWave);
			}
		}

		/// <summary>
		/// Each enemy of the group stands on a random free tile of the far row.
		/// </summary>
		private void SpawnGroup(EnemySpawnData group)
		{
			WorldBuilder worldBuilder = gameManager.WorldBuilder;
			int farRow = worldBuilder.WorldHeight - 1;
			List<Node> freeTiles = new List<Node>();
			for (int x = 0; x < worldBuilder.WorldWidth; x++)
			{
				if (!worldBuilder.Blocked(x, farRow))
					freeTiles.Add(new Node(x, farRow));
			}

			if (freeTiles.Count == 0)
				return;

			for (int i = 0; i < group.Amount; i++)
			{
				Grunt enemy = CharacterUtility.CreateEnemyCharacter<Grunt>(group, gameManager);
				enemy.transform.SetParent(worldBuilder.DynamicObjectsHolder, false);
				enemy.transform.position = freeTiles.GetRandomMember().GetWorldPosition();
				worldBuilder.MapUpdatedEvent += enemy.OnMapUpdated;
				livingEnemies.Add(enemy);
			}
		}

		/// <summary>
		/// The nearest living enemy within range, or null.
		/// </summary>
		public EnemyBase GetEnemyInRange(Vector3 position, float range)
		{
			EnemyBase nearest = null;
			float nearestDistance = range;
			foreach (EnemyBase enemy in GetEnemiesInRange(position, range))
			{
				float distance = Vector3.Distance(position, enemy.transform.position);
				if (distance <= nearestDistance)
				{
					nearest = enemy;
					nearestDistance = distance;
				}
			}
			return nearest;
		}

		public List<EnemyBase> GetEnemiesInRange(Vector3 position, float range)
		{
			return livingEnemies.FindAll(enemy =>
				enemy.Health > 0 && Vector3.Distance(position, enemy.transform.position) <= range);
		}

		public void EnemyKilled(EnemyBase enemy)
		{
			if (Remove(enemy))
				gameManager.OnEnemyKilled(enemy);
		}

		public void EnemyEscaped(EnemyBase enemy)
		{
			if (Remove(enemy))
				gameManager.OnEnemyEscaped(enemy);
		}

		public void EnemyEnterCastle(EnemyBase enemy)
		{
			if (Remove(enemy))
				gameManager.OnEnemyEnterCastle(enemy);
		}

		/// <summary>
		/// False when the enemy was already taken out, so each one is reported once.
		/// </summary>
		private bool Remove(EnemyBase enemy)
		{
			if (!livingEnemies.Remove(enemy))
				return false;

			gameManager.WorldBuilder.MapUpdatedEvent -= enemy.OnMapUpdated;
			Destroy(enemy.gameObject);
			return true;
		}
	}
}
