/*
 * Tests projectiles and enemies inside a running campaign. Enemies from Play.FrozenEnemies or from
 * CharacterUtility are placed by hand, so each test sets exactly where they stand. An arrow or
 * bomb is created from the prefab library under the world's dynamic object holder and started with
 * Init, and a wait then lets the game run. The results are read back as health values and as the
 * text that "look" returns.
 */
using Game.Character;
using Game.Data;
using Game.Gameplay;
using Game.Global;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProjectileTests
    {
        static Transform Holder => Play.Game.WorldBuilder.DynamicObjectsHolder;

        [Fact]
        public void ArrowFollowsAndHurtsItsOwnEnemyOnly()
        {
            Play.Campaign();
            var enemies = Play.FrozenEnemies();
            EnemyBase target = enemies[0], beside = enemies[1];
            // Both enemies share one spot, so only the arrow's target decides which one is hurt.
            target.transform.position = beside.transform.position = new Vector3(20, 0, 40);

            var arrow = Object.Instantiate(ResourcesManager.PrefabLibrary.PiercingProjectilePrefab, Holder);
            arrow.transform.position = new Vector3(20, 8, 0);
            arrow.Init(target, 10);
            Play.Run("wait 0.2");
            // Moving the target after 0.2 seconds checks that the arrow follows it and does not
            // fly to where it first aimed.
            target.transform.position = new Vector3(30, 0, 50);
            Play.Run("wait 2");

            Assert.Equal(target.HealthMax - 10, target.Health);
            Assert.Equal(beside.HealthMax, beside.Health);
            // The Unity-style == on a destroyed object is true against null, so this checks that
            // the arrow was destroyed after the hit.
            Assert.True(arrow == null);
        }

        [Fact]
        public void BombHurtsEveryLivingEnemyWithinItsRadiusOnly()
        {
            GameManager game = Play.Campaign();
            var enemies = Play.FrozenEnemies();
            var point = new Vector3(20, 0, 40);
            enemies[0].transform.position = point + new Vector3(5, 0, 0);
            enemies[1].transform.position = point + new Vector3(0, 0, -6);
            // The enemies stand 5, 6 and 12 units from the blast point, so the radius must reach 6
            // but fall short of 12.
            enemies[2].transform.position = point + new Vector3(12, 0, 0);

            var bomb = Object.Instantiate(ResourcesManager.PrefabLibrary.SplashProjectilePrefab, Holder);
            bomb.transform.position = point + new Vector3(0, 8, 0);
            bomb.Init(point, 10, game);
            Play.Run("wait 1");

            Assert.Equal(enemies[0].HealthMax - 10, enemies[0].Health);
            Assert.Equal(enemies[1].HealthMax - 10, enemies[1].Health);
            Assert.Equal(enemies[2].HealthMax, enemies[2].Health);
            // The splash effect stays at the blast point for a short time and is gone two seconds
            // later.
            Assert.Contains("SplashDamage(Clone) (20, 0, 40)", Play.Run("look DynamicObjectsHolder"));
            Assert.DoesNotContain("SplashDamage", Play.Run("wait 2", "look DynamicObjectsHolder"));
        }

        [Fact]
        public void RangedEnemyWalksToTheTowerAndShootsIt()
        {
            GameManager game = Play.Campaign();
            BuildingBase tower = Play.Build("Archer", 2, 1);
            // The ranged group is chosen as the one in the second wave whose first weapon fires a
            // projectile.
            EnemySpawnData ranged = System.Array.Find(ResourcesManager.GameplaySettings.GetCampaignData(0).EnemyWaves[1].Enemies,
                group => group.Enemy.Weapons[0].Projectile != null);

            var enemy = CharacterUtility.CreateEnemyCharacter<Grunt>(ranged, game);
            enemy.transform.SetParent(Holder, false);
            enemy.transform.position = new Vector3(20, 0, 70);
            Play.Run("wait 15");

            Assert.True(tower.CurrentHealth < tower.Health);
            // The info panel of the selected tower must show the same lowered health.
            Assert.Contains("Health: " + tower.CurrentHealth, Play.Run("mouse 20 10", "press 0", "look InfoContent"));
        }

        [Fact]
        public void MeleeEnemyHitsTheTowerFromTheTileBesideIt()
        {
            GameManager game = Play.Campaign();
            BuildingBase tower = Play.Build("Archer", 2, 1);
            // Working on a copy keeps the edit below out of the shared wave data that later tests
            // load.
            EnemyStatsData melee = Object.Instantiate(ResourcesManager.GameplaySettings.GetCampaignData(0).EnemyWaves[0].Enemies[0].Enemy);
            // With Building as its only priority the enemy goes for the tower, and 1000 health
            // keeps it alive while the tower shoots back.
            JsonUtility.FromJsonOverwrite("{\"priorities\": [\"Building\"], \"minHealth\": 1000, \"maxHealth\": 1000}", melee);

            var enemy = CharacterUtility.CreateCharacter(melee.EnemyType).gameObject.AddComponent<Grunt>();
            enemy.Init(0, melee, game);
            enemy.transform.SetParent(Holder, false);
            enemy.transform.position = new Vector3(20, 0, 70);
            Play.Run("wait 15");

            Assert.True(tower.CurrentHealth < tower.Health);
            // The enemy ends on a tile one step from the tower's tile (2, 1).
            Assert.Equal(1, new PathFinder().Distance(enemy.transform.position.GetNode(), new Node(2, 1)));
        }
    }
}
