/*
 * ImageTemplate copies sprite, color, material and the type and fill settings from an
 * ImageTemplateData asset onto the Image on its own object. It does this once in Start and again
 * whenever UpdateImage is called.
 */
namespace UI.Template
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Template to auto adjust common image property
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Image))]
    public class ImageTemplate : MonoBehaviour
    {
        [SerializeField] ImageTemplateData imageTemplateData;

        private void Start()
        {
            UpdateImage();
        }

        /// <summary>
        /// Every value is assigned from the asset, including empty sprite or material slots.
        /// fillCenter matters for sliced or tiled images, while fill method, origin and direction
        /// matter for filled ones.
        /// </summary>
        internal void UpdateImage()
        {
            Image targetImage = GetComponent<Image>();

            // Graphic
            targetImage.sprite = imageTemplateData.Sprite;
            targetImage.color  = imageTemplateData.Color;
            targetImage.material  = imageTemplateData.Material;

            // Image
            targetImage.type     = imageTemplateData.ImageType;
            targetImage.fillCenter = imageTemplateData.FillCenter;
            targetImage.fillClockwise = imageTemplateData.FillClockwise;
            targetImage.fillOrigin = imageTemplateData.FillOrigin;
            targetImage.fillMethod = imageTemplateData.FillMethod;
            targetImage.preserveAspect = imageTemplateData.PreserveAspect;
        }
    }

    /// <summary>
    /// Stores common image property
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Image Template Data")]
    class ImageTemplateData : ScriptableObject
    {
        [SerializeField] Sprite sprite;

        [SerializeField] Material material;

        [SerializeField] Image.Type imageType;

        [SerializeField] bool fillCenter;

        [SerializeField] bool fillClockwise;

        [SerializeField] bool preserveAspect;

        [SerializeField] Image.FillMethod fillMethod;

        /// <summary>
        /// Stored as a plain int to match Image.fillOrigin, whose meaning depends on the chosen
        /// fill method.
        /// </summary>
        [SerializeField] int fillOrigin;

        /// <summary>
        /// Defaults to white because an unset Color is fully transparent black, which would make
        /// images invisible.
        /// </summary>
        [SerializeField] Color color = Color.white;

        public Sprite Sprite => sprite;

        public Material Material => material;

        public Color Color => color;

        public Image.Type ImageType => imageType;

        public bool FillCenter => fillCenter;

        public bool PreserveAspect => preserveAspect;

        public Image.FillMethod FillMethod => fillMethod;

        public bool FillClockwise => fillClockwise;

        public int FillOrigin => fillOrigin;
    }
}
