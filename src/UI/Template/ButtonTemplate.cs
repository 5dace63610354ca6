/*
 * Shared style assets for UI buttons. ButtonTemplate copies the transition, color tint, animation
 * triggers and sprite state from a ButtonTemplateData asset onto the Button on its own object. The
 * copy runs once in Start, and UpdateButton can be called again to reapply the asset.
 */
namespace UI.Template
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Template to auto adjust common button property
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Button))]
    public class ButtonTemplate : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned, since UpdateButton reads every value from it.
        /// </summary>
        [SerializeField] ButtonTemplateData buttonTemplateData;

        private void Start()
        {
            UpdateButton();
        }

        /// <summary>
        /// Overwrites these four Button settings wholesale, so any edits made to them on the
        /// individual button are replaced at Start.
        /// </summary>
        internal void UpdateButton()
        {
            // RequireComponent on the class ensures a Button exists here.
            Button targetButton = GetComponent<Button>();

            // Button
            targetButton.transition = buttonTemplateData.Transition;
            targetButton.colors     = buttonTemplateData.ColorBlock;
            targetButton.animationTriggers = buttonTemplateData.AnimationTriggers;
            targetButton.spriteState = buttonTemplateData.SpriteState;
        }
    }

    /// <summary>
    /// Stores common button property
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Button Template Data")]
    class ButtonTemplateData : ScriptableObject
    {
        /// <summary>
        /// Sprite value used for all graphic property
        /// </summary>
        [SerializeField] Sprite sprite;

        [SerializeField] Material material;

        [SerializeField] Image.Type imageType;

        [SerializeField] bool fillCenter;

        [SerializeField] bool fillClockwise;

        [SerializeField] bool preserveAspect;

        [SerializeField] Image.FillMethod fillMethod;

        [SerializeField] int fillOrigin;

        [SerializeField] Color color;

        /// <summary>
        /// Selects which of the blocks below the Button uses: color tint, sprite swap, animation or
        /// none.
        /// </summary>
        [SerializeField] Selectable.Transition transition;

        [SerializeField]
        [Header("Color Tint")]
        ColorBlock colorBlock;

        [SerializeField]
        [Header("Animation triggers")]
        AnimationTriggers animationTriggers;

        [SerializeField]
        [Header("Sprite state")]
        SpriteState spriteState;

        public Sprite Sprite => sprite;

        public Material Material => material;

        public Selectable.Transition Transition => transition;

        public ColorBlock ColorBlock => colorBlock;

        public AnimationTriggers AnimationTriggers => animationTriggers;

        public SpriteState SpriteState => spriteState;

        public Color Color => color;

        public Image.Type ImageType => imageType;

        public bool FillCenter => fillCenter;

        public bool PreserveAspect => preserveAspect;

        public Image.FillMethod FillMethod => fillMethod;

        public bool FillClockwise => fillClockwise;

        public int FillOrigin => fillOrigin;
    }
}
