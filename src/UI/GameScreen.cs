/*
 * Runs the in-game HUD. It turns GameManager events into on-screen money, life, alerts and details
 * for the selected building or enemy, and turns button clicks, shortcut keys and mouse clicks into
 * GameManager calls. Init must run once before Activate, because Activate and every handler read
 * the stored gameManager. Each frame, Update redraws the info panel from the current selection,
 * counts down the alert, and then reads mouse and keyboard input. The selection events set and
 * clear selectedBuilding and selectedEnemy, and the building buttons are shown or hidden as that
 * selection and build mode change.
 */
namespace Game.UI
{
    using System;
    using System.Text;
    using Character;
    using Data;
    using Gameplay;
    using Global;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Serialization;
    using UnityEngine.UI;

    public class GameScreen : MonoBehaviour, IMenuScreen
    {
        [SerializeField]               GameObject      buildingScreen;

        [SerializeField]               GameObject      selectLocationScreen;

        [SerializeField]               GameObject      infoPanel;

        [SerializeField]               GameObject      alertPanel;

        [SerializeField]               Button          putArcherTowerButton;

        [SerializeField]               Button          putBombTowerButton;

        [SerializeField]               Button          putObstacleButton;

        [SerializeField]               Button          moveBuildingButton;

        [SerializeField]               Button          upgradeBuildingButton;

        [SerializeField]               Button          demolishBuildingButton;

        [SerializeField]               Button          buildTowerButton;

        [SerializeField]               Button          cancelBuildButton;

        [SerializeField]               Button          startWaveButton;

        [SerializeField]               TextMeshProUGUI moneyText;

        [SerializeField]               TextMeshProUGUI lifeText;

        [SerializeField]               TextMeshProUGUI infoTitle;

        [SerializeField]               TextMeshProUGUI infoContent;

        [SerializeField]               TextMeshProUGUI alertContentText;

        [SerializeField]               TextMeshProUGUI upgradeCostText;

        [SerializeField]               TextMeshProUGUI bombCostText;

        [SerializeField]               TextMeshProUGUI arrowCostText;

        [SerializeField]               TextMeshProUGUI obstacleCostText;

        /// <summary>
        /// Each entry binds a key to one of the buttons. KeyboardInput clicks the button when its
        /// key is pressed, and Init writes the key and label into the entry's text.
        /// </summary>
        [SerializeField]               ShortcutKey[]   shortcutKeys;

        /// <summary>
        /// The building shown in the info panel. It takes precedence over selectedEnemy and is
        /// cleared when it is deselected or destroyed.
        /// </summary>
        BuildingBase                   selectedBuilding;

        EnemyBase                      selectedEnemy;

        /// <summary>
        /// Reused for the info text every frame by resetting its Length, rather than allocating a
        /// new builder on each Update.
        /// </summary>
        private StringBuilder          descStringBuilder = new StringBuilder();

        GameManager                    gameManager;

        /// <summary>
        /// Seconds the alert stays visible. ShowAlert sets it to 3 and UpdateAlertPanel counts it
        /// down, hiding the panel once it reaches zero or below.
        /// </summary>
        float                          alertShownTimer;

