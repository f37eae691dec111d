/*
 * Tracks tutorial progress as a saved count of completed steps. Init loads the count and starts
 * the matching TutorialSteps entry. NextStep advances the saved count, marks the tutorial finished
 * once the count reaches Done10, and reports progress to analytics.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>, ManagerBase
{
    bool isInitFinished = false;
    public enum Steps
    {
        None,
        Done1,
        Done2,
        Done3,
        Done4,
        Done5,
        Done6,
        Done7,
        Done8,
        Done9,
        Done10,
        Done,
    }

    /// <summary>
    /// currentDoneSteps mirrors saved progress; currentSteps holds the value last reported to
    /// analytics.
    /// </summary>
    public Steps currentDoneSteps, currentSteps;

    public TutorialSteps[] tutorialSteps;

    public void Init()
	{
        currentDoneSteps = (Steps)SaveDataManager.CommonData.GetDoneTutorialStep();
        CurrentStep();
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

    // ★★★現在のチュートリアルのステップを実施させる
    public void CurrentStep()
    {
        // Done10 has value 10, so only counts 0 to 9 start a step, indexing tutorialSteps[0..9].
        if (currentDoneSteps < Steps.Done10)
        {
            tutorialSteps[(int)currentDoneSteps].Init();
        }
    }

    public void NextStep()
    {
        int doneStep = SaveDataManager.CommonData.GetDoneTutorialStep();
        currentDoneSteps = (Steps)SaveDataManager.CommonData.GetDoneTutorialStep();

        // 完了したチュートリアルステップを＋１して次のステップを実施する
        if (currentDoneSteps < Steps.Done10)
        {
            // Example: a saved 9 becomes 10. Init then reloads currentDoneSteps as Done10, so the
            // check below sets the finished flag in this same call.
            SaveDataManager.CommonData.SetDoneTutorialStep(doneStep + 1);
            Init();
        }

        // 最後のチュートリアルが完了したときのみチュートリアル完了フラグを立てる
        if (currentDoneSteps >= Steps.Done10)
        {
            SaveDataManager.CommonData.SetTutorialFinished(true);
            AnalyticsManager.TutorialFinished();
        }

        doneStep = SaveDataManager.CommonData.GetDoneTutorialStep();
        currentSteps = (Steps)doneStep;

        AnalyticsManager.TutorialSteps(currentSteps);
    }

    // ★★★チュートリアル終了判定
    public bool IsFinishedTutorial()
    {
        return SaveDataManager.CommonData.GetTutorialFinished();
    }
}
