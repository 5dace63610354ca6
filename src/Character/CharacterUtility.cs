/*
 * Instantiates the character prefab registered for a type and tags it with that type. For enemies,
 * it adds the requested enemy behaviour and initialises it with the spawn's level and stats.
 */
using System;

using UnityEngine;

using Game.Gameplay;
using Game.Global;
using Game.Data;

namespace Game.Character {
	public class CharacterUtility
	{
		public static T CreateEnemyCharacter<T>(EnemySpawnData spawnData, GameManager gameManager) where T : EnemyBase
		{
			CharacterSetup character = CreateCharacter(spawnData.Enemy.EnemyType);
			// The behaviour is added at runtime, so Init has to be called here. Init looks up the
			// CharacterSetup that is already on this instance.
			T enemy = character.gameObject.AddComponent<T>();
			enemy.Init(spawnData.Level, spawnData.Enemy, gameManager);
			return enemy;
		}

		public static CharacterSetup CreateCharacter(CharacterType characterType)
		{
			PrefabLibrary prefabLibrary = ResourcesManager.PrefabLibrary;
			CharacterSetup characterSetupPrefab = prefabLibrary.GetCharacterSetupPrefab(characterType);
			CharacterSetup character = UnityEngine.Object.Instantiate(characterSetupPrefab);
			character.CharacterType = characterType;
			return character;
		}

	}
}
