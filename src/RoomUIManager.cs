using UnityEngine;

public class RoomUIManager : Singleton<RoomUIManager>, ManagerBase
{
    private bool isInitFinished;

    /// <summary>
    /// There is nothing to set up here, so Init marks this manager finished at once for code that
    /// polls GetInitFinished.
    /// </summary>
    public void Init()
    {
        InitFinished();
    }
    public bool GetInitFinished()
    {
        return isInitFinished;
    }
    public void InitFinished()
    {
        isInitFinished = true;
        Debug.Log("initialized " + this.GetType().Name);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
