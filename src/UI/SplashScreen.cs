/*
 * Main menu that also animates a line renderer as a waving cloth. Init caches the scene camera and
 * wires the start and quit buttons. Activate disables that camera component, parks it at the
 * origin and shows the menu scene, which Deactivate hides again.
 */
namespace Game.UI
{
    using Data;
    using Gameplay;
    using UnityEngine;
    using UnityEngine.UI;

    class SplashScreen : MonoBehaviour, IMenuScreen
    {
        [SerializeField] GameObject   menuScene;
        [SerializeField] AnimationCurve waveMultiplier;
        [SerializeField] LineRenderer cloth;
        [SerializeField] Button       startCampaignButton;
        [SerializeField] Button       quitGameButton;
        GameCamera                    gameCamera;
        GameManager                   gameManager;
        private readonly int clothSegments = 15;

        public void Init(GameManager gameManager)
        {
            this.gameManager = gameManager;
            gameCamera = FindObjectOfType<GameCamera>();
            // The cloth uses a fixed 15 points, matching the clothSegments divisor used in Update.
            cloth.numPositions = clothSegments;
            menuScene.SetActive(false);
            startCampaignButton.onClick.AddListener(OnStartGameClicked);
            quitGameButton.onClick.AddListener(()=>
                                               {
                                                   Application.Quit();
                                               });
        }

        private void OnStartGameClicked()
        {
            gameManager.PlaySfx(SfxType.Button);
            gameManager.StartGame();
        }

        public void Activate()
        {
            gameCamera.enabled = false;
            gameCamera.transform.position = Vector3.zero;
            gameCamera.transform.rotation = Quaternion.identity;
            gameObject.SetActive(true);
            menuScene.SetActive(true);
        }

        private void Update()
        {
            // Point i sits at x = i * lineSegment, with a sine height shifted by PI/15 per point
            // and scaled by the curve at i/15. The spacing pulses as PingPong swings between 0 and
            // 1: at 0.5, each segment is 2.1/15 = 0.14, so point 14 sits at x = 1.96.
            float wavePos = Time.time * 15;
            float lineSegment = (2 + Mathf.PingPong(Time.time, 1) * 0.2f) / clothSegments;
            float rad = Mathf.PI / clothSegments;
            for (int i = 0; i < cloth.numPositions; i++)
            {
                var pos = new Vector3(i * lineSegment, Mathf.Sin(wavePos + rad * i) * waveMultiplier.Evaluate(i /(float) cloth.numPositions));
                cloth.SetPosition(i, pos);
            }
        }

        public void Deactivate()
        {
            menuScene.SetActive(false);
        }
    }
}
