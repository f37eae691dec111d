/*
 * Loads prefabs by name from fixed Resources subfolders, with one getter per folder; Init does
 * nothing, so GetInitFinished stays false until InitFinished is called.
 */
using UnityEngine;

public class GameDataManager : Singleton<GameDataManager>, ManagerBase
{
	private bool isInitFinished = false;

    private const string gameDataPath = "GameData/";
	private const string prefabsPath = "Prefabs/";
	private const string characterPath = "Prefabs/Characters/";
	private const string foodsPath = "Prefabs/Foods/";
	private const string itemsPath = "Prefabs/Items/";
	private const string roomItemsPath = "Prefabs/RoomItems/";
	private const string guiPath = "Prefabs/GUI/";

	public void Init()
	{
	}

	public void InitFinished()
	{
		isInitFinished = true;
	}

	public bool GetInitFinished()
	{
		return isInitFinished;
	}

	public GameObject GetCharcterObject(string prefabName)
	{
		// Resources.Load returns null for a missing path, so callers get null rather than an
		// exception.
		return (GameObject)Resources.Load(characterPath + prefabName);
	}

	public GameObject GetFoodsObject(string prefabName)
	{
		return (GameObject)Resources.Load(foodsPath + prefabName);
	}

	public GameObject GetItemsObject(string prefabName)
	{
		return (GameObject)Resources.Load(itemsPath + prefabName);
	}

	public GameObject GetRoomItemsObject(string prefabName)
	{
		return (GameObject)Resources.Load(roomItemsPath + prefabName);
	}

	public GameObject GetGUIObject(string prefabName)
	{
		return (GameObject)Resources.Load(guiPath + prefabName);
	}

	void Start ()
	{
	}

	void Update ()
	{
	}
}
