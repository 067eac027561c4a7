/// <summary>
/// Library of all achievements and every saveable element of the game.
/// </summary>

using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Statisztikagyűjtemény
/// </summary>
public static class GAchievementLibrary
{
    /// <summary>
    /// Jelenlegi mission indexe
    /// </summary>
    public static int ActiveMission = 0;

    /// <summary>
    /// Mission Presetek, ebben tárolva vannak a missionök, 0. érték a setet jelenti, 1. érték magát a statisztika indexét
    /// </summary>
    public static List<int[,]> MissionPresets;

    /// <summary>
    /// Library Dictionaryja
    /// </summary>
    public static Dictionary<int, GAchievementSet> dict;

    /// <summary>
    /// Konstruktor tartalma, setek és statisztikák feltöltése, missionpreset feltöltése
    /// </summary>
    static GAchievementLibrary()
    {
        // Each preset lists three goals as {set key, element index}. For example, {4, 0} is the
        // first element of the set stored under key 4, which is EAchivmentType.Roll, and {5, 0} is
        // the first element of Jump. The list index is ActiveMission.
        List<int[,]> listpre = new List<int[,]>();
        listpre.Add(new int[3, 2]{{0, 0}, {4, 0},{5, 0}});
        listpre.Add(new int[3, 2] { { 0, 1 }, { 1, 0 }, { 6, 0 } });
        listpre.Add(new int[3, 2] { { 4, 1 }, { 1, 1 }, { 5, 1 } });
        listpre.Add(new int[3, 2] { { 0, 2 }, { 3, 0 }, { 6, 1 } });
        listpre.Add(new int[3, 2] { { 0, 3 }, { 1, 2 }, { 7, 0 } });
        listpre.Add(new int[3, 2] { { 2, 0 }, { 7, 1 }, { 8, 0 } });
        listpre.Add(new int[3, 2] { { 8, 1 }, { 9, 0 }, { 1, 3 } });
        listpre.Add(new int[3, 2] { { 0, 4 }, { 1, 4 }, { 10, 0 } });
        listpre.Add(new int[3, 2] { { 2, 1 }, { 9, 1 }, { 11, 0 } });
        listpre.Add(new int[3, 2] { { 11, 1 }, { 12, 0 }, { 13, 0 } });
        MissionPresets = listpre;

        //Statisztikák
        dict = new Dictionary<int, GAchievementSet>();
        // Sets are keyed by the enum's integer value and added in enum order, giving consecutive
        // keys 0 to 13; Load reads sets back by these keys. Within a set, elements run in
        // ascending MaxValue, so RecalculateAchivments marks lower tiers done and stops at the
        // first unmet one. For example, a GlobalValue of 6000 marks the 500 and 5000 coin goals
        // done and makes the 10000 goal active.
        dict.Add(
            (int) GAchievement.EAchivmentType.Coins, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.Coins.ToString(),
                Elements = new[]
                {
                    new GAchievement("Coins Newbie", "Collect 500 Coins", 500, true, false),
                    new GAchievement("Coins Amateur", "Collect 5000 Coins", 5000, true,  false),
                    new GAchievement("Coins Expert", "Collect 10000 Coins", 10000,true, false),
                    new GAchievement("Coins Veteran", "Collect 50000 Coins", 50000, true, false),
                    new GAchievement("Coins Master", "Collect 100000 Coins", 100000 , true, false),
                }
            });
        // All Points goals are local (isGlobal false), so their progress is compared with
        // LocalValue rather than GlobalValue.
        dict.Add(
            (int) GAchievement.EAchivmentType.Points, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.Points.ToString(),
                Elements = new[]
                {
                    new GAchievement("Points Newbie", "Collect 2000 Points", 2000 , false, false),
                    new GAchievement("Points Amateur", "Collect 10000 Points", 10000,  false, false),
                    new GAchievement("Points Expert", "Collect 25000 Points", 25000, false, false),
                    new GAchievement("Points Veteran", "Collect 50000 Points",50000, false, false),
                    new GAchievement("Points Master", "Collect 100000 Points", 100000,  false, false),
                }
            });
        // Mixes one local and one global goal; the set tracks a separate active element for each
        // flag.
        dict.Add(
            (int) GAchievement.EAchivmentType.Powerup, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.Powerup.ToString(),
                Elements = new[]
                {
                    new GAchievement("Fireworks", "Collect 50 Powerups \n in one round", 50,false, false),
                    new GAchievement(" Hot Air Balloon", "Collect 500 Powerups", 500, true, false),
                }
            });
        dict.Add(
            (int) GAchievement.EAchivmentType.DoubleJump, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.DoubleJump.ToString(),
                Elements = new[]
                {
                    new GAchievement("Overwhelmed", "Do 10x double jump \n in one round", 10, false, false),
                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.Roll, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.Roll.ToString(),
                Elements = new[]
                {
                    new GAchievement("Moonwalker", "Roll 20 times in one round.", 20,  false, false),
                    new GAchievement("Fly Roller", "Roll 100 times.", 100, true, false),
                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.Jump, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.Jump.ToString(),
                Elements = new[]
                {
                    new GAchievement("Height Achievement", "Jump 20 times in one round", 20, false, false),
                    new GAchievement("Freezetime", "Jump 100 times", 100, true, false),
                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.AirChangeLine, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.AirChangeLine.ToString(),
                Elements = new[]
                {
                    new GAchievement("Agility master", "20x Change line in air \n in one round", 20,  false, false),
                    new GAchievement("Multitalented", "100x Change line in air", 100, true, false),
                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.RollFromAir, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.RollFromAir.ToString(),
                Elements = new[]
                {
                    new GAchievement("Flipper", "20x Roll from Air in one round" , 20, false, false),
                    new GAchievement("Wavebreaker", "100x Roll from air", 100, true, false),
                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.ImmortalityUse, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.ImmortalityUse.ToString(),
                Elements = new[]
                {
                    new GAchievement("Booster", "5x Use immortality \n in one round", 5,  false, false),
                    new GAchievement("Multiplier", "20x Use immortality", 20, true, false),
                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.CharacterBuy, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.CharacterBuy.ToString(),
                Elements = new[]
                {
                    new GAchievement("Ghost", "Use Revive Diamond", 1, true, false),
                    new GAchievement("Angry Bird", "Revive 5 times", 5, true, false),
                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.Upgrade, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.Upgrade.ToString(),
                Elements = new[]
                {
                    new GAchievement("Red Planet", "5x Buy upgrade", 5, true, false),

                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.FullUpgrade, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.FullUpgrade.ToString(),
                Elements = new[]
                {
                    new GAchievement("Astronaut", "Make full upgrade", 1 , true, false),
                    new GAchievement("Jumper", "3x Full upgrade", 3,  true, false),

                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.BonusLevel, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.BonusLevel.ToString(),
                Elements = new[]
                {
                    new GAchievement("Tailslider", "5x Complete Bonus Level", 5,  true, false),

                }
            });
        dict.Add(
            (int)GAchievement.EAchivmentType.FacebookPost, new GAchievementSet()
            {
                Name = GAchievement.EAchivmentType.FacebookPost.ToString(),
                Elements = new[]
                {
                    new GAchievement("ProGamer", "Enter into More Games", 1, true, false),

                }
            });
    }

    /// <summary>
    /// Statisztikák statisztika tömbként
    /// </summary>
    /// <returns></returns>
    public static GAchievement[] GetGAchievements()
    {
        // Flattens every element in the order dict.Values enumerates them. OnGAchievementDone,
        // SyncGAchievements and Save walk the same order, so a position in this array is the
        // external achievement index; for example, the five Coins goals take 0–4 and the Points
        // goals take 5–9.
        List<GAchievement> list = new List<GAchievement>();
        foreach (GAchievementSet set in dict.Values)
        {
            foreach (GAchievement iv in set.Elements)
            {
                list.Add(iv);
            }
        }
        return list.ToArray();
    }

    public static GAchievementSet[] GetGAchievementSets()
    {
        // Returns the set objects themselves, so changes made through the array affect the
        // library.
        List<GAchievementSet> list = new List<GAchievementSet>();
        foreach (GAchievementSet set in dict.Values)
        {
            list.Add(set);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Lekérdezi a statisztikák currenter aktiv tagját
    /// </summary>
    /// <param name="index"></param>
    /// <param name="mission"></param>
    /// <returns></returns>
    public static GAchievementSet Get(int index, bool mission) {
        // In mission mode, the set is returned only if one of the current preset's goals names
        // this key and that goal is not yet done; otherwise the result is null. Without mission
        // mode any key is returned, and an unknown key throws KeyNotFoundException.
        if (mission)
        {
            for (int i = 0; i < MissionPresets[ActiveMission].GetLength(0); i++)
            {
                if (index == MissionPresets[ActiveMission][i, 0] && !(dict[index].Elements[MissionPresets[ActiveMission][i, 1]].Done))
                {
                    return dict[index];
                }
            }
            return null;
        }
        return dict[index];
    }

    /// <summary>
    /// Tejesítette a júzer az összes statisztikát?
    /// </summary>
    /// <returns></returns>
    public static bool IsComplete()
    {
        // Becomes false as soon as any element is not done; break leaves only the inner loop,
        // which does not change the result.
        bool answer = true;
        foreach (GAchievementSet set in dict.Values)
        {
            foreach (GAchievement iv in set.Elements)
            {
                if (!iv.Done)
                {
                    answer = false;
                    break;
                }
            }
        }
        return answer;
    }

    /// <summary>
    /// Tejesítette a júzer az összes statisztikát a jelenlegi missionre bebontva?
    /// </summary>
    /// <returns></returns>
    public static bool IsMissionComplete()
    {
        // True only when all three goals of the current preset are done.
        int[,] mission = MissionPresets[ActiveMission];
        bool answer = true;
        for (int i = 0; i < mission.GetLength(0); i++)
        {
            if (!dict[mission[i,0]].Elements[mission[i, 1]].Done)
            {
                answer = false;
                break;
            }
        }
        return answer;
    }

    public static void NextMissions()
    {
        // Advances one preset but stops on the last; for example, with 10 presets ActiveMission
        // never goes above 9.
        ActiveMission = Mathf.Min(ActiveMission + 1, MissionPresets.Count - 1);
    }

    /// <summary>
    /// Kihagyja a missiont a user a jelenlegi missionre bebonntva
    /// </summary>
    public static void SkipMission()
    {
        // Marks the first unfinished goal of the current preset done, then saves whether or not
        // anything changed.
        int[,] mission = MissionPresets[ActiveMission];
        GAchievement temp = null;
        for (int i = 0; i < mission.GetLength(0); i++)
        {
            if (!dict[mission[i, 0]].Elements[mission[i, 1]].Done)
            {
                temp = dict[mission[i, 0]].Elements[mission[i, 1]];
                break;
            }
        }
        if (temp != null)
        {
            temp.Done = true;
        }
        Save();
    }

    public static void SkipMission(int i)
    {
        
        // i is a row of the current preset (0–2). Only an unfinished goal is marked done, saved
        // and reported; a goal that is already done leaves everything untouched.
        int[,] mission = MissionPresets[ActiveMission];
        GAchievement temp = null;
        if (!dict[mission[i, 0]].Elements[mission[i, 1]].Done)
        {
            temp = dict[mission[i, 0]].Elements[mission[i, 1]];
        }
        if (temp != null)
        {
            temp.Done = true;
            Save();
            OnGAchievementDone(temp);
        }
    }

    /// <summary>
    /// Ełbb meghívandó function ha egy bizonyos statisztika teljesítve lett (külhoni requesthez)
    /// </summary>
    public static void OnGAchievementDone(GAchievement completeGAchievement)
    {
        // Counts through the flattened order to find the element by reference, then passes its
        // position to UnlockAchievement on the social singleton.
        int index = 0;
        foreach (GAchievementSet set in dict.Values)
            foreach (GAchievement iv in set.Elements)
            {
                if (completeGAchievement == iv)
                {
                    SingletonBehaviour<RoboSocial>.Instance.UnlockAchievement(index);
                }
                index++;
            }
    }

    /// <summary>
    /// Facebook teljesített statisztikák szinkronozása a játék statisztikáival
    /// </summary>
    /// <param name="cloudGAchievements"></param>
    /// <returns></returns>
    public static bool[] SyncGAchievements(bool[] cloudGAchievements)
    {
        // Merges two completion lists by logical OR. The returned array is true wherever either
        // side is done, and a locally undone element is marked done when the cloud list says it is
        // done.
        int index = 0;
        bool[] answers = new bool[cloudGAchievements.Length];
        foreach (GAchievementSet set in dict.Values)
            foreach (GAchievement iv in set.Elements)
            {
                // Elements beyond the cloud array's length keep their local state and only log a
                // warning.
                if (index < answers.Length)
                {
                    answers[index] = cloudGAchievements[index];
                    if (iv.Done != cloudGAchievements[index])
                    {
                        if (iv.Done)
                        {
                            answers[index] = true;
                        } else
                        {
                            iv.Done = true;
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("GAchievements exceeded: count " + answers.Length);
                }
                index++;
            }
        // Persists the merged flags, then refreshes the mission and achievement UI singletons,
        // which must exist at this point.
        Save();
        SingletonBehaviour<ScoreScript>.Instance.UpdateMissions();
        SingletonBehaviour<MenuAchivments>.Instance.setAchivments();
        return answers;
    }

    public static bool GetMissionStatus(int i)
    {
        // i selects one of the current preset's three rows.
        int[,] mission = MissionPresets[ActiveMission];
        return dict[mission[i, 0]].Elements[mission[i, 1]].Done; 
    }

    /// <summary>
    /// Statisztikák betöltése playerPrefsből
    /// </summary>
    public static void Load()
    {
        // Values are stored as "local;global;" per set, so the split ends with an empty entry; the
        // loop steps by two and stops before that entry. For example, "3;10;" gives {"3","10",""}
        // and one pass, which sets key 0's values. A missing key yields an empty string and no
        // passes.
        string loadstring = PlayerPrefs.GetString("GAchievements");
        string[] split = loadstring.Split(';');
        for (int i = 0; i < split.Length - 1; i += 2)
        {
            dict[i / 2].LocalValue = int.Parse(split[i]);
            dict[i / 2].GlobalValue = int.Parse(split[i + 1]);
            // Recalculating after both values are set picks the active local and global goals from
            // the loaded progress.
            dict[i / 2].RecalculateAchivments();
        }

        string loadbool = PlayerPrefs.GetString("GAchievementsComplete");
        // Done flags are read in key order 0, 1, 2… with one running index k over the flat list,
        // matching the order in which Save wrote them. bool.Parse accepts the True/False text
        // written by bool.ToString.
        if (loadbool != string.Empty)
        {
            string[] split2 = loadbool.Split(';');
            int j = 0;
            int k = 0;
            for (; j < dict.Values.Count; j++)
            {
                for(int l = 0; l < dict[j].Elements.Length; l++)
                {
                    dict[j].Elements[l].Done = bool.Parse(split2[k]);
                    k++;
                }
            }
        }
        // Moves ActiveMission forward while the current preset is fully done and some achievement
        // is still open.
        while (IsMissionComplete() && !IsComplete())
        {
        	NextMissions();
        }
    }

    /// <summary>
    /// Statisztikák lementése
    /// </summary>
    public static void Save() {
        string writestring = string.Empty;
        foreach (GAchievementSet set in dict.Values)
        {
            // LocalValue keeps the best per-run value: it is raised to GameValue whenever the
            // current run went higher.
            set.LocalValue = Mathf.Max(set.LocalValue, set.GameValue);
            writestring += set.LocalValue.ToString() + ";" + set.GlobalValue.ToString() + ";";
        }
        string writebool = string.Empty;
        foreach (GAchievementSet set in dict.Values)
        {
            foreach (GAchievement iv in set.Elements)
            {
                // Done flags are written in the same flattened order used elsewhere.
                writebool += iv.Done.ToString() + ";";
            }
        }
        PlayerPrefs.SetString("GAchievementsComplete", writebool);
        PlayerPrefs.SetString("GAchievements", writestring);
        // Writes both keys to storage immediately.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Teljes statisztikák resetelése
    /// </summary>
    public static void Reset()
    {
        foreach(GAchievementSet set in dict.Values)
        {
            // set.Reset zeroes the values and clears the active indices. After the flags are
            // cleared, RecalculateAchivments finds every goal above zero unmet and makes the first
            // local and first global goal of each set, where present, active.
            set.Reset();
            foreach(GAchievement iv in set.Elements)
            {
                iv.Done = false;
                iv.Used = false;
            }
            set.RecalculateAchivments();
        }
        // Saving overwrites the stored progress with the cleared state.
        Save();
    }
}
