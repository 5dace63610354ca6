/*
 * Plays one clip picked at random from its assigned sound data, either flat or fully spatial
 * according to Is2D. When the clip's length has elapsed, it destroys its own game object.
 */
using Game.Data;
using Game.Global;
using UnityEngine;

namespace Game.Audio {
	public class AudioObject : MonoBehaviour
	{
		[SerializeField]
		private AudioSource audioSource;

		public AudioData AudioData 
		{
			private get;
			set;
		}

		public bool Is2D
		{
			private get;
			set;
		}

		private void Start()
		{
			AudioClip clip = AudioData.Clips.GetRandomMember();
			audioSource.clip = clip;

			audioSource.spatialBlend = Is2D ? 0.0f : 1.0f;
			audioSource.Play();
			Destroy(gameObject, clip.length);
		}
	}
}
