/*
 * Turns five saved play counters into a letter rank and unlocks toys to match. Each counter maps
 * to 0, 1, 3, 5 or 10 points through a threshold table set up in Init. Starts and pettings score
 * higher the larger they are, while attacks taken, hospital stays and deaths score higher the
 * smaller they are. CheckTotalScore sums the five scores, picks the highest rating whose threshold
 * the sum strictly exceeds, and adds that rating's toys to save data. SetResult stores the rating
 * as a string only when it is not lower than the saved one. Init must run before any scoring.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mad.MadJson;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;

public class ResultManager : Singleton<ResultManager>, ManagerBase
{
    public enum NumberOfParams
    {
        Starts,
        Petting,
        GetAttack,
        InHospital,
        Death,
        Max
    };

    public enum Score
    {
        ConditionForPoint1,
        ConditionForPoint3,
        ConditionForPoint5,
        ConditionForPoint10,
        Max
    };

    /// <summary>
    /// Order matters: the values index ratingString and ratingScorePoints and are compared
    /// numerically in SetResult.
    /// </summary>
    public enum Rating
    {
        E,
        D,
        C,
        B,
        A,
        APlus,
        S,
        Max
    };

    bool isInitFinished;

    /// <summary>
    /// Threshold tables with one entry per Score value; conditionPoints holds the points each tier
    /// pays.
    /// </summary>
    public int[] numberStarts;
    public int[] numberPetting;
    public int[] numberGetAttack;
    public int[] numberInHospital;
    public int[] numberDeath;
    public int[] conditionPoints;

    //ランクスコア
    public int[] ratingScorePoints;
    /// <summary>
    /// Display strings in Rating order; saved ranks are stored as these strings.
    /// </summary>
    public string[] ratingString;

    public void Init()
    {
        //param + 0から順番に
        numberStarts = new int[(int)Score.Max];
        // Rising thresholds: a count of at least numberStarts[i] but below the next threshold
        // earns conditionPoints[i].
        numberStarts[0] = 5;
        numberStarts[1] = 15;
        numberStarts[2] = 30;
        numberStarts[3] = 50;

        numberPetting = new int[(int)Score.Max];
        numberPetting[0] = 3;
        numberPetting[1] = 7;
        numberPetting[2] = 15;
        numberPetting[3] = 30;

        numberGetAttack = new int[(int)Score.Max];
        // Falling thresholds for counts where fewer is better; a count of zero earns the full 10
        // points.
        numberGetAttack[0] = 10;
        numberGetAttack[1] = 5;
        numberGetAttack[2] = 3;
        numberGetAttack[3] = 0;


        numberInHospital = new int[(int)Score.Max];
        numberInHospital[0] = 5;
        numberInHospital[1] = 3;
        numberInHospital[2] = 1;
        numberInHospital[3] = 0;

        numberDeath = new int[(int)Score.Max];
        numberDeath[0] = 3;
        numberDeath[1] = 2;
        numberDeath[2] = 1;
        numberDeath[3] = 0;

        conditionPoints = new int[(int)Score.Max];
        conditionPoints[0] = 1;
        conditionPoints[1] = 3;
        conditionPoints[2] = 5;
        conditionPoints[3] = 10;

        //ランクスコアはE+1から超えたらRank表示
        ratingScorePoints = new int[(int)Rating.Max];
        // CheckTotalScore reads only indices 1 to 6 and compares with strict greater-than, so a
        // total of exactly 45 is A+ rather than S.
        ratingScorePoints[0] = 3;
        ratingScorePoints[1] = 7;
        ratingScorePoints[2] = 15;
        ratingScorePoints[3] = 25;
        ratingScorePoints[4] = 30;
        ratingScorePoints[5] = 40;
        ratingScorePoints[6] = 45;

        ratingString = new string[(int)Rating.Max];
        ratingString[0] = "E";
        ratingString[1] = "D";
        ratingString[2] = "C";
        ratingString[3] = "B";
        ratingString[4] = "A";
        ratingString[5] = "A+";
        ratingString[6] = "S";
    }

    public int GetRankNumFromString(string rankStr)
    {
        // Reverse lookup from a saved string to its Rating index; null and any unrecognised string
        // both give 0, the E rank.
        if(rankStr == null || rankStr == ratingString[0])
        {
            return 0;
        }
        else if (rankStr == ratingString[1])
        {
            return 1;
        }
        else if (rankStr == ratingString[2])
        {
            return 2;
        }
        else if (rankStr == ratingString[3])
        {
            return 3;
        }
        else if (rankStr == ratingString[4])
        {
            return 4;
        }
        else if (rankStr == ratingString[5])
        {
            return 5;
        }
        else if (rankStr == ratingString[6])
        {
            return 6;
        }

        return 0;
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

    public Rating CheckTotalScore()
    {

        // Five scores of at most 10 each give a total from 0 to 50.
        int totalScore = CheckScoreNumberStarts()
            + CheckScoreNumberPetting()
            + CheckScoreNumberGetAttack()
            + CheckScoreNumberInHospital()
            + CheckScoreNumberDeath();

        Debug.Log("totalScore " + totalScore);

        // The sub-scores are computed a second time here just to log them.
        Debug.Log("starts " + CheckScoreNumberStarts());
        Debug.Log("petting " + CheckScoreNumberPetting());
        Debug.Log("getAttack " + CheckScoreNumberGetAttack());
        Debug.Log("inHospital " + CheckScoreNumberInHospital());
        Debug.Log("death " + CheckScoreNumberDeath());

        //既存の道具取得状況によって変更
        //S > 45
        if (totalScore > ratingScorePoints[(int)Rating.S])
        {
            //条件によって取ってないアイテムを解禁
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item04))
            {
                // Only a perfect 50 exceeds 45, because the next largest possible sum is four tens
                // plus a five. Each missing toy is flagged new before it joins the owned list; in
                // the other order HasItem would already report it owned and the New flag would
                // never be set.
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item04);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item05))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item05);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item06))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item06);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item07))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item07);
            }

            // Owned is written for every toy of this tier, including ones already held.
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item04);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item05);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item06);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item07);

            return Rating.S;
        }
        //A+ > 40
        if (totalScore > ratingScorePoints[(int)Rating.APlus])
        {
            // A+ grants the same four toys as S; the tiers differ only in how many of Item04 to
            // Item07 they unlock.
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item04))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item04);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item05))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item05);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item06))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item06);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item07))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item07);
            }

            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item04);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item05);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item06);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item07);

            return Rating.APlus;
        }
        //A > 30
        if (totalScore > ratingScorePoints[(int)Rating.A])
        {
            // A and B both unlock Item04 to Item06.
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item04))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item04);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item05))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item05);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item06))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item06);
            }

            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item04);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item05);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item06);

            return Rating.A;
        }
        //B > 25
        if (totalScore > ratingScorePoints[(int)Rating.B])
        {
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item04))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item04);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item05))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item05);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item06))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item06);
            }

            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item04);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item05);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item06);

            return Rating.B;
        }
        //C > 15 
        if(totalScore > ratingScorePoints[(int)Rating.C])
        {
            // C unlocks Item04 and Item05; D and E unlock only Item04.
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item04))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item04);
            }
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item05))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item05);
            }

            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item04);
            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item05);

            return Rating.C;
        }
        //D > 7
        if(totalScore > ratingScorePoints[(int)Rating.D])
        {
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item04))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item04);
            }

            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item04);

            return Rating.D;
        }
        //E
        if(totalScore <= ratingScorePoints[(int)Rating.D])
        {
            // Every total that reaches this point is at most 7, so the result here is E, and
            // Item04 is unlocked at every rank.
            if (!Singleton<ItemManager>.Instance.HasItem(ItemManager.ItemID.Item04))
            {
                SaveDataManager.ItemData.AddNewOwnToys((int)ItemManager.ItemID.Item04);
            }

            SaveDataManager.ItemData.AddOwnToys((int)ItemManager.ItemID.Item04);

            return Rating.E;
        }


        return Rating.E;
    }

    /// <summary>
    /// Example: 20 starts passes 5 and 15 but is below 30, so the loop stops at index 2 and pays
    /// conditionPoints[1] = 3; 50 or more falls through to 10, and fewer than 5 pays 0.
    /// </summary>
    int CheckScoreNumberStarts()
    {
        int starts = SaveDataManager.PlayerData.GetCurrentNumberStart();

        if (starts <= 0)
        {
            return 0;
        }

        for (int param = 0; param < numberStarts.Length; param++)
        {
            if (starts < numberStarts[param])
            {
                if (param == 0)
                {
                    return 0;
                }
                else
                {
                    return conditionPoints[param - 1];
                }
            }
        }

        return conditionPoints[3];
    }

    /// <summary>
    /// Uses the same rising-threshold scheme as starts: 8 pettings stops at index 2, below 15, and
    /// pays 3; 30 or more pays 10.
    /// </summary>
    public int CheckScoreNumberPetting()
    {
        int petting = SaveDataManager.PlayerData.GetCurrentPettingNumber();
 
        if (petting <= 0)
        {
            return 0;
        }

        for (int param = 0; param < numberPetting.Length; param++)
        {
            if (petting < numberPetting[param])
            {
                if (param == 0)
                {
                    return 0;
                }
                else
                {
                    return conditionPoints[param - 1];
                }
            }
        }

        return conditionPoints[3];
    }

    /// <summary>
    /// Pays for the first falling threshold the count exceeds: 4 attacks pass 10 and 5 but exceed 3
    /// at index 2, paying conditionPoints[1] = 3. One attack exceeds only 0, at index 3, and pays
    /// 5; zero pays 10; more than 10 pays 0.
    /// </summary>
    int CheckScoreNumberGetAttack()
    {
        int getAttack = SaveDataManager.PlayerData.GetCurrentGetAttackNumber();

        for (int param = 0; param < numberGetAttack.Length; param++)
        {
            if (getAttack == 0)
            {
                return conditionPoints[3];
            }
            if (getAttack > numberGetAttack[param])
            {
                if (param == 0)
                {
                    return 0;
                }
                else
                {
                    return conditionPoints[param - 1];
                }
            }

        }

        return 0;
    }


    /// <summary>
    /// Same falling scheme with thresholds 5, 3, 1, 0: two stays pay 3, one stay pays 5, none pays
    /// 10, and six or more pay 0.
    /// </summary>
    int CheckScoreNumberInHospital()
    {
        int inHospital = SaveDataManager.PlayerData.GetCurrentInHospitalNumber();

        for (int param = 0; param < numberInHospital.Length; param++)
        {
            if (inHospital == 0)
            {
                return conditionPoints[3];
            }
            if (inHospital > numberInHospital[param])
            {
                if (param == 0)
                {
                    return 0;
                }
                else
                {
                    return conditionPoints[param - 1];
                }
            }

        }

        return 0;
    }

    /// <summary>
    /// Thresholds 3, 2, 1, 0: two deaths exceed 1 at index 2 and pay 3, one death pays 5, none pays
    /// 10, and four or more pay 0.
    /// </summary>
    int CheckScoreNumberDeath()
    {
        int death = SaveDataManager.PlayerData.GetCurrentDeathNumber();

        for (int param = 0; param < numberDeath.Length; param++)
        {
            if (death == 0)
            {
                return conditionPoints[3];
            }
            if (death > numberDeath[param])
            {
                if (param == 0)
                {
                    return 0;
                }
                else
                {
                    return conditionPoints[param - 1];
                }
            }

        }

        return 0;
    }

    //結果を加算
    public void AddNumberStarts()
    {
        // Each counter is read, incremented and written back to save data; the scoring methods
        // above read these same values.
        int starts = SaveDataManager.PlayerData.GetCurrentNumberStart();
        SaveDataManager.PlayerData.SetCurrentNumberStart(++starts);
    }
    public void AddNumberPetting()
    {
        int petting = SaveDataManager.PlayerData.GetCurrentPettingNumber();
        SaveDataManager.PlayerData.SetCurrentPettingNumber(++petting);
    }

    public void AddNumberAttack()
    {
        int attack = SaveDataManager.PlayerData.GetCurrentGetAttackNumber();
        SaveDataManager.PlayerData.SetCurrentGetAttackNumber(++attack);
    }

    public void AddNumberInHospital()
    {
        int inHospital = SaveDataManager.PlayerData.GetCurrentInHospitalNumber();
        SaveDataManager.PlayerData.SetCurrentInHospitalNumber(++inHospital);
    }

    public void AddNumberDeath()
    {
        int death = SaveDataManager.PlayerData.GetCurrentDeathNumber();
        SaveDataManager.PlayerData.SetCurrentDeathNumber(++death);
    }

    /// <summary>
    /// After zeroing, starts and petting score 0 while attacks, hospital stays and deaths score 10
    /// each, so a fresh reset totals 30 and rates B.
    /// </summary>
    public void RestResultNumbers()
    {
        //結果をクリア
        SaveDataManager.PlayerData.SetCurrentNumberStart(0);
        SaveDataManager.PlayerData.SetCurrentPettingNumber(0);
        SaveDataManager.PlayerData.SetCurrentGetAttackNumber(0);
        SaveDataManager.PlayerData.SetCurrentInHospitalNumber(0);
        SaveDataManager.PlayerData.SetCurrentDeathNumber(0);
    }

    public void SetResult()
    {
        //今押下でランク保存
        Rating rating = Singleton<ResultManager>.Instance.CheckTotalScore();
        // CheckTotalScore also unlocks toys, so calling this grants items even when the rank is
        // not saved. The saved rank only rises or stays: a C (2) over a saved B (3) is discarded,
        // while an equal rank is rewritten.
        string savedRankStr = SaveDataManager.CommonData.GetCompleteGameRank();
        int savedRankNum = Singleton<ResultManager>.Instance.GetRankNumFromString(savedRankStr);
        if ((int)rating >= savedRankNum)
        {
           SaveDataManager.CommonData.SetCompleteGameRank(Singleton<ResultManager>.Instance.ratingString[(int)rating]);
        }


    }

}
