/*
 * Builds a grid level of TileScale-sized tiles from campaign data and holds the live state other
 * systems query: which cells are blocked, which building stands in each cell, and which free edge
 * cells lead to the castle or out. Init must run first. It calls Clear, spawns ground, obstacles,
 * borders, castle and walls under the static holder, then sets up the camera. Build and Demolish
 * keep obstacleData, the PathFinder grid and the damageable-building list in step, then refresh
 * entry points and raise MapUpdatedEvent. Waypoint queries pick a target by destination type and
 * ask the PathFinder for a route.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Game.Global;
using Game.Data;

namespace Game.Gameplay
{
    public class WorldBuilder : MonoBehaviour
    {
        /// <summary>
        /// World units per grid cell: node (x, y) sits at world (x*10, 0, y*10), and the node/world
        /// conversions in Extensions divide and multiply by this value.
        /// </summary>
        public const int TileScale = 10;

        /// <summary>
        /// Raised with the changed node after each public Build or Demolish; cells filled while
        /// Init places obstacles don't raise it.
        /// </summary>
        public Action<Node> MapUpdatedEvent;

        /// <summary>
        /// When set, the serialized width and height are kept and campaign obstacles are skipped,
        /// giving an empty grid of the inspector size.
        /// </summary>
        [SerializeField]
        private bool overrideInGameSize = false;

        private Data.PrefabLibrary prefabLibrary;

        private GameCamera gameCamera;

        private Transform dynamicObjectsHolder;
        private Transform staticObjectsHolder;
        /// <summary>
        /// Building per cell, indexed [x, y], null where the cell is free; Build and Demolish keep
        /// it in step with the PathFinder grid.
        /// </summary>
        private BuildingBase[,] obstacleData;
        private PathFinder pathFinder = new PathFinder();

        [SerializeField]
        private int worldWidth = 5;
        [SerializeField]
        private int worldHeight = 5;

        /// <summary>
        /// Holds only buildings whose CanBeDamaged is true; it is sorted in place by distance on
        /// building lookups, so its order changes between calls.
        /// </summary>
        private List<BuildingBase> destructableBuildings = new List<BuildingBase>();
        /// <summary>
        /// Free cells of row 0, the row next to the castle.
        /// </summary>
        private List<Node> castleEntryPoints = new List<Node>();
        /// <summary>
        /// Free cells of the far row, worldHeight - 1.
        /// </summary>
        private List<Node> escapeEntryPoints = new List<Node>();
        
        public void Init(CampaignData campaignData)
        {
            prefabLibrary = ResourcesManager.PrefabLibrary;

            var gameManager = GetComponent<GameManager>();
            // Clear must come before any Instantiate below, because it creates the holder
            // transforms on first use.
            Clear();

            if (!overrideInGameSize) {
                worldWidth = campaignData.WorldWidth;
                worldHeight = campaignData.WorldHeight; 
            }

            obstacleData = new BuildingBase[worldWidth, worldHeight];
            pathFinder.Init(worldWidth, worldHeight);

            for (int x = 0; x < worldWidth; x++) {
                for (int y = 0; y < worldHeight; y++) {
                    Vector3 position = new Node(x, y).GetWorldPosition();
                    Instantiate(prefabLibrary.GroundTiles.GetRandomMember(), position, Quaternion.identity, staticObjectsHolder);

                    if (!overrideInGameSize && campaignData.IsLevelObstacle(x, y)) {
                        var blocker = Instantiate(prefabLibrary.Obstacles.GetRandomMember(), 
                            position, Quaternion.identity, staticObjectsHolder);
                        blocker.Init(BuildingType.Blocker, gameManager);
                        blocker.Activate();
                        // The private overload is used so that setup causes no per-obstacle
                        // entry-point refresh or MapUpdatedEvent.
                        Build(x, y, blocker);
                    }
                }
            }

            // Entry points are the free cells of row 0 and the far row, once obstacles stand.
            UpdateEntryPoints();

            // sideborders
            for (int y = -1; y < worldHeight; y++) {
                // The row at y = -1 lines up with the castle row and always uses the first border
                // prefab; the left copy is turned 180 degrees about Y by the quaternion (0, 1, 0,
                // 0).
                if (y == -1) {
                    Instantiate(prefabLibrary.SideBorderTiles[0], 
                        new Vector3(-TileScale, 0, y * TileScale), new Quaternion(0, 1, 0, 0), staticObjectsHolder);

                    Instantiate(prefabLibrary.SideBorderTiles[0],
                        new Vector3(worldWidth * TileScale, 0, y * TileScale), Quaternion.identity, staticObjectsHolder);
                }
                else {
                    Instantiate(prefabLibrary.SideBorderTiles.GetRandomMember(), 
                        new Vector3(-TileScale, 0, y * TileScale), new Quaternion(0, 1, 0, 0), staticObjectsHolder);

                    Instantiate(prefabLibrary.SideBorderTiles.GetRandomMember(), 
                        new Vector3(worldWidth * TileScale, 0, y * TileScale), Quaternion.identity, staticObjectsHolder);
                }
            }

            // castle
            int midX = (worldWidth - 1) / 2;

            // midX is the middle column, rounded down for even widths: width 5 and width 6 both
            // give 2. The castle stands one tile below row 0.
            Instantiate(prefabLibrary.Castle, new Vector3(midX * TileScale, 0, -TileScale), Quaternion.identity, staticObjectsHolder);
            for (int i = -3; i < worldWidth + 3; i++)
            {
                // Skips only column midX, where the castle stands; for width 5 walls go at -3..7
                // except 2, ten in all, reaching three tiles past each side.
                if(i <= midX - 1 || i >= midX + 1) {
                    Instantiate(prefabLibrary.CastleWalls.GetRandomMember(), new Vector3(i * TileScale, 0, -TileScale), Quaternion.identity, staticObjectsHolder);
                }
            }


            // merge all ground tiles (save some draw calls)
            StaticBatchingUtility.Combine(staticObjectsHolder.gameObject);

            // camera
            float dimX = (worldWidth - 1) * TileScale;
            // The camera range spans all columns but only the rows beyond the first five: height 5
            // gives 0, height 12 gives 70.
            float dimY = Mathf.Max(worldHeight - 5, 0) * TileScale;

            var campera = GameObject.FindObjectOfType<GameCamera>();
            campera.Init(new Vector2(0, -TileScale), new Vector2(dimX, dimY));

            // Starts centred over that range, 35 units up, looking mostly down with a slight tilt
            // toward the far rows.
            campera.transform.position = new Vector3(dimX * 0.5f, 35, dimY * 0.5f);
            campera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -0.5f, .15f));
        }

        public bool Blocked(Node node)
        {
            return Blocked(node.x, node.y);
        }

        /// <summary>
        /// True means blocked; the PathFinder grid decides walkability, set by Build and cleared by
        /// Demolish.
        /// </summary>
        public bool Blocked(int x, int y)
        {
            return pathFinder.GetGridValue(x, y);
        }

        public BuildingBase GetBuilding(Node node)
        {
            return GetBuilding(node.x, node.y);
        }

        public BuildingBase GetBuilding(int x, int y)
        {
            // Coordinates outside the grid give null instead of an index exception.
            if (pathFinder.OutsideBound(x, y))
                return null;

            return obstacleData[x, y];
        }

        public void Build(Node node, BuildingBase building)
        {
            Build(node.x, node.y, building);
            UpdateMap(node);
        }

        /// <summary>
        /// Cells outside the grid are ignored without error. Each call adds a damageable building
        /// to the target list.
        /// </summary>
        void Build(int x, int y, BuildingBase building)
        {
            if (pathFinder.OutsideBound(x, y))
                return;

            if (building.CanBeDamaged) destructableBuildings.Add(building);

            obstacleData[x, y] = building;
            pathFinder.SetGrid(x, y, true);
        }

        public void Demolish(Node node)
        {
            Demolish(node.x, node.y);
            UpdateMap(node);
        }

        void Demolish(int x, int y)
        {
            if (pathFinder.OutsideBound(x, y))
                return;

            // List.Remove is a no-op when the cell was empty or held nothing damageable.
            destructableBuildings.Remove(obstacleData[x, y]);
            obstacleData[x, y] = null;
            pathFinder.SetGrid(x, y, false);
        }

        void UpdateMap(Node node)
        {
            // Entry points are rebuilt when row 0 or the far row changes, both lists together.
            if (node.y == 0 || node.y == worldHeight - 1)
            {
                UpdateEntryPoints();
            }

            // Raised after the entry points are rebuilt, so listeners that query routes see the
            // new lists.
            if (MapUpdatedEvent != null) MapUpdatedEvent(node);
        }

        /// <summary>
        /// Rebuilds both lists from scratch by scanning every column of the near and far rows. A
        /// fully blocked row leaves its list empty, and the matching waypoint query then returns
        /// null.
        /// </summary>
        void UpdateEntryPoints()
        {
            castleEntryPoints.Clear();
            escapeEntryPoints.Clear();

            for (int i = 0; i < worldWidth; i++)
            {
                if (!pathFinder.GetGridValue(i, 0)) castleEntryPoints.Add(new Node(i, 0));
                if (!pathFinder.GetGridValue(i, worldHeight - 1)) escapeEntryPoints.Add(new Node(i, worldHeight - 1));
            }
        }

        public void Clear()
        {
            // destroy population
            destructableBuildings.Clear();
            castleEntryPoints.Clear();
            escapeEntryPoints.Clear();

            // Holders are created on the first call and emptied on later ones.
            if (dynamicObjectsHolder == null){
                dynamicObjectsHolder = (new GameObject("DynamicObjectsHolder")).transform;
            }
            else
            {
                dynamicObjectsHolder.DestroyAllChild();
            }

            if (staticObjectsHolder == null){
                staticObjectsHolder = (new GameObject("StaticObjectsHolder")).transform;
            }
            else
            {
                staticObjectsHolder.DestroyAllChild();
            }
        }

        public int WorldWidth { get { return worldWidth; } }
        public int WorldHeight { get { return worldHeight; } }

        public Transform DynamicObjectsHolder { get { return dynamicObjectsHolder; } }
        public Transform StaticObjectsHolder { get { return staticObjectsHolder; } }

        public Node[] GetWaypointNodes(Node start, DestinationType destinationType)
        {
            switch (destinationType)
            {
                case DestinationType.Castle:
                    return GetWaypointsToCastle(start);

                case DestinationType.Building:
                    return GetWaypointsToBuilding(start);

                case DestinationType.Escape:
                    return GetWaypointsToEscape(start);

                case DestinationType.MoveFoward:
                    return GetWaypointsForward(start);
            }

            // Any destination type not handled above gives null.
            return null;
        }

        public Node[] GetWaypoints(Node start, Node end)
        {
            return pathFinder.GetPath(start, end);
        }

        Node[] GetWaypointsToCastle(Node start)
        {
            if (castleEntryPoints.Count == 0) return null;
            // A random free cell of row 0 is chosen on each call, so units spread over the
            // entries.
            return GetWaypoints(start, castleEntryPoints.GetRandomMember());
        }

        Node[] GetWaypointsToEscape(Node start)
        {
            if (escapeEntryPoints.Count == 0) return null;
            return GetWaypoints(start, escapeEntryPoints.GetRandomMember());
        }

        Node[] GetWaypointsForward(Node start) {
            // Walks straight toward row 0 along the start column, excluding the start, and stops
            // before the first blocked cell. Start (2,4) with (2,1) blocked gives (2,3),(2,2). A
            // start on row 0 gives an empty array, and a blocked start gives null.
            if (pathFinder.GetGridValue(start.x, start.y)) return null;

            var arr = new List<Node>();
            for (int y = start.y - 1; y >= 0; y--)
            {
                if (pathFinder.GetGridValue(start.x, y))
                {
                    return arr.ToArray();
                }

                arr.Add(new Node(start.x, y));
            }

            return arr.ToArray();
        }

        Node[] GetWaypointsToBuilding(Node start)
        {
            if (destructableBuildings.Count == 0) return null;

            // Buildings are tried nearest first by PathFinder distance, and the first one with a
            // reachable neighbour wins.
            SortBuilding(start);

            for (int i = 0; i < destructableBuildings.Count; i++)
            {
                BuildingBase building = destructableBuildings[i];
                Node buildingNode = building.transform.position.GetNode();

                Node[] walkableNodes = GetNeigboursWalkableNodes(buildingNode);
                // Neighbours are tried in cyclic order from a random offset, so units don't all
                // head for the same side: with four neighbours and rand 2 the order is 2, 3, 0, 1.
                int rand = UnityEngine.Random.Range(0, walkableNodes.Length);

                for (int j = 0; j < walkableNodes.Length; j++)
                {
                    Node[] wp = GetWaypoints(start, walkableNodes[(rand + j) % walkableNodes.Length]);
                    if (wp != null && wp.Length > 0) return wp;
                }
            }

            return null;
        }

        public Node[] GetNeigboursWalkableNodes(Node node)
        {
            return pathFinder.GetNeigbours(node);
        }
        
        public BuildingBase GetBuildingWithinReach(Node node)
        {
            if (destructableBuildings.Count == 0) return null;

            // Only the nearest building is checked, and only a distance of exactly 1 counts as
            // within reach; otherwise the result is null.
            if (destructableBuildings.Count > 1) SortBuilding(node);

            var building = destructableBuildings[0];
            if (pathFinder.Distance(node, building.transform.position.GetNode()) == 1) return building;

            return null;
        }

        private void SortBuilding(Node node)
        {
            // Orders by ascending distance from node. List.Sort is not stable, so buildings at
            // equal distance may swap places between calls.
            destructableBuildings.Sort((BuildingBase a, BuildingBase b) =>
            {
                int d1 = pathFinder.Distance(node, a.transform.position.GetNode());
                int d2 = pathFinder.Distance(node, b.transform.position.GetNode());
                if (d1 < d2)
                    return -1;

                if (d1 > d2)
                    return 1;

                return 0;
            });
        }
    }
}
