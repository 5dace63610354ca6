/*
 * Each test starts a campaign through Play, arranges towers, enemies or the selection, drives
 * input with Play.Run commands and then checks scene state.
 */
using Game.Data;
using Game.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SlipTests
    {
        [Fact]
        public void HitSoundStandsWhereTheHitWas()
        {
            Play.Campaign();
            var enemy = Play.FrozenEnemies()[0];
            // Putting the enemy at a known spot lets the assertion match the sound object's
            // printed position, (30, 0, 50).
            enemy.transform.position = new Vector3(30, 0, 50);

            enemy.Damage(1);

            Assert.Contains("AudioObject(Clone) (30, 0, 50)", Play.Run("look DynamicObjectsHolder"));
        }

        [Theory]
        [InlineData("Archer")]
        [InlineData("Bomb")]
        public void UpgradedTowerFiresAtItsFullRange(string button)
        {
            Play.Campaign();
            BuildingBase tower = Play.Build(button, 2, 1);
            // Clicks the tower at screen point (20, 10), upgrades it and skips, so the tower
            // reaches Level 1.
            Play.Run("mouse 20 10", "press 0", "click Upgrade", "click Skip");
            Assert.Equal(1, tower.Level);

            var enemies = Play.FrozenEnemies();
            // Every enemy is parked at z 110, so only enemies[0] is placed near the tower.
            foreach (var enemy in enemies)
                enemy.transform.position = new Vector3(20, 0, 110);
            // Beyond the starting range of 20, within the upgraded one.
            enemies[0].transform.position = new Vector3(20, 0, 33);
            // Gives the tower three seconds to fire.
            Play.Run("wait 3");

            Assert.True(enemies[0].Health < enemies[0].HealthMax);
        }

        [Fact]
        public void EntryPointsAreTheFreeCellsOfTheFirstAndFarRows()
        {
            // The second level has an obstacle on row 0.
            GameManager game = Play.Campaign(1);
            // A tower on the far row, WorldHeight - 1, takes one of its cells.
            Play.Build("Archer", 2, game.WorldBuilder.WorldHeight - 1);

            // The same query runs 40 times, and every result must be non-empty for both
            // destination types.
            for (int i = 0; i < 40; i++)
            {
                Assert.NotEmpty(game.WorldBuilder.GetWaypointNodes(new Node(0, 4), DestinationType.Castle));
                Assert.NotEmpty(game.WorldBuilder.GetWaypointNodes(new Node(0, 4), DestinationType.Escape));
            }
        }

        [Fact]
        public void RangeLineGoesOffWhenTheSelectionIsCleared()
        {
            // A level obstacle at tile (1, 4) can be selected but not manipulated.
            GameManager game = Play.Campaign();
            var line = game.WorldBuilder.GetBuilding(1, 4).GetComponentInChildren<LineRenderer>();

            // Clicking the obstacle turns its range line on, and clicking elsewhere clears the
            // selection and must turn the line off.
            Play.Run("mouse 10 40", "press 0");
            Assert.True(line.enabled);
            Play.Run("mouse 20 30", "press 0");
            Assert.False(line.enabled);
        }
    }
}
