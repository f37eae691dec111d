using UnityEngine;

/// <summary>
/// One entry of ManagerInitializer.managers: the GameObject that holds a ManagerBase.
/// </summary>
[System.Serializable]
public class ManagerData
{
    public GameObject manager;
}
