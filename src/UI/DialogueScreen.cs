/*
 * Plays the active story's dialogue lines one at a time, showing the speaker's model, name and
 * text. It hands control back to GameManager when the lines run out or the player skips. Init
 * wires the buttons once, Activate restarts from the first line, and Deactivate destroys every
 * model created while the screen was up.
 */
using System.Collections.Generic;
using Game.Character;
using Game.Data;
using Game.Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Game.UI
{
    class DialogueScreen : MonoBehaviour, IMenuScreen
    {

        [SerializeField]
        private Transform characterPosition;
        [SerializeField]
        private TextMeshProUGUI dialogueText;
        [SerializeField]
        private TextMeshProUGUI characterNameText;
        [SerializeField]
        private Button skipButton;
        [SerializeField]
        private Button nextDialogueButton;
        private GameManager gameManager;
        private List<CharacterSetup> createdCharacters = new List<CharacterSetup>();
        /// <summary>
        /// Index of the next line to show, not the one currently on screen.
        /// </summary>
        private int currentDialogueIndex;

        public StoryData ActiveStory { get; set; }

        public void Init(GameManager gameManager)
        {
            this.gameManager = gameManager;

            nextDialogueButton.onClick.AddListener(NextDialogue);
            skipButton.onClick.AddListener(SkipDialogue);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
            currentDialogueIndex = 0;
            NextDialogue();
        }

        void SkipDialogue()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.OnGameStoryEnd(ActiveStory);
        }

        void NextDialogue()
        {
            gameManager.PlaySfx(SfxType.Button);
            if (currentDialogueIndex >= ActiveStory.Dialogues.Length)
            {
                gameManager.OnGameStoryEnd(ActiveStory);
            }
            else
            {
                var currentDialogue = ActiveStory.Dialogues[currentDialogueIndex];
                var character = ShowCharacter(currentDialogue.Character);
                // The animation enum's numeric value drives the animator's OverrideAnim parameter.
                character.Animator.SetInteger("OverrideAnim", (int)currentDialogue.Animation);
                characterNameText.text = currentDialogue.Character.ToString();
                dialogueText.text = currentDialogue.Text;
                currentDialogueIndex++;
            }
        }

        public void Deactivate()
        {
            for (int i = 0; i < createdCharacters.Count; i++)
            {
                Destroy(createdCharacters[i].gameObject);
            }

            createdCharacters.Clear();
        }

        /// <summary>
        /// Keeps one model per character type. The speaker is shown and every other cached model
        /// hidden. A new model is created only the first time a type speaks, with shadows off,
        /// parented without keeping its world position.
        /// </summary>
        CharacterSetup ShowCharacter(CharacterType characterType)
        {
            CharacterSetup result = null;

            for (int i = 0; i < createdCharacters.Count; i++)
            {
                CharacterSetup itrCharacter = createdCharacters[i];

                if (itrCharacter.CharacterType == characterType)
                {
                    result = itrCharacter;
                    result.gameObject.SetActive(true);
                }
                else
                {
                    itrCharacter.gameObject.SetActive(false);
                }
            }

            if (result == null)
            {
                result = CharacterUtility.CreateCharacter(characterType);
                result.GetComponentInChildren<SkinnedMeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
                result.transform.SetParent(characterPosition, false);
                createdCharacters.Add(result);
    
            }
            // Reset on every call so a reused model sits exactly at the anchor.
            result.transform.localPosition = Vector3.zero;
            result.transform.localRotation = Quaternion.identity;
            return result;
        }


    }
}
