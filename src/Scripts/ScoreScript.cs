/*
 * Counts achievement events for the session and drives mission and global achievement progress
 * from those counts. Awake loads the achievement library, copies its sets into Sets and builds the
 * mission text. Each OnAchivment call adds to a per-name counter, raises ScoreAdded, then checks
 * the matching set's active mission and global achievement. A completion shows a HUD message,
 * marks the set done and calls UpdateMissions, which may advance the mission group, rebuilds
 * ActiveMissions and saves.
 */
using UnityEngine;

using System.Linq;

public class ScoreScript : SingletonBehaviour<ScoreScript> {

#region Missions
	private float
		comboTimeLeft;
	public float
		StopComboTime = 5f;
	private System.Collections.Generic.Dictionary<string, int>
		dict;
	
	public System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<string>>
		Combos;
	public string[]
		ActiveMissions;
	public GAchievementSet[]
		Sets;
	public bool
		GAchievementsDone;

	private void BuildActiveMissionsArray(){
		// In each preset row, column 0 indexes Sets and column 1 indexes that set's Elements. Sets
		// must therefore keep the library dictionary's value order.
		var preset = GAchievementLibrary.MissionPresets[GAchievementLibrary.ActiveMission];
		ActiveMissions = new string[preset.GetLength(0)];
		for(int i=0; i<ActiveMissions.Length; i++){
			ActiveMissions[i] = Sets[preset[i,0]].Name + " Level: " + preset[i,1] + " Complete: " + Sets[preset[i,0]].Elements[preset[i,1]].Done;
		}
	}
	private void Awake(){
		GAchievementLibrary.Load();
		Combos = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<string>>();
		dict = new System.Collections.Generic.Dictionary<string, int>();
		Sets = GAchievementLibrary.dict.Values.ToArray();
		UpdateMissions();
	}
	private void Start(){
	}
	public delegate void OnScoreAdded(string name);
	public event OnScoreAdded ScoreAdded;
	public bool OnlyMissions;
	public void OnAchivment(GAchievement.EAchivmentType type, bool ShowText = true, int value = 1){

		string name = type.ToString();
		AddScore(name, value);

        var missionSet = GAchievementLibrary.Get((int) type, OnlyMissions);
		if(missionSet != null){        
			var missionGAchievement = missionSet.GetActive();
			if(missionGAchievement != null){
				// Equality, so completion fires once, on the call whose session count lands
				// exactly on MaxValue.
				if(dict[name] == missionGAchievement.MaxValue){
					if(ShowText) 
						ShowInfo(missionGAchievement);
					missionSet.SetDone();
					GAchievementLibrary.OnGAchievementDone(missionGAchievement);
					UpdateMissions();
				}
				// GameValue mirrors this session's count, while GlobalValue below accumulates
				// value on top of its stored total.
				missionSet.GameValue = dict[name];
				
			}
			var globalGAchievement = missionSet.GetActive(true);
			if(globalGAchievement != null){
				missionSet.GlobalValue += value;
				if(missionSet.GlobalValue == globalGAchievement.MaxValue){
					if(ShowText) 
						ShowInfo(globalGAchievement);

					missionSet.SetDone(true);
					GAchievementLibrary.OnGAchievementDone(globalGAchievement);
					UpdateMissions();
				}
			}

		}
	}
	private void ShowInfo(GAchievement GAchievement){
		SingletonBehaviour<NGuiHud>.Instance.WriteInfo("Achievement Complete!!!\n" + GAchievement.Description);
	}
    void AddScore(string competition, int value =1)
    {

        comboTimeLeft = StopComboTime;
        if (dict.ContainsKey(competition))
        {			
            dict[competition] += value;
        }
        else
        {
            dict[competition] = value;
        }
        if (ScoreAdded != null)
        {
            ScoreAdded(competition);
        }


    }
	public void UpdateMissions(){
		// Once everything is complete, later calls neither advance, rebuild nor save.
		if(GAchievementsDone) return;
		if( OnlyMissions && GAchievementLibrary.IsMissionComplete()){
			GAchievementLibrary.NextMissions();
		}
		if(GAchievementLibrary.IsComplete()){
			GAchievementsDone = true;
		}
		BuildActiveMissionsArray();
		GAchievementLibrary.Save();
	}

    void Update()
    {
    }
    void OnDestroy()
	{
		GAchievementLibrary.Save();
	}
	public bool Reset;
	public bool bSkipMission;
    public void SkipMission(int i)
    {
		GAchievementLibrary.SkipMission(i);		
		UpdateMissions();
		SingletonBehaviour<MenuAchivments>.Instance.setAchivments();
    }
#endregion
}
