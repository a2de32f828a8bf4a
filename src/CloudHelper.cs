/*
 * Reads balance values from spreadsheet sheets and copies them onto in-memory objects: food prefab
 * stats when enabled, two GameManager shop values, and the game reward list. LoadData reads the
 * sheets in order and finishes by calling LoadGameRewards; with no sheet id it does nothing at
 * all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LANRIDOR;

/// <summary>
/// Подгогрузка значений оружия из облака в префабы
/// </summary>
public class CloudHelper : MonoBehaviour {

	private static CloudHelper instance;
	/// <summary>
	/// Finds the scene's CloudHelper on first access and caches it; it stays null if none exists.
	/// </summary>
	public static CloudHelper Instance {
		get {
			if (instance == null)
				instance = FindObjectOfType<CloudHelper>();
				
			return instance;
		}
	}

	[Header("Подгрузка значений еды из облака в префабы. Меняет префабы!")]
	public bool loadFoodParameters;
	public List<Food> foodPrefabs; //Префабы еды

	//Подгружает данные из гугл-документа
	public void LoadData()
	{
		if (GameManager.balanceSheetId == null) return;

		// Rows are matched to prefabs by exact name and unmatched rows are skipped; the prefab
		// assets themselves are changed, so later instances get the new values.
		if (loadFoodParameters) {
			FoodCloudData[] foodData = LANRIDORCloud.ReadSheet<FoodCloudData> (GameManager.balanceSheetId, "Food");
			if (foodData != null) {
				foreach (var foodCloudData in foodData) {
					var food = foodPrefabs.Find (o => o.name.Equals (foodCloudData.name));
					if (food != null) {
						food.healthRestore = foodCloudData.health;
						food.satietyRestore = foodCloudData.satiety;
						food.isSpecial = foodCloudData.isSpecial;
					}
				}
			}
		}

		BaseCloudData[] cloudData = LANRIDORCloud.ReadSheet<BaseCloudData>(GameManager.balanceSheetId, "ShopParameters");
		if (cloudData != null)
		{
			List<BaseCloudData> parameters = new List<BaseCloudData>(cloudData);
			if (parameters != null)
			{
				BaseCloudData reward = parameters.Find(o => o.name.Equals("REWARD"));
				if (reward != null)
				{
					GameManager.Instance.standartReward = reward.value;
				}
				
				// Each shop value is set only if its named row exists; otherwise the current value
				// is kept.
				BaseCloudData startMoney = parameters.Find(o => o.name.Equals("AMAZON"));
				if (startMoney != null)
				{
					GameManager.Instance.paidVersionStartMoney = startMoney.value;
				}
			}
		}

		LoadGameRewards();
	}

	//Подгрузка значений наград
	public void LoadGameRewards()
	{
		BaseCloudData[] rewardCloudData = LANRIDORCloud.ReadSheet<BaseCloudData>(GameManager.balanceSheetId, "Rewards");
		
		if (rewardCloudData != null)
		{
			var rewards = GameRewardsController.Instance.rewards;
			
			foreach(var cloudReward in rewardCloudData)
			{
				// Rewards are matched by name: existing ones get the new value and unknown names
				// are appended, so calling this again updates rather than duplicates them.
				var reward = rewards.Find(o => o.name.Equals(cloudReward.name));
				
				if (reward != null)
				{
					reward.value = cloudReward.value;
				}
				else
				{
					rewards.Add(new GameRewardsController.Reward(cloudReward.name, cloudReward.value));
				}
			}
		}
	}

	//Данные еды из облака
	[Serializable]
	public class FoodCloudData
	{
		/// <summary>
		/// Compared against the food prefab's object name.
		/// </summary>
		public string name;
		public float health;
		public float satiety;
		public bool isSpecial;
	}
}
