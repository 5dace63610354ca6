/*
 * Gives static access to three data assets under Resources/Data; every property read calls
 * Resources.Load again, since nothing is cached here.
 */
using Game.Data;
using UnityEngine;

namespace Game.Global
{
    public class ResourcesManager
    {
        public static PrefabLibrary PrefabLibrary { get { return Resources.Load<PrefabLibrary>("Data/PrefabLibrary"); } }
        public static GameplaySettings GameplaySettings { get { return Resources.Load<GameplaySettings>("Data/GameplaySettings"); } }
        public static AudioLibrary AudioLibrary { get { return Resources.Load<AudioLibrary>("Data/AudioLibrary"); } }
    }

}
