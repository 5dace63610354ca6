using System.Collections.Generic;
using System.IO;
using Game.Character;
using Game.Gameplay;
using UnityEngine;

// The tests share the one engine scene, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as Program.cs does and plays the player's typed commands through the engine.
    /// </summary>
    static class Play
    {
        public static GameManager Game => Object.FindObjectOfType<GameManager>();

        public static string Start(params string[] commands)
        {
            Engine.Reset();
            Object.Instantiate(Resources.Load<GameObject>("Game"));
            return Run(commands);
        }

        public static string Run(params string[] commands)
        {
            var output = new StringWriter();
            Engine.Run(new StringReader(string.Join("\n", commands)), output);
            return output.ToString();
        }

        /// <summary>
        /// From the main menu into a campaign level, its story and first tutorial skipped.
        /// </summary>
        public static GameManager Campaign(int id = 0)
        {
            Start();
            Game.CurrentCampaignID = id;
            Run("click StartCampaign", "click Skip", "click Skip");
            return Game;
        }

        /// <summary>
        /// Puts a building of the button's kind on tile (x, y) with the mouse.
        /// </summary>
        public static BuildingBase Build(string button, int x, int y)
        {
            Run("click " + button, $"mouse {x * 10} {y * 10}", "press 0", "click Skip");
            return Game.WorldBuilder.GetBuilding(x, y);
        }

        public static List<EnemyBase> Enemies => Game.WaveManager.GetEnemiesInRange(Vector3.zero, 1e6f);

        /// <summary>
        /// The first wave's first group, standing still where the test puts them.
        /// </summary>
        public static List<EnemyBase> FrozenEnemies()
        {
            Run("click StartWave", "click Skip");
            List<EnemyBase> enemies = Enemies;
            foreach (EnemyBase enemy in enemies)
                enemy.enabled = false;
            return enemies;
        }

        /// <summary>
        /// Runs the game until the level ends, skipping tutorials; true when it was won.
        /// </summary>
        public static bool UntilGameEnds()
        {
            bool? won = null;
            Game.GameEndedEvent += win => won = win;
            for (int i = 0; i < 300 && won == null; i++)
                Run("click Skip", "wait 1");
            return won.Value;
        }
    }
}