        /// <summary>
        /// Stores the manager, subscribes to its events, fills in the price and shortcut labels and
        /// wires the buttons. MenuManager calls it once, before any Activate.
        /// </summary>
        public void Init(GameManager gameManager)
        {
            this.gameManager = gameManager;

            // Handlers are added here and never removed, so calling Init a second time would make
            // every event fire its handler twice.
            gameManager.BuildModeChangedEvent += OnBuildModeChanged;
            gameManager.MoneyUpdatedEvent     += OnMoneyUpdated;
            gameManager.WaveStartedEvent      += OnWaveStarted;
            gameManager.WaveCompletedEvent    += OnWaveCompleted;

            gameManager.BuildingSelectedEvent += OnBuildingSelected;
            gameManager.BuildingDeselectedEvent += OnBuildingDeselected;
            gameManager.BuildingUpgradedEvent += OnBuildingUpgraded;
            gameManager.EnemySelectedEvent    += OnEnemySelected;
            gameManager.EnemyDeselectedEvent  += OnEnemyDeselected;

            gameManager.EnemyKilledEvent      += OnEnemyKilled;
            gameManager.EnemyEscapedEvent     += OnEnemyEscaped;
            gameManager.EnemyEnterCastleEvent += OnEnemyEnterCastle;

            gameManager.BuildingDestroyedEvent += OnBuildingDestroyed;

            // The first upgrade entry is read as the price of building each type, so the labels
            // show what a new archer, bomb or blocker costs.
            GameplaySettings gameplaySettings = ResourcesManager.GameplaySettings;
            arrowCostText.text    = $"Price: {gameplaySettings.GetBuildingData(BuildingType.Archer).Upgrades[0].Cost}";
            bombCostText.text     = $"Price: {gameplaySettings.GetBuildingData(BuildingType.Bomb).Upgrades[0].Cost}";
            obstacleCostText.text = $"Price: {gameplaySettings.GetBuildingData(BuildingType.Blocker).Upgrades[0].Cost}";

            // Each label is the key code cast to a character inside brackets, followed by the
            // entry's button text.
            foreach (ShortcutKey shortcutKey in shortcutKeys)
            {
                shortcutKey.Text.text = $"[{(char)shortcutKey.Code}] {shortcutKey.ButtonText}";
            }

            // Clicks go through the small wrappers below, which play the button sound before
            // forwarding to GameManager. Shortcut keys and mouse clicks reach the same wrappers
            // through onClick.Invoke.
            putArcherTowerButton.onClick.AddListener(BuildArcherTower);
            putBombTowerButton.onClick.AddListener(BuildBombTower);
            putObstacleButton.onClick.AddListener(BuildObstacle);
            upgradeBuildingButton.onClick.AddListener(UpgradeBuilding);
            moveBuildingButton.onClick.AddListener(MoveBuilding);
            demolishBuildingButton.onClick.AddListener(DemolishBuilding);
            buildTowerButton.onClick.AddListener(ConfirmBuildTower);
            cancelBuildButton.onClick.AddListener(CancelBuild);
            startWaveButton.onClick.AddListener(StartFirstWave);
        }

        private void OnWaveCompleted(EnemyWaveData waveData)
        {
            ShowAlert("Wave Completed");
        }

        private void ConfirmBuildTower()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.ConfirmBuildTower();
        }

