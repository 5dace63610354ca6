/*
 * Holds one game's money, life, kill counts and selection, and turns mouse input and wave
 * callbacks into state changes plus events for any subscriber. Start finds the sibling
 * WorldBuilder and WaveManager, the camera and the menu. StartGame loads the campaign, resets the
 * counters and sets playing, which Update checks before reading input. Building goes through
 * StartBuild or MoveBuilding into build mode; Update then snaps the held building to the tile
 * under the mouse, and ConfirmBuildTower or CancelBuild leaves that mode. Wave and enemy callbacks
 * adjust money and life, and EndGame acts at most once per game.
 */
using System;
using System.Collections.Generic;
using Game.Audio;
using Game.Character;
using Game.Data;
using Game.Global;
using Game.UI;
using UnityEngine;

namespace Game.Gameplay
{
	/// <summary>
	/// Runs one game at a time: money, life, building and selection, waves' outcome and stories.
	/// Screens listen to its events; nothing else starts the game.
	/// </summary>
	[DisallowMultipleComponent]
	public class GameManager : MonoBehaviour
	{
		[SerializeField] private bool sandboxMode;

		public Action GameStartedEvent;
		public Action<bool> GameEndedEvent;
		public Action GameEndingShowEvent;
		public Action QuitGameEvent;
		public Action<StoryData> GameStoryStartEvent;
		public Action<StoryData> GameStoryEndEvent;
		public Action<bool> BuildModeChangedEvent;
		public Action<int> MoneyUpdatedEvent;
		public Action<EnemyWaveData> WaveStartedEvent;
		public Action<EnemyWaveData> WaveCompletedEvent;
		public Action<BuildingBase> BuildingSelectedEvent;
		public Action BuildingDeselectedEvent;
		public Action<BuildingBase> BuildingUpgradedEvent;
		public Action<BuildingBase> BuildingDestroyedEvent;
		public Action<EnemyBase> EnemySelectedEvent;
		public Action EnemyDeselectedEvent;
		public Action<EnemyBase> EnemyKilledEvent;
		public Action<EnemyBase> EnemyEscapedEvent;
		public Action<EnemyBase> EnemyEnterCastleEvent;

		private AudioManager audioManager;
		private GameCamera gameCamera;
		private GameplaySettings gameplaySettings;
		private CampaignData campaign;
		/// <summary>
		/// Horizontal plane at height zero; mouse rays are intersected with it to find the tile
		/// being pointed at.
		/// </summary>
		private Plane ground = new Plane(Vector3.up, Vector3.zero);
		/// <summary>
		/// Gates Update and EndGame: it is false before StartGame, after a win or loss, and after
		/// quitting.
		/// </summary>
		private bool playing;

		private BuildingBase selectedBuilding;
		private bool buildMode;
		/// <summary>
		/// The building that follows the mouse in build mode: a new one, or a moved one that goes
		/// back to movedFrom on cancel.
		/// </summary>
		private BuildingBase placingBuilding;
		/// <summary>
		/// True for a bought building, so confirming charges its price and cancelling destroys it;
		/// false for a moved one, which is placed for free or returned to movedFrom.
		/// </summary>
		private bool placingNew;
		private Node movedFrom;

		/// <summary>
		/// Each tutorial is told once while the program runs.
		/// </summary>
		private readonly HashSet<StoryData> toldTutorials = new HashSet<StoryData>();

		public WorldBuilder WorldBuilder { get; private set; }
		public WaveManager WaveManager { get; private set; }
		public int Money { get; private set; }
		public int Life { get; private set; }
		public int KilledEnemy { get; private set; }
		public int EscapedEnemy { get; private set; }
		public int CurrentCampaignID { get; set; }
		public bool SandboxMode => sandboxMode;

