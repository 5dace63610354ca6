/*
 * Holds inspector-set references for a character (display name, animator and the hand transform
 * where weapons are parented), plus a type assigned at runtime.
 */
using UnityEngine;

namespace Game.Character {
    [DisallowMultipleComponent]
    public class CharacterSetup : MonoBehaviour
    {
        [SerializeField]
        private string characterName;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Transform hand;

        public Transform Hand
        {
            get { return hand; }
        }

        /// <summary>
        /// This is not serialized; CharacterUtility.CreateCharacter sets it right after
        /// instantiating the prefab.
        /// </summary>
        public CharacterType CharacterType
        {
            get; set;
        }

        public Animator Animator
        {
            get { return animator; }
        }

        public string CharacterName
        {
            get { return characterName; }
        }

    }
}
