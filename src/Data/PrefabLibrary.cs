/*
 * Central catalogue of prefabs: enemy character setups grouped by kind, world-builder pieces,
 * tower and obstacle prefabs with their projectiles and range-line template, the audio object and
 * particle effects. The two lookup methods turn an enum value into a prefab. Where a group has
 * several variants they choose one with GetRandomMember, so repeated calls for the same type can
 * return different prefabs.
 */
using Game.Audio;
using Game.Character;
using Game.Gameplay;
using Game.Global;
using UnityEngine;

namespace Game.Data
{
	[CreateAssetMenu(menuName = "Data/PrefabLibrary")]
	public class PrefabLibrary : ScriptableObject
	{
		[Header("Enemies")]
		[SerializeField] private CharacterSetup[] villagers;
		[SerializeField] private CharacterSetup[] adventurers;
		[SerializeField] private CharacterSetup[] elites;
		[SerializeField] private CharacterSetup[] mercenary;
		[SerializeField] private CharacterSetup[] soldiers;
		[SerializeField] private CharacterSetup jester;
		[SerializeField] private CharacterSetup king;
		[SerializeField] private CharacterSetup queen;

		[Header("World Builder")]
		[SerializeField] private GameObject castle;
		[SerializeField] private GameObject[] castleWalls;
		[SerializeField] private GameObject[] groundTiles;
		[SerializeField] private GameObject[] sideBorderTiles;

		[Header("Towers")]
		[SerializeField] private ArcherTower[] archerTowers;
		[SerializeField] private BombTower[] bombTowers;
		[SerializeField] private Blocker[] obstacles;
		[SerializeField] private LineRenderer towerRangeLine;
		[SerializeField] private ProjectilePiercing piercingProjectilePrefab;
		[SerializeField] private ProjectileSplash splashProjectilePrefab;

		[Header("Audio")]
		[SerializeField] private AudioObject audioObjectPrefab;

		[Header("Particles")]
		[SerializeField] private GameObject[] explosions;
		[SerializeField] private GameObject[] splashDamage;

		public GameObject Castle => castle;
		public GameObject[] CastleWalls => castleWalls;

		public GameObject[] GroundTiles => groundTiles;

		public GameObject[] SideBorderTiles => sideBorderTiles;

		public BombTower[] BombTowers => bombTowers;

		public ArcherTower[] ArcherTowers => archerTowers;

		public Blocker[] Obstacles => obstacles;

		public ProjectilePiercing PiercingProjectilePrefab => piercingProjectilePrefab;

		public LineRenderer TowerRangeLine => towerRangeLine;

		public ProjectileSplash SplashProjectilePrefab => splashProjectilePrefab;

		public AudioObject AudioObjectPrefab => audioObjectPrefab;

		/// <summary>
		/// Adventurer, Elite, Mercenary and Soldier pick a variant from their arrays; King, Jester
		/// and Queen each have one fixed prefab; every other type, villagers included, falls
		/// through to the villager array.
		/// </summary>
		public CharacterSetup GetCharacterSetupPrefab(CharacterType type)
		{
			switch (type)
			{
				case CharacterType.Adventurer:
					// GetRandomMember throws on an empty array, so each array should hold at least
					// one prefab.
					return adventurers.GetRandomMember();
				case CharacterType.Elite:
					return elites.GetRandomMember();
				case CharacterType.Mercenary:
					return mercenary.GetRandomMember();
				case CharacterType.Soldier:
					return soldiers.GetRandomMember();
				// Unique characters have a single prefab, so these cases return the same object on
				// every call.
				case CharacterType.King:
					return king;
				case CharacterType.Jester:
					return jester;
				case CharacterType.Queen:
					return queen;
				default:
					return villagers.GetRandomMember();
			}
		}


		/// <summary>
		/// SplashDamage draws from the splash array; all other particle types draw from explosions,
		/// so a new type without its own case shows an explosion.
		/// </summary>
		public GameObject GetParticlePrefab(ParticleType type)
		{
			switch (type)
			{
				case ParticleType.SplashDamage:
					return splashDamage.GetRandomMember();
				default:
					return explosions.GetRandomMember();
			}
		}
	}
}