		/// <summary>
		/// GetComponent means WorldBuilder and WaveManager must sit on this same GameObject;
		/// MenuManager receives this manager last, after the audio manager exists.
		/// </summary>
		private void Start()
		{
			WorldBuilder = GetComponent<WorldBuilder>();
			WaveManager = GetComponent<WaveManager>();
			gameCamera = FindObjectOfType<GameCamera>();
			gameplaySettings = ResourcesManager.GameplaySettings;
			audioManager = new AudioManager();
			audioManager.Init(this);
			FindObjectOfType<MenuManager>().Init(this);
		}

		public void StartGame()
		{
			// The campaign is chosen by CurrentCampaignID, so that must be set before this call;
			// every counter and reference below is reset so a replay starts from scratch.
			campaign = gameplaySettings.GetCampaignData(CurrentCampaignID);
			WorldBuilder.Init(campaign);
			WaveManager.Init(campaign.EnemyWaves);
			Money = campaign.StartingMoney;
			Life = campaign.MaxEnemyIntoCastleAllowed;
			KilledEnemy = EscapedEnemy = 0;
			selectedBuilding = placingBuilding = null;
			buildMode = false;
			playing = true;
			GameStartedEvent?.Invoke();
			TellStory(campaign.Story);
		}

		public void OnGameStoryEnd(StoryData story)
		{
			GameStoryEndEvent?.Invoke(story);
			// Only the campaign's own story leads on to the start tutorial; any other story that
			// ends here, such as a tutorial, chains nothing.
			if (campaign != null && story == campaign.Story)
				TellTutorial(gameplaySettings.GameStartTutorial);
		}

		private void TellStory(StoryData story)
		{
			if (story != null)
				GameStoryStartEvent?.Invoke(story);
		}

		private void TellTutorial(StoryData tutorial)
		{
			// HashSet.Add returns false for a tutorial already told, and the set is never cleared,
			// so a second game skips the tutorials seen in the first.
			if (toldTutorials.Add(tutorial))
				TellStory(tutorial);
		}

		public void StartFirstWave()
		{
			WaveManager.StartFirstWave();
		}

		public void BuildArcherTower()
		{
			StartBuild(BuildingType.Archer, ResourcesManager.PrefabLibrary.ArcherTowers.GetRandomMember());
		}

		public void BuildBombTower()
		{
			StartBuild(BuildingType.Bomb, ResourcesManager.PrefabLibrary.BombTowers.GetRandomMember());
		}

		public void BuildObstacle()
		{
			StartBuild(BuildingType.Blocker, ResourcesManager.PrefabLibrary.Obstacles.GetRandomMember());
		}

		private void StartBuild(BuildingType type, BuildingBase prefab)
		{
			// The level-0 entry of Upgrades is the purchase price; it is only checked here and
			// paid in ConfirmBuildTower, so nothing is spent if placement is cancelled.
			if (Money < gameplaySettings.GetBuildingData(type).Upgrades[0].Cost)
				return;

			placingBuilding = Instantiate(prefab, WorldBuilder.DynamicObjectsHolder);
			placingBuilding.Init(type, this);
			placingNew = true;
			SetBuildMode(true);
		}

		private void SetBuildMode(bool value)
		{
			buildMode = value;
			BuildModeChangedEvent?.Invoke(value);
		}

		/// <summary>
		/// Places the held building on its tile when the tile is free and inside the grid; a new
		/// building is paid for here.
		/// </summary>
		public void ConfirmBuildTower()
		{
			if (!buildMode)
				return;

			// Update has already snapped the position to a tile centre, so this gives the tile
			// under the mouse.
			Node node = placingBuilding.transform.position.GetNode();
			if (WorldBuilder.Blocked(node))
				return;

			placingBuilding.Activate();
			WorldBuilder.Build(node, placingBuilding);
			if (placingNew)
			{
				// The price is looked up again by the building's own type, which is the same entry
				// StartBuild checked.
				Money -= gameplaySettings.GetBuildingData(placingBuilding.BuildingType).Upgrades[0].Cost;
				MoneyUpdatedEvent?.Invoke(Money);
			}
			SetBuildMode(false);
			TellTutorial(gameplaySettings.PlaceBuildingTutorial);
		}

