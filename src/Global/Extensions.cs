/*
 * Shared helpers: random picks from arrays and lists, conversion between grid nodes and world
 * positions at TileScale units per cell, and destroying a transform's children.
 */
using Game.Gameplay;
using UnityEngine;

namespace Game.Global
{
    static class Extensions
    {
        public static T GetRandomMember<T>(this T[] arr)
        {
            // The int overload of Random.Range excludes the upper bound, so any index can come
            // out; an empty array throws.
            return arr[UnityEngine.Random.Range(0, arr.Length)];
        }


        public static T GetRandomMember<T>(this System.Collections.Generic.List<T> arr)
        {
            return arr[UnityEngine.Random.Range(0, arr.Count)];
        }

        public static Node GetNode(this Vector3 v)
        {
            // Adding half a tile before integer division rounds to the nearest cell: x 14 maps to
            // column 1, and x 15 to column 2.
            return new Node((int)(v.x + 5) / WorldBuilder.TileScale, (int)(v.z + 5) / WorldBuilder.TileScale);
        }

        public static Vector3 GetWorldPosition(this Node n)
        {
            return new Vector3(n.x * WorldBuilder.TileScale, 0, n.y * WorldBuilder.TileScale);
        }

        public static void DestroyAllChild(this Transform transform)
        {
            var count = transform.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
