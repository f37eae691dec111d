/// <summary>
/// Every manager implements it; ManagerInitializer calls Init then InitFinished on each in list order.
/// </summary>
public interface ManagerBase
{
    void Init();
    bool GetInitFinished();
    void InitFinished();
}