		public void CancelBuild()
		{
			if (!buildMode)
				return;

			if (placingNew)
			{
				Destroy(placingBuilding.gameObject);
			}
			else
			{
				// Undoes MoveBuilding: the building goes back to the centre of its old tile, is
				// reactivated and is registered there again.
				placingBuilding.transform.position = movedFrom.GetWorldPosition();
				placingBuilding.Activate();
				WorldBuilder.Build(movedFrom, placingBuilding);
			}
			SetBuildMode(false);
		}

		/// <summary>
		/// In build mode clicks never select. If the ray misses the ground, the held building stays
		/// where it was.
		/// </summary>
		private void Update()
		{
			if (!playing)
				return;

			Vector3 point;
			if (buildMode)
			{
				if (MouseOnGround(out point))
					placingBuilding.transform.position = point.GetNode().GetWorldPosition();
			}
			else if (Input.GetMouseButtonDown(0) && MouseOnGround(out point))
			{
				Select(point);
			}
		}

		private bool MouseOnGround(out Vector3 point)
		{
			// point is set even when the raycast fails, so callers use it only when this returns
			// true.
			Ray ray = gameCamera.Cam.ScreenPointToRay(Input.mousePosition);
			float enter;
			bool hit = ground.Raycast(ray, out enter);
			point = ray.GetPoint(enter);
			return hit;
		}

		/// <summary>
		/// The building on the clicked tile wins; else the enemy nearest the point within half a
		/// tile.
		/// </summary>
		private void Select(Vector3 point)
		{
			// Example: a manipulable tower is selected and the player clicks empty ground.
			// building is null and kept stays the tower, so the tower is not deselected, yet
			// BuildingDeselectedEvent still fires and the enemy search runs. Clicking another
			// tower deselects the first one.
			BuildingBase building = WorldBuilder.GetBuilding(point.GetNode());
			// As on the game screen, a click on no building keeps a building that can be manipulated.
			BuildingBase kept = building == null && selectedBuilding != null && selectedBuilding.CanBeManipulated ? selectedBuilding : building;
			if (selectedBuilding != null && selectedBuilding != kept)
				selectedBuilding.Deselected();
			selectedBuilding = kept;

			EnemyBase enemy = null;
			if (building != null)
			{
				building.Selected();
				BuildingSelectedEvent?.Invoke(building);
			}
			else
			{
				BuildingDeselectedEvent?.Invoke();
				// The radius is half a tile, for example 0.5 when TileScale is 1, so only an enemy
				// on or near the clicked spot is chosen.
				enemy = WaveManager.GetEnemyInRange(point, WorldBuilder.TileScale * 0.5f);
			}

			if (enemy != null)
				EnemySelectedEvent?.Invoke(enemy);
			else
				EnemyDeselectedEvent?.Invoke();
		}

		public bool CanUpgradeBuilding()
		{
			return selectedBuilding != null && selectedBuilding.CanUpgrade();
		}

		public void UpgradeBuilding()
		{
			// CanUpgradeBuilding is evaluated first, so UpgradeCost is never read when nothing is
			// selected.
			if (!CanUpgradeBuilding() || Money < selectedBuilding.UpgradeCost)
				return;

			// UpgradeCost is read before LevelUp changes the building, so the charge and the
			// deduction use the same value.
			Money -= selectedBuilding.UpgradeCost;
			selectedBuilding.LevelUp();
			MoneyUpdatedEvent?.Invoke(Money);
			BuildingUpgradedEvent?.Invoke(selectedBuilding);
			TellTutorial(gameplaySettings.UpgradeBuildingTutorial);
		}

		/// <summary>
		/// The building leaves its tile and follows the mouse; placing it again is free and keeps
		/// its level.
		/// </summary>
		public void MoveBuilding()
		{
			if (selectedBuilding == null)
				return;

			// The tile is freed before the building is deactivated; the building stays selected
			// and also becomes the held one.
			movedFrom = selectedBuilding.transform.position.GetNode();
			WorldBuilder.Demolish(movedFrom);
			selectedBuilding.Deactivate();
			placingBuilding = selectedBuilding;
			placingNew = false;
			SetBuildMode(true);
		}

