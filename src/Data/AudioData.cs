/*
 * Serializable pairing of a sound effect type with the clips it may play. AudioManager stores each
 * entry at its type's index.
 */
using System;
using UnityEngine;

namespace Game.Data {

	[Serializable]
	public class AudioData
	{
		[SerializeField]
		private AudioClip[] clips;

		[SerializeField]
		private SfxType audioType;

		public SfxType AudioType {
			get { return audioType; }
		}

		public AudioClip[] Clips
		{
			get { return clips; }
		}
	}
}
