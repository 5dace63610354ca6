/*
 * Shared state and behaviour of all buildings: health, level, value and combat stats loaded from
 * upgrade data, a range outline, and a fire timer for subclasses. Init must run first to set the
 * type and the manager. Activate then pulls the BuildingData for that type, applies level 0 and
 * marks the building placed, which the towers' Update checks before acting. LevelUp reapplies
 * stats for the next level, and Damage reports destruction to the GameManager.
 */
using UnityEngine;
using Game.Data;

namespace Game.Gameplay
{
	[DisallowMultipleComponent]
	public abstract class BuildingBase : MonoBehaviour
	{
		protected BuildingType buildingType;
		protected GameManager gameManager;
		[SerializeField] private string buildingName;
		private TowerUpgradeData[] upgrades;

		private LineRenderer rangeLineRenderer;

		private int level;
		private float health;
		private float currentHealth;

		private int upgradeCost;
		private int value;
		private bool sandboxOnly;
		public bool CanBeDamaged { get; private set; }

		private float fireTimer;

		protected bool placed;
		protected float attack = 15;
		private float fireRate = 1f;
		protected float range = 20;

		/// <summary>
		/// The early return makes destruction fire only once: later hits on a building already at 0
		/// health do nothing.
		/// </summary>
		public void Damage(float attack)
		{
			if (currentHealth <= 0)
				return;
			gameManager.PlaySfx(transform.position, SfxType.WeaponImpact);
			currentHealth -= attack;
			if (currentHealth <= 0)
			{
				currentHealth = 0;
				gameManager.PlaySfx(transform.position, SfxType.Explosion);
				gameManager.OnBuildingDestroyed(this);
			}
		}

		protected void InitRangeLine()
		{
			rangeLineRenderer = Instantiate(Global.ResourcesManager.PrefabLibrary.TowerRangeLine, transform, false);
			rangeLineRenderer.enabled = false;
		}

		protected void UpdateRangeLine()
		{
			// A positive range draws a 20-segment circle of that radius, whose 21st point repeats
			// angle 2π to close it; a zero range draws a closed 10 by 10 square instead.
			if (range > Mathf.Epsilon)
			{
				const int vertexCount = 20;
				const float PIx2 = 2 * Mathf.PI;
				float vectorFrac = PIx2 / vertexCount;

				rangeLineRenderer.numPositions = vertexCount + 1;

				for (int i = 0; i <= vertexCount; i++)
				{
					float x = i * vectorFrac;
					rangeLineRenderer.SetPosition(i, new Vector3(Mathf.Cos(x) * range, 0.5f, Mathf.Sin(x) * range));
				}
			}
			else
			{
				rangeLineRenderer.numPositions = 5;
				rangeLineRenderer.SetPosition(0, new Vector3(-5f, 0.5f, -5f));
				rangeLineRenderer.SetPosition(1, new Vector3(5f, 0.5f, -5f));
				rangeLineRenderer.SetPosition(2, new Vector3(5f, 0.5f, 5f));
				rangeLineRenderer.SetPosition(3, new Vector3(-5f, 0.5f, 5f));
				rangeLineRenderer.SetPosition(4, new Vector3(-5f, 0.5f, -5f));
			}
		}

		public virtual void Init(BuildingType type, GameManager gameManager)
		{
			buildingType = type;
			this.gameManager = gameManager;
		}

		/// <summary>
		/// At the last index nothing happens: no sound plays and no stats change.
		/// </summary>
		public void LevelUp()
		{
			if (level < upgrades.Length - 1)
			{
				level++;
				gameManager.PlaySfx(transform.position, SfxType.BuildingUpgraded);
				UpdateStats();
			}
		}

		public bool CanUpgrade() => level < upgrades.Length - 1;

		private void UpdateStats()
		{
			TowerUpgradeData data = upgrades[level];

			value = data.Cost;
			// The Health setter also refills current health, so an upgrade fully restores a
			// damaged building.
			Health = data.Health;
			fireRate = data.FireRate;
			attack = data.Damage;
			range = data.Range;

			// At the last level upgradeCost is left as it was.
			if (CanUpgrade())
				upgradeCost = upgrades[level + 1].Cost;
			if (rangeLineRenderer != null)
				UpdateRangeLine();
		}

		public void Activate()
		{
			BuildingData data = Global.ResourcesManager.GameplaySettings.GetBuildingData(buildingType);
			upgrades = data.Upgrades;
			CanBeDamaged = data.CanBeDamaged;
			sandboxOnly = data.SandBoxOnly;

			UpdateStats();
			placed = true;
		}

		public void Deactivate()
		{
			gameManager.PlaySfx(transform.position, SfxType.BuildingMoved);
			placed = false;
			Deselected();
		}

		public void Deselected()
		{

		}

		public void Selected()
		{
		}

		public void ToggleLineRenderer(bool show)
		{
			if (rangeLineRenderer != null)
				rangeLineRenderer.enabled = show;
		}

		public float CurrentHealth => currentHealth;

		public int Value
		{
			get => value;
			set => this.value = value;
		}

		/// <summary>
		/// Value scaled by the remaining health: a value of 10 at 5 of 20 health gives 2.5,
		/// truncated to 2.
		/// </summary>
		public int CurrentValue => (int)(value * currentHealth / health);

		public float Health
		{
			get => health;
			set => health = currentHealth = value;
		}

		public string BuildingName => buildingName;

		protected bool IsFiring
		{
			get
			{
				// Reading this property advances the timer, so read it once per frame; with
				// fireRate 2 it returns true once the timer passes 2 seconds.
				fireTimer += Time.deltaTime;
				if (fireTimer > fireRate)
				{
					fireTimer = 0;
					return true;
				}
				return false;
			}
		}

		public int Level => level;

		public int UpgradeCost => upgradeCost;

		public bool Placed => placed;

		public BuildingType BuildingType => buildingType;

		public bool CanBeManipulated => !sandboxOnly || gameManager.SandboxMode;
	}
}
