/// <summary>
/// GAchievement objects using and constucting
/// </summary>

using System;
using UnityEngine;

/// <summary>
/// GAchievement egy statisztika 
/// </summary>
[Serializable]
public class GAchievement
{
    //Achivement típusok
    public enum EAchivmentType
    {
        /// <summary>
        /// Values are dictionary keys, mission preset entries and the set keys Load rebuilds as
        /// 0..n-1, so they must stay contiguous from 0, and new values go last.
        /// </summary>
        Coins, //Pénz
        Points,//Pont
        Powerup, //Power-Up
        DoubleJump, //Dupla ugrás
        Roll,//Roll
        Jump,//Ugrás
        AirChangeLine,//Levegőben pályaváltás
        RollFromAir,//Roll levegőben
        ImmortalityUse,//Halhatatlanság használás
        CharacterBuy,//Karakter vásárlás
        Upgrade,//Karakter fejlesztés
        FullUpgrade,//Teljes fejlesztés
        BonusLevel,//Bónusz pálya
        FacebookPost//Facebook megosztás

    }

    /// <summary>
    /// HideInInspector applies to Name only.
    /// </summary>
    [HideInInspector]
    //Statisztika neve
    public string Name;

    //statisztika elérése esetén a feliratjkozó üzenet
    public string Description;

    //statisztika meg lett e szerezve
    public bool Done;

    //statisztika ächiveve lett e
    public bool Used;

    //statisztika globális e
    public bool Global;

    //statisztka max értéke
    public int MaxValue;

    public GAchievement(string name, string description, int maxValue, bool isGlobal = false, bool done = false)
    {
        this.Name = name;
        this.Description = description;
        this.Done = done;
        this.Global = isGlobal;
        this.MaxValue = maxValue;
        this.Used = false;
    }

}

/// <summary>
/// GAchivement csoport egy statisztikagyűjteményt képvisel
/// </summary>
[Serializable]
public class GAchievementSet
{
    //Statisztika értékek amiket az egészhez tartozó statisztikák tartalmazhatnak
    public GAchievement[] Elements;

    //Legloblálisabni statisztika maxérték
    public int GlobalValue;

    //Lokális statisztika maxérték
    public int LocalValue;

    //Statisztika jelenlegi értéke
    public int GameValue;

    //Még aktív globális statisztika
    public bool IsGlobalDone;

    //Még aktív lokális statisztika
    public bool IsLocalDone;

    //Statisztika csoport elére használt név
    [HideInInspector]
    public string Name = string.Empty;

    //Jelenleg aktív statisztika indexe
    private int _activeLocal = -1;

    //Jelenleg aktív globális statisztika indexe
    private int _activeGlobal = -1;

    /// <summary>
    /// Jelenleg aktív statisztikák újrakalkulálása
    /// </summary>
    public void RecalculateAchivments()
    {
        // For each kind, global and local, marks Done every leading element whose MaxValue is
        // within the stored value and makes the first unreached one active. This assumes ascending
        // MaxValue within each kind and only acts while the active index is -1. With Coins at
        // GlobalValue 6000, elements 0 and 1 are marked Done and 2 becomes active.
        for (int i = 0; i < Elements.Length; i++)
        {
            if (Elements[i].Global == true)
            {
                if (_activeGlobal == -1)
                {
                    if (Elements[i].MaxValue <= GlobalValue)
                    {
                        Elements[i].Done = true;
                    }
                    else
                    {
                        _activeGlobal = i;
                    }
                }
            }
            else
            {
                if (_activeLocal == -1)
                {
                    if (Elements[i].MaxValue <= LocalValue)
                    {
                        Elements[i].Done = true;
                    }
                    else
                    {
                        _activeLocal = i;
                    }
                }
            }
        }
        // Still -1 when every element of that kind is reached or none exists.
        if (_activeLocal == -1)
        {
            IsLocalDone = true;
        }
        if (_activeGlobal == -1)
        {
            IsGlobalDone = true;
        }
    }

    /// <summary>
    /// Aktív achievement
    /// </summary>
    /// <param name="global"></param>
    /// <returns></returns>
    public GAchievement GetActive(bool global = false)
    {
        // Null once that kind's chain is finished.
        GAchievement answer = null;
        if (global)
        {
            if (_activeGlobal != -1)
            {
                answer = Elements[_activeGlobal];
            }
        }
        else
        {
            if (_activeLocal != -1)
            {
                answer = Elements[_activeLocal];
            }
        }
        return answer;
    }

    /// <summary>
    /// achivement elérése
    /// </summary>
    public void SetDone(bool global = false)
    {
        bool check = true;
        // Only call while GetActive(global) is non-null, because index -1 throws
        // IndexOutOfRangeException.
        int i = (global == true ? _activeGlobal : _activeLocal);
        Elements[i].Done = true;
        // The next element of the same kind becomes active regardless of its MaxValue.
        for (int j = i + 1; j < Elements.Length; j++)
        {
            if (Elements[j].Global == global)
            {
                i = j;
                check = false;
                break;
            }
        }
        if (check)
        {
            if (global)
            {
                IsGlobalDone = true;
                _activeGlobal = -1;

            } else
            {
                IsLocalDone = true;
                _activeLocal = -1;
            }
        }
        else
        {
            i = (global ? _activeGlobal = i : _activeLocal = i);
        }
    }

    /// <summary>
    /// Minden statisztika értéknek visszatérési értékeinek resetelése
    /// </summary>
    internal void Reset()
    {
        // Done flags are left alone here and cleared by GAchievementLibrary.Reset.
        this.GlobalValue = 0;
        this.LocalValue = 0;
        this.GameValue = 0;
        this.IsGlobalDone = false;
        this.IsLocalDone = false;
        this._activeLocal = -1;
        this._activeGlobal = -1;
    }
}
