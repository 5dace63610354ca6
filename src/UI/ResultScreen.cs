/*
 * Shows the end-of-level summary with kill and escape counts and a victory or defeat heading, and
 * makes the confirm button lead to the next level, a restart or the ending. IsWin must be set
 * before Activate, which picks the texts and computes lastLevel from it; OnConfirm then acts on
 * the same two values.
 */
namespace Game.UI
{
    using System.Text;
    using Data;
    using Gameplay;
    using Global;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ResultScreen : MonoBehaviour, IMenuScreen
    {
        [SerializeField] TextMeshProUGUI confirmText;
        [SerializeField] TextMeshProUGUI statsText;
        [SerializeField] TextMeshProUGUI resultText;
        [SerializeField] Button cancelButton;
        [SerializeField] Button confirmButton;

        GameplaySettings gameplaySettings;
        GameManager      gameManager;
        /// <summary>
        /// True when the level just won is the last campaign entry. It is recomputed only on a win,
        /// and OnConfirm reads it only when IsWin is set.
        /// </summary>
        bool             lastLevel;

        StringBuilder resultStringBuilder = new StringBuilder();

        public bool IsWin { get; set; }

        public void Init(GameManager gameManager)
        {
            this.gameManager = gameManager;
            gameplaySettings = ResourcesManager.GameplaySettings;
            confirmButton.onClick.AddListener(OnConfirm);
            cancelButton.onClick.AddListener(QuitGame);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
            resultStringBuilder.Length = 0;
            resultStringBuilder.AppendFormat("Enemy Killed: {0}", gameManager.KilledEnemy);
            resultStringBuilder.AppendLine();
            resultStringBuilder.AppendFormat("Enemy Escaped: {0}", gameManager.EscapedEnemy);
            statsText.text = resultStringBuilder.ToString();
            if (IsWin)
            {
                // With three campaign entries, IDs 0 and 1 lead to "Next Level" and ID 2 counts as
                // the last level.
                lastLevel = gameManager.CurrentCampaignID >= gameplaySettings.CampaignDatas.Length - 1;
                resultText.text = "Victory";
                if (lastLevel)
                {
                    confirmText.text = "Confirm";
                }
                else
                {
                    confirmText.text = "Next Level";
                }
            }
            else
            {
                resultText.text = "Defeat";
                confirmText.text = "Restart";
            }
        }

        private void QuitGame()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.OnQuitGame();
        }

        /// <summary>
        /// A win on the last level shows the ending. Any other win moves to the next campaign ID
        /// before StartGame, and a loss starts the same ID again.
        /// </summary>
        private void OnConfirm()
        {
            gameManager.PlaySfx(SfxType.Button);
            if (IsWin)
            {
                if (lastLevel)
                {
                    gameManager.OnGameShowEnding();
                    return;
                }

                gameManager.CurrentCampaignID++;
            }

            gameManager.StartGame();
        }

        public void Deactivate() { }
    }
}
