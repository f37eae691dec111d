/*
 * Every time this object is enabled, each listed manager's ManagerBase component is initialized
 * and then marked finished, one manager at a time in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerInitializer : MonoBehaviour {

    public List<ManagerData> managers = new List<ManagerData>();

    void Init()
    {
        foreach (var manager in managers)
        {
            manager.manager.GetComponent<ManagerBase>().Init();
            manager.manager.GetComponent<ManagerBase>().InitFinished();
        }
    }

    void OnEnable()
    {
        Init();
    }
 
}
