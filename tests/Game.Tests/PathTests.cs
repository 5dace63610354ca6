/*
 * Tests path finding on the bare PathFinder grid and on the WorldBuilder that a small campaign
 * sets up. On the grid, true marks a blocked tile and any tile outside the grid also reads as
 * blocked. A path lists every tile from start to end, each one step from the last, and is empty
 * when there is no way through. The WorldBuilder tests check walking forward down a column and
 * finding the nearest building beside a tile.
 */
using Game.Data;
using Game.Gameplay;
using Game.Global;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PathTests
    {
        [Fact]
        public void PathGoesRoundAnObstacleByTheShortestWay()
        {
            var finder = new PathFinder();
            finder.Init(5, 5);
            for (int y = 0; y < 4; y++)
                finder.SetGrid(1, y, true);

            Node[] path = finder.GetPath(new Node(0, 0), new Node(2, 0));

            // Up the free column, over the top of the wall and down again: 10 steps.
            Assert.Equal(11, path.Length);
            Assert.True(path[0].Equals(new Node(0, 0)));
            Assert.True(path[10].Equals(new Node(2, 0)));
            for (int i = 1; i < path.Length; i++)
            {
                Assert.Equal(1, finder.Distance(path[i - 1], path[i]));
                Assert.False(finder.GetGridValue(path[i].x, path[i].y));
            }
            // A start equal to the end gives a path of that one tile.
            Assert.Single(finder.GetPath(new Node(3, 3), new Node(3, 3)));
        }

        [Fact]
        public void WalledOffOrBlockedEndGivesNoPath()
        {
            var finder = new PathFinder();
            finder.Init(5, 5);
            finder.SetGrid(3, 4, true);
            finder.SetGrid(4, 3, true);

            // (4, 4) is shut in by (3, 4) and (4, 3); a blocked tile at either end also gives no
            // path.
            Assert.Empty(finder.GetPath(new Node(0, 0), new Node(4, 4)));
            Assert.Empty(finder.GetPath(new Node(0, 0), new Node(3, 4)));
            Assert.Empty(finder.GetPath(new Node(3, 4), new Node(0, 0)));
            Assert.True(finder.GetGridValue(-1, 0));
            // A corner has only two neighbours, so no diagonal steps are taken.
            Assert.Equal(2, finder.GetNeigbours(new Node(0, 0)).Length);
        }

        static WorldBuilder SmallWorld(string layout)
        {
            // The run is started only so that Play.Game and its WorldBuilder exist; the campaign
            // here replaces the loaded level.
            Play.Start();
            var campaign = ScriptableObject.CreateInstance<CampaignData>();
            // The layout is read one column at a time, worldHeight values for each x, so index 6
            // is x = 1, y = 1.
            JsonUtility.FromJsonOverwrite($"{{\"worldWidth\": 3, \"worldHeight\": 5, \"levelLayout\": [{layout}]}}", campaign);
            WorldBuilder world = Play.Game.WorldBuilder;
            world.Init(campaign);
            return world;
        }

        static BuildingBase Tower(WorldBuilder world, int x, int y)
        {
            // Places an archer tower on the tile and registers it with the world, which then
            // blocks that tile.
            var tower = Object.Instantiate(ResourcesManager.PrefabLibrary.ArcherTowers[0], world.DynamicObjectsHolder);
            tower.transform.position = new Node(x, y).GetWorldPosition();
            tower.Init(BuildingType.Archer, Play.Game);
            tower.Activate();
            world.Build(new Node(x, y), tower);
            return tower;
        }

        [Fact]
        public void ForwardWalksDownItsColumnUntilBlocked()
        {
            // Column 1 has an obstacle at y = 1.
            WorldBuilder world = SmallWorld("false,false,false,false,false, false,true,false,false,false, false,false,false,false,false");

            // The walk goes down the column from (1, 4) and stops before the obstacle at (1, 1).
            Node[] forward = world.GetWaypointNodes(new Node(1, 4), DestinationType.MoveFoward);
            Assert.Equal(2, forward.Length);
            Assert.True(forward[0].Equals(new Node(1, 3)));
            Assert.True(forward[1].Equals(new Node(1, 2)));
            // Starting on the bottom row leaves no step, which gives an empty array. Starting on a
            // blocked tile gives null, which is a different result.
            Assert.Empty(world.GetWaypointNodes(new Node(0, 0), DestinationType.MoveFoward));
            Assert.Null(world.GetWaypointNodes(new Node(1, 1), DestinationType.MoveFoward));
        }

        [Fact]
        public void BuildingWithinReachIsTheNearestOneBeside()
        {
            WorldBuilder world = SmallWorld("false,false,false,false,false, false,false,false,false,false, false,false,false,false,false");
            BuildingBase near = Tower(world, 2, 2);
            BuildingBase far = Tower(world, 0, 0);

            Assert.Same(near, world.GetBuildingWithinReach(new Node(2, 3)));
            Assert.Same(far, world.GetBuildingWithinReach(new Node(0, 1)));
            // (2, 4) is two tiles from the tower at (2, 2), which is out of reach.
            Assert.Null(world.GetBuildingWithinReach(new Node(2, 4)));
            // (1, 1) touches both towers only at a corner, so diagonal tiles do not count as
            // beside.
            Assert.Null(world.GetBuildingWithinReach(new Node(1, 1)));

            // An enemy heading for a building ends its path beside the nearest one.
            Node[] path = world.GetWaypointNodes(new Node(2, 4), DestinationType.Building);
            Assert.Same(near, world.GetBuildingWithinReach(path[path.Length - 1]));
        }
    }
}
