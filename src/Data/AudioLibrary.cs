/*
 * Asset holding the sound effect entries that AudioManager.Init copies into its lookup by type.
 */
using UnityEngine;

namespace Game.Data {

	[CreateAssetMenu(menuName = "Data/AudioLibrary")]
	public class AudioLibrary : ScriptableObject
	{
		[Header("Sfxs")]
		[SerializeField]
		private AudioData[] audioDatas;

		public AudioData[] AudioDatas
		{
			get { return audioDatas; }
		}
	}
}