		/// <summary>
		/// Refunds the building's current value, which falls with its health.
		/// </summary>
		public void DemolishBuilding()
		{
			if (selectedBuilding == null)
				return;

			// The refund is read before Destroy. Unity defers that destruction to the end of the
			// frame, but selectedBuilding is cleared at once, so later actions cannot target the
			// building.
			Money += selectedBuilding.CurrentValue;
			WorldBuilder.Demolish(selectedBuilding.transform.position.GetNode());
			Destroy(selectedBuilding.gameObject);
			selectedBuilding = null;
			BuildingDeselectedEvent?.Invoke();
			MoneyUpdatedEvent?.Invoke(Money);
		}

		public void OnBuildingDestroyed(BuildingBase building)
		{
			WorldBuilder.Demolish(building.transform.position.GetNode());
			GameObject explosion = Instantiate(ResourcesManager.PrefabLibrary.GetParticlePrefab(ParticleType.Explosion),
				building.transform.position, Quaternion.identity, WorldBuilder.DynamicObjectsHolder);
			// The explosion removes itself after two seconds.
			Destroy(explosion, 2f);
			Destroy(building.gameObject);
			// Clears the selection if it was this building, so upgrade, move and demolish cannot
			// act on a destroyed object.
			if (building == selectedBuilding)
				selectedBuilding = null;
			BuildingDestroyedEvent?.Invoke(building);
			TellTutorial(gameplaySettings.DestroyBuildingTutorial);
		}

		public void OnWaveStarted(EnemyWaveData wave)
		{
			WaveStartedEvent?.Invoke(wave);
			TellTutorial(gameplaySettings.WaveStartedTutorial);
		}

		public void OnWaveCompleted(EnemyWaveData wave, bool lastWave)
		{
			// Tax is paid for every completed wave, including the last one, before the win is
			// declared.
			Money += wave.TaxMoneyEarned;
			MoneyUpdatedEvent?.Invoke(Money);
			WaveCompletedEvent?.Invoke(wave);
			TellTutorial(gameplaySettings.WaveCompletedTutorial);
			if (lastWave)
				EndGame(true);
		}

		public void OnEnemyKilled(EnemyBase enemy)
		{
			KilledEnemy++;
			EnemyKilledEvent?.Invoke(enemy);
		}

		public void OnEnemyEscaped(EnemyBase enemy)
		{
			EscapedEnemy++;
			EnemyEscapedEvent?.Invoke(enemy);
		}

		/// <summary>
		/// Life counts the entries still allowed; the game is lost when it falls below zero.
		/// </summary>
		public void OnEnemyEnterCastle(EnemyBase enemy)
		{
			// Example: MaxEnemyIntoCastleAllowed of 3 sets Life to 3, and the fourth entry brings
			// it to -1, which loses the game. Later entries only lower Life further, because
			// EndGame then returns early.
			Life--;
			EnemyEnterCastleEvent?.Invoke(enemy);
			if (Life < 0)
				EndGame(false);
		}

		private void EndGame(bool win)
		{
			// Blocks a second end, for example the last wave completing after a loss.
			if (!playing)
				return;

			playing = false;
			WaveManager.Stop();
			GameEndedEvent?.Invoke(win);
			if (!win)
				TellTutorial(gameplaySettings.DefeatTutorial);
		}

		public void OnGameShowEnding()
		{
			GameEndingShowEvent?.Invoke();
		}

		public void OnQuitGame()
		{
			// Quitting ends play without raising GameEndedEvent, stops the waves and clears the
			// built world.
			playing = false;
			WaveManager.Stop();
			WorldBuilder.Clear();
			QuitGameEvent?.Invoke();
		}

		public void PlaySfx(SfxType type)
		{
			audioManager.PlayAudio(type);
		}

		public void PlaySfx(Vector3 position, SfxType type)
		{
			audioManager.PlayAudio(position, type);
		}
	}
}
