/*
 * Keeps a lookup of sound data indexed by effect type and spawns audio objects under the world's
 * dynamic objects holder. Init must run before either PlayAudio overload, because it sets the
 * prefab, the lookup and the game manager they read.
 */
using Game.Data;
using Game.Gameplay;
using Game.Global;

using UnityEngine;

namespace Game.Audio {
	internal class AudioManager {
		private AudioData[] audioLibrary;

		private AudioObject audioObjectPrefab;

		private GameManager gameManager;

		public void Init(GameManager gameManager)
		{
			this.gameManager = gameManager;
			audioObjectPrefab = ResourcesManager.PrefabLibrary.AudioObjectPrefab;
			AudioData[] audioDatas = ResourcesManager.AudioLibrary.AudioDatas;
			audioLibrary = new AudioData[audioDatas.Length];

			for (int i = 0; i < audioLibrary.Length; i++) {
				AudioData data = audioDatas[i];
				// Each entry is stored at the slot of its own type. The type values must therefore
				// run from zero to one less than the entry count, with no repeats: a larger value
				// throws, and a repeat leaves some other slot null.
				audioLibrary[(int)data.AudioType] = data;
			}
		}

		public AudioObject PlayAudio(SfxType audioType)
		{
			AudioObject obj = Object.Instantiate(audioObjectPrefab, gameManager.WorldBuilder.DynamicObjectsHolder);
			obj.AudioData = audioLibrary[(int)audioType];
			obj.Is2D = true;
			return obj;
		}

		/// <summary>
		/// Same as the flat overload, but at the position and with full 3D spatial blend.
		/// </summary>
		public AudioObject PlayAudio(Vector3 position, SfxType audioType) {
			// The flat overload marks the object 2D, and this overrides that. The override works
			// because AudioObject reads Is2D in Start, which runs after this method returns.
			AudioObject ao = PlayAudio(audioType);
			ao.transform.position = position;
			ao.Is2D = false;
			return ao;
		}
	}

}
