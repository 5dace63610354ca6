/*
 * Top-level settings asset that maps building types to their BuildingData, holds the ordered list
 * of campaigns and keeps the StoryData for each tutorial moment. BuildingBase.Activate reads its
 * upgrade data from here through GetBuildingData.
 */
using UnityEngine;

namespace Game.Data
{
	[CreateAssetMenu(menuName = "Data/GameplaySettings")]
	public class GameplaySettings : ScriptableObject
	{
		[Header("Buildings stats")]
		[SerializeField] private BuildingData buildingObstacleData;
		[SerializeField] private BuildingData buildingArcherTowerData;
		[SerializeField] private BuildingData buildingBombTowerData;

		[Header("Campaigns")]
		[SerializeField] private CampaignData[] campaignDatas;

		[Header("Tutorials")]
		[SerializeField] private StoryData gameStartTutorial;
		[SerializeField] private StoryData waveStartedTutorial;
		[SerializeField] private StoryData waveCompletedTutorial;
		[SerializeField] private StoryData upgradeBuildingTutorial;
		[SerializeField] private StoryData placeBuildingTutorial;
		[SerializeField] private StoryData destroyBuildingTutorial;
		[SerializeField] private StoryData defeatTutorial;


		/// <summary>
		/// A level at or past the array length yields null instead of throwing: with three
		/// campaigns, level 3 returns null.
		/// </summary>
		public CampaignData GetCampaignData(int level)
		{
			if (level >= campaignDatas.Length)
				return null;
			return campaignDatas[level];
		}

		public CampaignData[] CampaignDatas => campaignDatas;

		public StoryData GameStartTutorial => gameStartTutorial;

		public StoryData WaveCompletedTutorial => waveCompletedTutorial;

		public StoryData WaveStartedTutorial => waveStartedTutorial;

		public StoryData UpgradeBuildingTutorial => upgradeBuildingTutorial;

		public StoryData PlaceBuildingTutorial => placeBuildingTutorial;

		public StoryData DestroyBuildingTutorial => destroyBuildingTutorial;

		public StoryData DefeatTutorial => defeatTutorial;

		public BuildingData GetBuildingData(Gameplay.BuildingType type)
		{
			switch (type)
			{
				case Gameplay.BuildingType.Archer:
					return buildingArcherTowerData;
				case Gameplay.BuildingType.Bomb:
					return buildingBombTowerData;
				// Every type other than Archer and Bomb, obstacles included, receives the obstacle
				// data.
				default:
					return buildingObstacleData;
			}
		}
	}
}
