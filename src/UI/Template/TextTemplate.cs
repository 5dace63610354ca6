/*
 * TextTemplate restyles the TextMeshProUGUI on its own object from a TextTemplateData asset in
 * Start, and UpdateText can reapply the asset later.
 */
namespace Game.UI.Template
{
    using TMPro;
    using UnityEngine;

    public class TextTemplate : MonoBehaviour
    {
        /// <summary>
        /// Data used as reference to modified all Text components
        /// </summary>
        [SerializeField] TextTemplateData textTemplateData;

        private void Start()
        {
            UpdateText();
        }

        /// <summary>
        /// Expects a TextMeshProUGUI on the same object, since GetComponent returns null when there
        /// is none.
        /// </summary>
        internal void UpdateText()
        {
            TextMeshProUGUI targetText = GetComponent<TextMeshProUGUI>();

            // Font Data is optional
            if (textTemplateData.Font != null)
            {
                targetText.font                  = textTemplateData.Font;
            }

            // Graphic
            targetText.fontSize               = textTemplateData.Size;
            targetText.fontSizeMin  = textTemplateData.SizeMin ;
            targetText.fontSizeMax  = textTemplateData.SizeMax ;
            targetText.enableAutoSizing = textTemplateData.EnableAutoSizing;
            targetText.color                 = textTemplateData.Color;
            targetText.fontSharedMaterial      = textTemplateData.Material;
            targetText.fontStyle              = textTemplateData.FontStyle;
        }
    }

    /// <summary>
    /// Stores common text property
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Text Template Data")]
    class TextTemplateData : ScriptableObject
    {
        [SerializeField] TMP_FontAsset font;

        [SerializeField] float size;

        [SerializeField] float sizeMin;

        [SerializeField] float sizeMax;

        [SerializeField] bool enableAutoSizing;

        /// <summary>
        /// Defaults to white because an unset Color is fully transparent, which would hide the
        /// text.
        /// </summary>
        [SerializeField] Color color = Color.white;

        [SerializeField] Material material;

        [SerializeField] FontStyles fontStyle;

        public TMP_FontAsset Font => font;

        public float Size => size;

        public float SizeMin => sizeMin;

        public float SizeMax => sizeMax;

        public bool EnableAutoSizing => enableAutoSizing;

        public Color Color => color;

        public Material Material => material;

        public FontStyles FontStyle => fontStyle;
    }
}
