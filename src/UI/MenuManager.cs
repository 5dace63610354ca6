/*
 * Switches between the splash, game, result, ending and dialogue screens in response to
 * GameManager events, keeping one screen active at a time. Init sets up every screen with the same
 * manager, hides them all, subscribes to the events and opens the splash screen. Every switch goes
 * through ShowScreen, so the old screen is always deactivated first.
 */
namespace Game.UI
{
    using Data;
    using Gameplay;
    using UnityEngine;
    using UnityEngine.Serialization;

    public class MenuManager : MonoBehaviour
    {
        [SerializeField] SplashScreen splashScreen;
        [SerializeField] GameScreen   gameScreen;
        [SerializeField] ResultScreen resultScreen;
        [SerializeField] EndingScreen endingScreen;
        [SerializeField] DialogueScreen dialogueScreen;

        IMenuScreen activeScreen;

        /// <summary>
        /// The screen to return to when a story ends. Each Show method sets it to its own screen,
        /// and it starts as the game screen. Example: after GameStartedEvent, a story that starts
        /// and then ends comes back to the game screen.
        /// </summary>
        IMenuScreen screenAfterStory;

        public void Init(GameManager gameManager)
        {
            splashScreen.Init(gameManager);
            gameScreen.Init(gameManager);
            resultScreen.Init(gameManager);
            endingScreen.Init(gameManager);
            dialogueScreen.Init(gameManager);
            HideAll();

            gameManager.GameStoryStartEvent += OnShowStoryStartScreen;
            gameManager.GameStoryEndEvent   += OnShowStoryEndScreen;
            gameManager.GameStartedEvent += ShowGameScreen;
            gameManager.GameEndedEvent   += ShowResultScreen;
            gameManager.GameEndingShowEvent   += ShowEndingScreen;
            gameManager.QuitGameEvent    += ShowMainMenu;

            screenAfterStory = gameScreen;
            ShowScreen(splashScreen);
        }

        void OnShowStoryEndScreen(StoryData story)
        {
            ShowScreen(screenAfterStory);
        }

        void OnShowStoryStartScreen(StoryData story)
        {
            dialogueScreen.ActiveStory = story;
            ShowScreen(dialogueScreen);
        }

        void ShowMainMenu()
        {
            screenAfterStory = splashScreen;
            ShowScreen(splashScreen);
        }

        void ShowGameScreen()
        {
            screenAfterStory = gameScreen;
            ShowScreen(gameScreen);
        }

        void ShowEndingScreen()
        {
            screenAfterStory = endingScreen;
            ShowScreen(endingScreen);
        }

        /// <summary>
        /// IsWin is set before ShowScreen because ResultScreen.Activate reads it to choose its
        /// texts.
        /// </summary>
        void ShowResultScreen(bool isWin)
        {
            screenAfterStory = resultScreen;
            resultScreen.IsWin = isWin;
            ShowScreen(resultScreen);
        }

        /// <summary>
        /// Hides every screen object, so the chosen screen's Activate has to turn its own object
        /// back on. The null check covers the first call, when no screen is active yet.
        /// </summary>
        void ShowScreen(IMenuScreen screen)
        {
            activeScreen?.Deactivate();
            HideAll();
            activeScreen = screen;
            activeScreen.Activate();
        }

        private void HideAll()
        {
            splashScreen.gameObject.SetActive(false);
            resultScreen.gameObject.SetActive(false);
            gameScreen.gameObject.SetActive(false);
            endingScreen.gameObject.SetActive(false);
            dialogueScreen.gameObject.SetActive(false);
        }
    }
}