        private void CancelBuild()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.CancelBuild();
        }

        private void StartFirstWave()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.StartFirstWave();
        }

        private void MoveBuilding()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.MoveBuilding();
        }

        private void DemolishBuilding()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.DemolishBuilding();
        }

        private void UpgradeBuilding()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.UpgradeBuilding();
        }

        private void BuildArcherTower()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.BuildArcherTower();
        }

        private void BuildBombTower()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.BuildBombTower();
        }

        private void BuildObstacle()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.BuildObstacle();
        }

        /// <summary>
        /// The selection is cleared only when the destroyed building is the one being shown, so
        /// UpdateInfoPanel stops reading it.
        /// </summary>
        private void OnBuildingDestroyed(BuildingBase building)
        {
            ShowAlert("Tower has been destroyed!");
            if (building == selectedBuilding)
            {
                selectedBuilding = null;
            }
        }

        /// <summary>
        /// Resets the HUD each time MenuManager shows this screen. The building panel is shown, the
        /// info and alert panels are hidden, and the labels are refreshed from the manager's
        /// current values.
        /// </summary>
        public void Activate()
        {
            HideAll();
            gameObject.SetActive(true);
            buildingScreen.SetActive(true);
            infoPanel.SetActive(false);
            alertPanel.SetActive(false);
            putObstacleButton.gameObject.SetActive(gameManager.SandboxMode);
            lifeText.text = gameManager.Life.ToString();
            // Called directly so the money label is right before the next MoneyUpdatedEvent
            // arrives.
            OnMoneyUpdated(gameManager.Money);

            // The start button stays hidden once a wave is running, the same rule OnWaveStarted
            // applies.
            startWaveButton.gameObject.SetActive(!gameManager.WaveManager.WaveStarted);
            // Move, demolish and upgrade start hidden. OnBuildingSelected shows them again for a
            // manipulable building.
            moveBuildingButton.gameObject.SetActive(false);
            demolishBuildingButton.gameObject.SetActive(false);
            upgradeBuildingButton.gameObject.SetActive(false);
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// Info and alert are refreshed first, then mouse input is read before keyboard input. A
        /// click and a shortcut in the same frame can therefore both fire, with the mouse action
        /// running first.
        /// </summary>
        private void Update()
        {
            UpdateInfoPanel();
            UpdateAlertPanel();
            MouseInput();
            KeyboardInput();
        }

        /// <summary>
        /// The countdown runs only while the timer is positive, and the panel is hidden on the
        /// frame it drops to zero or below. Example: 0.01 seconds left and a deltaTime of 0.016
        /// gives -0.006, so the alert closes that frame and the check then stops running.
        /// </summary>
        private void UpdateAlertPanel()
        {
            if (alertShownTimer > 0)
            {
                alertShownTimer -= Time.deltaTime;
                if (alertShownTimer <= 0)
                {
                    alertPanel.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Rebuilt every frame so health changes show live. A selected building wins over a
        /// selected enemy, and the panel hides when neither is set.
        /// </summary>
        private void UpdateInfoPanel()
        {
            if (selectedBuilding == null)
            {
                if (selectedEnemy == null)
                {
                    infoPanel.SetActive(false);
                }
                else
                {
                    infoPanel.SetActive(true);
                    infoTitle.text = selectedEnemy.CharacterName;
                    descStringBuilder.Length = 0;
                    // Ceil rounds partial health up, so 12.3 of 50 shows as 13/50, and any health
                    // above zero never shows as 0.
                    descStringBuilder.AppendFormat("Health: {0}/{1}", Mathf.Ceil(selectedEnemy.Health), Mathf.Ceil(selectedEnemy.HealthMax));
                    descStringBuilder.AppendLine();
                    descStringBuilder.AppendFormat("Weapon: {0}", selectedEnemy.WeaponName);
                    infoContent.text = descStringBuilder.ToString();
                }
            }
            else
            {
                infoPanel.SetActive(true);
                infoTitle.text = selectedBuilding.BuildingName;
                descStringBuilder.Length = 0;
                // Shows Level plus one, so a Level of 0 reads "Level: 1".
                descStringBuilder.AppendFormat("Level: {0}", selectedBuilding.Level + 1);
                descStringBuilder.AppendLine();
                descStringBuilder.AppendFormat("Health: {0}/{1}", Mathf.Ceil(selectedBuilding.CurrentHealth), Mathf.Ceil(selectedBuilding.Health));
                descStringBuilder.AppendLine();
                descStringBuilder.AppendFormat("Value: {0}", selectedBuilding.Value);
                infoContent.text = descStringBuilder.ToString();
            }
        }

        /// <summary>
        /// Only the first shortcut whose key went down and whose button is active fires, and the
        /// break stops later entries in the same frame. Keys bound to hidden buttons do nothing.
        /// </summary>
        private void KeyboardInput()
        {
            for (int index = 0; index < shortcutKeys.Length; index++)
            {
                ShortcutKey shortcutKey = shortcutKeys[index];
                if (Input.GetKeyDown(shortcutKey.Code))
                {
                    if(shortcutKey.Button.IsActive())
                    {
                        shortcutKey.Button.onClick.Invoke();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Left click confirms and right click cancels, but only while build mode shows those
        /// buttons. If both mouse buttons go down in one frame, only the confirm runs.
        /// </summary>
        private void MouseInput()
        {
            if (Input.GetMouseButtonDown(0) && buildTowerButton.IsActive())
            {
                buildTowerButton.onClick.Invoke();
            }
            else if (Input.GetMouseButtonDown(1) && cancelBuildButton.IsActive())
            {
                cancelBuildButton.onClick.Invoke();
            }
        }

        private void OnEnemySelected(EnemyBase enemy)
        {
            selectedEnemy = enemy;
        }

        /// <summary>
        /// The life label is refreshed only while Life is zero or more. Once Life goes negative,
        /// the label keeps the last non-negative value.
        /// </summary>
        private void OnEnemyEnterCastle(EnemyBase enemy)
        {
            ShowAlert("Enemy just enter the castle");
            if (gameManager.Life >= 0)
            {
                lifeText.text = gameManager.Life.ToString();
            }
        }

        private void OnEnemyKilled(EnemyBase enemy)
        {

        }

        private void OnEnemyEscaped(EnemyBase enemy) { ShowAlert("Enemy just escaped"); }

        /// <summary>
        /// A new alert replaces the previous text and restarts the three-second timer; alerts are
        /// not queued.
        /// </summary>
        private void ShowAlert(string info)
        {
            alertShownTimer = 3;
            alertPanel.SetActive(true);
            alertContentText.text = info;
        }

        /// <summary>
        /// Moves the highlight: the old building's line renderer is turned off before the new
        /// building is stored and its line renderer turned on.
        /// </summary>
        private void OnBuildingSelected(BuildingBase building)
        {
            if (selectedBuilding != null)
            {
                selectedBuilding.ToggleLineRenderer(false);
            }
            selectedBuilding = building;
            // Move and demolish follow CanBeManipulated. Upgrade also needs the manager's
            // CanUpgradeBuilding, and its price label is set even when the button stays hidden.
            moveBuildingButton.gameObject.SetActive(building.CanBeManipulated);
            demolishBuildingButton.gameObject.SetActive(building.CanBeManipulated);
            upgradeBuildingButton.gameObject.SetActive(gameManager.CanUpgradeBuilding() && building.CanBeManipulated);
            upgradeCostText.text = $"Price: {selectedBuilding.UpgradeCost}";
            selectedBuilding.ToggleLineRenderer(true);
        }

        /// <summary>
        /// Recomputes the upgrade button after the level change so it matches CanUpgradeBuilding
        /// for the selected building.
        /// </summary>
        private void OnBuildingUpgraded(BuildingBase building)
        {
            upgradeBuildingButton.gameObject.SetActive(gameManager.CanUpgradeBuilding() && selectedBuilding.CanBeManipulated);
        }

        private void OnEnemyDeselected()
        {
            selectedEnemy = null;
        }

        /// <summary>
        /// The selection is cleared only when it is null or cannot be manipulated, and its line
        /// renderer is switched off. A manipulable building stays selected with its line shown.
        /// </summary>
        private void OnBuildingDeselected()
        {
            if (selectedBuilding == null || !selectedBuilding.CanBeManipulated)
            {
                upgradeBuildingButton.gameObject.SetActive(false);
                moveBuildingButton.gameObject.SetActive(false);
                demolishBuildingButton.gameObject.SetActive(false);
                if (selectedBuilding != null)
                {
                    selectedBuilding.ToggleLineRenderer(false);
                }
                selectedBuilding = null;
            }
            else
            {
                selectedBuilding.ToggleLineRenderer(true);
            }
        }

        private void OnWaveStarted(EnemyWaveData waveData)
        {
            startWaveButton.gameObject.SetActive(false);
        }

        private void OnMoneyUpdated(int amount)
        {
            moneyText.text = $"Zloty {amount}";
        }

        /// <summary>
        /// In build mode, the location screen with its confirm and cancel buttons replaces the
        /// building screen and its put buttons; leaving build mode reverses this. The obstacle
        /// button still needs sandbox mode, and the move button is left as it was.
        /// </summary>
        private void OnBuildModeChanged(bool buildMode)
        {
            HideAll();
            selectLocationScreen.SetActive(buildMode);
            buildTowerButton.gameObject.SetActive(buildMode);
            cancelBuildButton.gameObject.SetActive(buildMode);
            buildingScreen.SetActive(!buildMode);
            putArcherTowerButton.gameObject.SetActive(!buildMode);
            putBombTowerButton.gameObject.SetActive(!buildMode);
            putObstacleButton.gameObject.SetActive(!buildMode && gameManager.SandboxMode);
            upgradeBuildingButton.gameObject.SetActive(!buildMode);
            demolishBuildingButton.gameObject.SetActive(!buildMode);
        }

        private void HideAll()
        {
            buildingScreen.SetActive(false);
            selectLocationScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Entry filled in the Inspector that pairs a key with the button it clicks, the label shown
    /// after the key, and the text component that displays both.
    /// </summary>
    [Serializable]
    class ShortcutKey
    {
        [SerializeField] KeyCode keyCode;
        [SerializeField] string buttonText;
        [SerializeField] Button button;
        [SerializeField] TextMeshProUGUI text;

        public KeyCode Code => keyCode;

        public Button Button => button;

        public TextMeshProUGUI Text => text;

        public string ButtonText => buttonText;
    }
}
