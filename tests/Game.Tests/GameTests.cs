/*
 * Drives whole runs of the game through Play's text commands and checks both the text that "look"
 * returns and the state read from GameManager. The commands are clicks on named buttons, mouse
 * positions with presses, keys, axis values and waits. Every test starts a run with Play.Start or
 * Play.Campaign before it calls Play.Run, and each later Run continues from where the last one
 * stopped. Costs, money, dialogue texts and wave data come from the loaded GameplaySettings rather
 * than fixed numbers, so the assertions follow the data files.
 */
using Game.Data;
using Game.Gameplay;
using Game.Global;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Read again on every use, so each test sees the settings of the run it has just started.
        /// </summary>
        static GameplaySettings Settings => ResourcesManager.GameplaySettings;

        [Fact]
        public void MainMenuShowsAndQuitEndsTheRun()
        {
            string output = Play.Start("look", "click Quit", "look");

            Assert.Contains("StartCampaign", output);
            Assert.Contains("Quit", output);
            // Cutting the text at each "Game(Clone)" gives one piece per occurrence of that name.
            // Only one piece may hold StartCampaign, so the menu shows in the first look and not
            // in the one after Quit.
            Assert.Single(output.Split("Game(Clone)"), part => part.Contains("StartCampaign"));
        }

        [Fact]
        public void CampaignTellsItsStoryThenTheTutorialThenShowsTheGame()
        {
            Play.Start();
            Dialogue[] story = Settings.GetCampaignData(0).Story.Dialogues;

            string output = Play.Run("click StartCampaign", "look DialogueScreen");
            Assert.Contains(story[0].Text, output);
            // Starts at 1 because story[0] was already checked right after StartCampaign; each
            // Next must show the following line.
            for (int i = 1; i < story.Length; i++)
                Assert.Contains(story[i].Text, Play.Run("click Next", "look DialogueText"));

            // One Next past the last story line moves on to the first dialogue of the game start
            // tutorial.
            output = Play.Run("click Next", "look DialogueText");
            Assert.Contains(Settings.GameStartTutorial.Dialogues[0].Text, output);

            output = Play.Run("click Skip", "look GameScreen");
            // The money label reads "Zloty " and then the amount, and the castle's life is shown
            // as a bare quoted number.
            Assert.Contains($"\"Zloty {Settings.GetCampaignData(0).StartingMoney}\"", output);
            Assert.Contains($"\"{Settings.GetCampaignData(0).MaxEnemyIntoCastleAllowed}\"", output);
            Assert.Contains("StartWave", output);
        }

        [Fact]
        public void TowerIsBoughtSelectedUpgradedMovedAndDemolished()
        {
            GameManager game = Play.Campaign();
            TowerUpgradeData[] levels = Settings.GetBuildingData(BuildingType.Archer).Upgrades;
            int money = game.Money;

            BuildingBase tower = Play.Build("Archer", 2, 3);
            Assert.NotNull(tower);
            // The subtraction updates the expected money in place, so each later check builds on
            // the one before.
            Assert.Equal(money -= levels[0].Cost, game.Money);
            Assert.Contains($"\"Zloty {money}\"", Play.Run("look Money"));

            // Mouse positions work in tens of tile units: "mouse 20 30" lands on tile (2, 3), and
            // the later "mouse 30 40" moves the tower to (3, 4).
            string info = Play.Run("mouse 20 30", "press 0", "look InfoPanel");
            Assert.Contains("Archer Tower", info);
            Assert.Contains("Level: 1", info);

            // A click on empty ground keeps the tower selected, as its buttons stay.
            Play.Run("mouse 0 0", "press 0", "click Upgrade", "click Skip");
            // One upgrade raises the level from 0 to 1 and charges the cost of levels[1].
            Assert.Equal(1, tower.Level);
            Assert.Equal(money -= levels[1].Cost, game.Money);

            Play.Run("mouse 20 30", "press 0", "click Move", "mouse 30 40", "press 0");
            Assert.Null(game.WorldBuilder.GetBuilding(2, 3));
            Assert.Same(tower, game.WorldBuilder.GetBuilding(3, 4));
            Assert.Equal(1, tower.Level);
            Assert.Equal(money, game.Money);

            // The refund falls with the building's health.
            tower.Damage(tower.Health / 2);
            Play.Run("mouse 30 40", "press 0", "click Demolish");
            Assert.Null(game.WorldBuilder.GetBuilding(3, 4));
            // The refund is half of the last level's cost in integer division (a cost of 75
            // returns 37), not half of everything paid.
            Assert.Equal(money + levels[1].Cost / 2, game.Money);
        }

        [Fact]
        public void RefusedBuildsChangeNothing()
        {
            GameManager game = Play.Campaign();
            Play.Build("Archer", 2, 3);
            int money = game.Money;

            // A taken tile, then a tile outside the grid: the tower stays in hand.
            Play.Run("click Archer", "mouse 20 30", "press 0", "mouse 200 30", "press 0");
            Assert.Contains("Build", Play.Run("look SelectLocationScreen"));
            Play.Run("click Cancel");
            Assert.Equal(money, game.Money);
            // Splitting on the name gives two pieces only when exactly one archer tower exists, so
            // neither refused click built a second one.
            Assert.Equal(2, Play.Run("look DynamicObjectsHolder").Split("ArcherTower(Clone)").Length);

            // A second tower: the placing tutorial is not told again. Then too little money: no
            // build mode.
            Assert.Contains("no active button Skip", Play.Run("click Archer", "mouse 0 10", "press 0", "click Skip"));
            money = game.Money;
            // Guards the step below: without this, a Build button that is inactive for another
            // reason would pass as well.
            Assert.True(money < Settings.GetBuildingData(BuildingType.Archer).Upgrades[0].Cost);
            Assert.Contains("no active button Build", Play.Run("click Archer", "click Build"));
            Assert.Equal(money, game.Money);
        }

        [Fact]
        public void ShortcutKeysPressTheirButtonsAndTheAxisMovesTheCamera()
        {
            Play.Campaign();
            Assert.Contains("\"[a] Archer Tower\"", Play.Run("look Archer"));

            Assert.Contains("Build", Play.Run("key a", "look SelectLocationScreen"));
            // After "key x" the selection screen is gone, so the shortcut had opened it and no
            // other screen replaced it.
            Assert.Contains("no object SelectLocationScreen", Play.Run("key x", "look SelectLocationScreen"));

            Transform camera = Object.FindObjectOfType<GameCamera>().transform;
            float x = camera.position.x;
            Play.Run("axis Horizontal 1", "wait 0.5");
            // 15 units in 0.5 seconds at full axis input means 30 units a second, checked to three
            // decimal places.
            Assert.Equal(x + 15, camera.position.x, 3);
        }

        [Fact]
        public void WaveSpawnsOnFreeFarRowTilesAndIsCompletedWithTax()
        {
            GameManager game = Play.Campaign();
            Play.Build("Archer", 1, 3);
            Play.Build("Archer", 3, 3);
            int money = game.Money;
            EnemyWaveData completed = null;
            int wavesStarted = 0;
            game.WaveCompletedEvent += wave => completed = wave;
            game.WaveStartedEvent += wave => wavesStarted++;

            Play.Run("click StartWave", "click Skip");
            Assert.Equal(1, wavesStarted);
            EnemyWaveData first = Settings.GetCampaignData(0).EnemyWaves[0];
            // Only the first enemy group of the first wave is expected to spawn at the start.
            Assert.Equal(first.Enemies[0].Amount, Play.Enemies.Count);
            foreach (var enemy in Play.Enemies)
            {
                Node node = enemy.transform.position.GetNode();
                // The far row is the top one, y = WorldHeight - 1, and no enemy may stand on a
                // blocked tile there.
                Assert.Equal(game.WorldBuilder.WorldHeight - 1, node.y);
                Assert.False(game.WorldBuilder.Blocked(node));
            }

            // Waits at most 120 seconds of game time, closing any tutorial that opens, until the
            // wave reports that it is complete.
            for (int i = 0; i < 120 && completed == null; i++)
                Play.Run("wait 1", "click Skip");
            Assert.Same(first, completed);
            Assert.Empty(Play.Enemies);
            Assert.True(game.KilledEnemy > 0);
            // Killing the enemies pays nothing here, since the only gain expected is the wave's
            // tax.
            Assert.Equal(money + first.TaxMoneyEarned, game.Money);

            // The half second past DelayBeforeNextWave leaves room for the timer, so the second
            // wave must have begun.
            Play.Run($"wait {first.DelayBeforeNextWave + 0.5f}");
            Assert.Equal(2, wavesStarted);
            Assert.NotEmpty(Play.Enemies);
        }

        [Fact]
        public void KillIsCountedOnce()
        {
            GameManager game = Play.Campaign();
            var enemy = Play.FrozenEnemies()[0];

            // The second kill and the castle entry concern an enemy that is already dead, so both
            // must change nothing.
            game.WaveManager.EnemyKilled(enemy);
            game.WaveManager.EnemyKilled(enemy);
            game.WaveManager.EnemyEnterCastle(enemy);

            Assert.Equal(1, game.KilledEnemy);
            Assert.Equal(Settings.GetCampaignData(0).MaxEnemyIntoCastleAllowed, game.Life);
            Assert.DoesNotContain(enemy, Play.Enemies);
        }

        [Fact]
        public void UndefendedCastleIsLostWhenLifeFallsBelowZero()
        {
            GameManager game = Play.Campaign();
            Play.Run("click StartWave", "click Skip");

            Assert.False(Play.UntilGameEnds());
            // A life of 0 does not end the run; the loss comes only when life drops to -1.
            Assert.Equal(-1, game.Life);
            Assert.Contains(Settings.DefeatTutorial.Dialogues[0].Text, Play.Run("look DialogueText"));
            string result = Play.Run("click Skip", "look ResultScreen");
            Assert.Contains("Defeat", result);
            Assert.Contains("Restart", result);
        }

        [Fact]
        public void CampaignIsPlayedThroughToTheEnding()
        {
            GameManager game = Play.Campaign();
            Play.Build("Archer", 1, 3);
            Play.Build("Archer", 3, 3);
            Play.Run("click StartWave");
            Assert.True(Play.UntilGameEnds());
            Assert.Contains("Next Level", Play.Run("look ResultScreen"));

            Play.Run("click Confirm", "click Skip");
            // Confirm moves on to the second campaign, and the world is rebuilt to that campaign's
            // width.
            Assert.Equal(1, game.CurrentCampaignID);
            Assert.Equal(Settings.GetCampaignData(1).WorldWidth, game.WorldBuilder.WorldWidth);
            Play.Build("Archer", 1, 4);
            Play.Build("Archer", 3, 4);
            Play.Build("Archer", 5, 4);
            Play.Run("click StartWave");
            Assert.True(Play.UntilGameEnds());
            Assert.Contains("Victory", Play.Run("look ResultScreen"));

            Assert.Contains("King", Play.Run("click Confirm", "look EndingScreen"));
            // Confirm on the ending screen leads back to the main menu.
            Assert.Contains("StartCampaign", Play.Run("click Confirm", "look"));
        }
    }
}
