/*
 * Spawns a food prefab when the bear may eat it, gated by three checks: the bear is idle, a short
 * in-session cooldown has passed, and that food's real-time cooldown since its saved last use has
 * passed. The per-food arrays are indexed by FoodID, and the prefab name is the food's index plus
 * one.
 */
using UnityEngine;
using System;

public class FoodManager : Singleton<FoodManager>, ManagerBase
{
	private bool isInitFinished = false;

	public enum FoodID
	{
		Food01,
		Food02,
		Food03,
		Food04,
		Food05,
		Max
	}

	/// <summary>
	/// Indexed by (int)FoodID, so each array needs at least five entries.
	/// </summary>
	public float[] eatPointByItems;
	public float[] friendShipPointByFoods;
	public float[] timeSpanByFoods;
	public float[] decreaseSleepPointByFoods;

    public GameObject food;
	private float lastEatingTime = 0f;

	public FoodID currentFoodID;

	public void Init()
	{
	}

	public bool GetInitFinished()
	{
		return isInitFinished;
	}

	public void InitFinished()
	{
		isInitFinished = true;
		Debug.Log("initialized " + GetType().Name);
	}

	public void Feed(FoodID foodID)
	{
		if (Singleton<BearStateManager>.Instance.CurrentState() == BearState.CurrentBearState.Idle && Time.time > lastEatingTime && GetFoodItemPastTime(foodID) > GetTimeSpanByFood(foodID))
		{
			currentFoodID = foodID;

			// Food01, at index 0, loads "Prefabs/Foods/1" through GameDataManager.
			string filePath = ((int)foodID + 1).ToString();
			GameObject _food = Singleton<GameDataManager>.Instance.GetFoodsObject(filePath);
			food = GameObject.Instantiate(_food);

			// Blocks another feed for 2.5 × 1.5 = 3.75 seconds of game time.
			lastEatingTime = Time.time + BearManager.eatingTimeSpan * 1.5f;

			// The saved timestamp starts this food's real-time cooldown, which lasts across
			// sessions.
			SaveDataManager.FoodData.SetLastFoodItemTime((int)foodID);
		}
	}
    
	public float GetTimeSpanByFood(FoodID foodID)
	{
		return timeSpanByFoods[(int)foodID];
	}

	public float GetFoodItemPastTime(FoodID foodID)
	{
		long dateTimeTicks = System.DateTime.Now.Ticks;
		long lastFoodItemTime = SaveDataManager.FoodData.GetLastFoodItemTime((int)foodID);
		// Whole seconds only; the long division drops any fraction.
		float pastTime = (dateTimeTicks - lastFoodItemTime) / 10000000;

		return pastTime;
	}
}
