/*
 * A story is an ordered array of dialogue lines, each naming the speaking CharacterType, an
 * animation for that character and the text; GameplaySettings and CampaignData reference these
 * assets.
 */
using Game.Character;
using UnityEngine;

namespace Game.Data
{
	[CreateAssetMenu(menuName = "Data/Story Data")]
	public class StoryData : ScriptableObject
	{
		[SerializeField, HideInInspector] private Dialogue[] dialogues;

		public Dialogue[] Dialogues => dialogues;
	}

	[System.Serializable]
	public class Dialogue
	{
		[SerializeField] private CharacterType character;
		[SerializeField] private CharacterAnimation animation;
		[SerializeField] private string text;

		public CharacterType Character => character;

		public CharacterAnimation Animation => animation;

		public string Text => text;
	}
}
