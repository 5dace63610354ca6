/*
 * Shows the closing scene: a dancing King model at a fixed anchor and a button that ends the game
 * through GameManager.
 */
using Game.Character;
using Game.Data;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Game.UI
{
    class EndingScreen : MonoBehaviour, IMenuScreen
    {
        [SerializeField]
        private Transform characterPosition;
        [SerializeField]
        private Button confirmButton;

        private GameManager gameManager;
        private CharacterSetup endingCharacter;

        public void Init(GameManager gameManager)
        {
            this.gameManager = gameManager;
            confirmButton.onClick.AddListener(OnQuitGame);
        }

        void OnQuitGame()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.OnQuitGame();
        }

        public void Activate()
        {
            gameObject.SetActive(true);

            // The King is built only when none exists. Deactivate destroys it, and Unity compares
            // a destroyed object as equal to null, so the next Activate builds a new one.
            if(endingCharacter == null)
            {
                endingCharacter = CharacterUtility.CreateCharacter(CharacterType.King);
                // King_Dance is set once at creation through the OverrideAnim parameter, the same
                // parameter the dialogue screen drives.
                endingCharacter.Animator.SetInteger("OverrideAnim", (int)CharacterAnimation.King_Dance);
                endingCharacter.GetComponentInChildren<SkinnedMeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
                endingCharacter.transform.SetParent(characterPosition, false);
                endingCharacter.transform.localPosition = Vector3.zero;
                endingCharacter.transform.localRotation = Quaternion.identity;
            }

        }

        public void Deactivate()
        {
            if(endingCharacter != null)
            {
                Destroy(endingCharacter.gameObject);
            }
        }
    }
}
