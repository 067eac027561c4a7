/*
 * Fills the achievements list in one of two modes: with MissionsEnabled, setAchivments shows the
 * active mission preset in the prewired arrays; otherwise Start clones ItemObject into 30 rows,
 * finds each row's widgets by child name, lets the grid lay them out and fills every achievement
 * from all sets. Both paths show global progress as a percentage of MaxValue and mark done
 * entries.
 */
using UnityEngine;

public class MenuAchivments : SingletonBehaviour<MenuAchivments> 
{
	
	
	public UILabel[] Titles;
	public UILabel[] Decription;
	public UILabel[] ProgressInfo;
	
	public UISprite[] ProgressBar;
	public GameObject[] CompleteMark;


	public Transform AchivmentsContent;
	public Transform[] Achivments;
	
	public Material Localmaterial, GlobalMaterial, DoneMaterial;
	public UIGrid GridController;
	
	public GameObject ItemObject;
	
	public UILabel CountInfo;
	public UILabel MultiplierInfo;
	public UILabel MissionSetInfo;
	
	// Use this for initialization
	void Start () 
	{
		if( MissionsEnabled )
			setAchivments();
		else
		{
			Achivments = new Transform [ 30 ];
			Decription = new UILabel[ 30 ];
			ProgressInfo = new UILabel[ 30 ];
			ProgressBar = new UISprite[ 30 ];
			CompleteMark = new GameObject[ 30 ];
			for( int i = 0; i < 30; i++ )
			{			
				// Row 0 reuses the template itself; the rest are clones named M00 to M29, given
				// the template's local pose under the same parent before the grid repositions
				// them.
				GameObject tmp = (i == 0 ) ? ItemObject : Instantiate(ItemObject) as GameObject;
				Achivments[ i ] = tmp.transform;
				tmp.name = ( i < 10 ? "M0" + i: "M" + i );
				tmp.transform.parent = ItemObject.transform.parent;
				tmp.transform.localPosition = ItemObject.transform.localPosition;
				tmp.transform.localRotation = ItemObject.transform.localRotation;
				tmp.transform.localScale = ItemObject.transform.localScale;
			
			
				// Iterating a Transform visits only its direct children, so the widgets must sit
				// one level below the row.
				foreach( Transform item in Achivments[i])
				{
					if( item.name == "Label-Description")
						Decription[i]=item.GetComponent<UILabel>();
					if( item.name == "Label-Percent")
						ProgressInfo[i]=item.GetComponent<UILabel>();
					if( item.name == "Mission - ProgressBar")
						ProgressBar[ i ] = item.GetComponent<UISprite>( );
					if( item.name == "Mission - Complete")
						CompleteMark[ i ] = item.gameObject;
				}
			
			}
			GridController.Reposition();
			SetAllGAchievements();
		}
	}
	
	public void setAchivments()
	{
		// Each preset row is a pair of category and element indices into GAchievementLibrary.dict.
		int[,] activeMissions = GAchievementLibrary.MissionPresets[ GAchievementLibrary.ActiveMission ];
		MissionSetInfo.text =  string.Empty + ( GAchievementLibrary.ActiveMission + 1 ) + "/" + GAchievementLibrary.MissionPresets.Count;
		// The bonus is twice the preset index: preset 3 of 5 shows "4/5" and "+6".
		MultiplierInfo.text = "+" + GAchievementLibrary.ActiveMission * 2;
		NGuiHud.GAchievementsMultiplier = GAchievementLibrary.ActiveMission * 2;
		if( !GAchievementLibrary.IsComplete() )
		{						
			for( int i = 0; i < activeMissions.GetLength( 0 ); i++ )
			{
				int categoryIndex = activeMissions[ i, 0 ];
				int elementIndex = activeMissions[ i, 1 ];				
				GAchievement element = GAchievementLibrary.dict[ categoryIndex ].Elements[ elementIndex ];				
				Titles[ i ].text = element.Name;
				Decription[ i ].text = element.Description;
				if( element.Global )
				{					
					// Progress is the category's shared GlobalValue over this element's MaxValue:
					// 30 of 40 gives 0.75 and "75%", and at 100 percent the text hides and the
					// mark shows.
					float val = (float)GAchievementLibrary.dict[ categoryIndex ].GlobalValue / element.MaxValue;
					int percent = (int)Mathf.Clamp( val * 100, 0, 100 );
					
					if( percent < 100 )
					{
						ProgressInfo[ i ].gameObject.SetActive( true );
						ProgressInfo[ i ].text = percent.ToString() + "%";					
						
						CompleteMark[ i ].SetActive( false );
						ProgressBar[ i ].fillAmount = val;
					}
					else
					{
						ProgressInfo[ i ].gameObject.SetActive( false );
						ProgressInfo[ i ].text = string.Empty;						
						CompleteMark[ i ].SetActive( true );
						ProgressBar[ i ].fillAmount = 1;
					}					
				}
				else
				{
					ProgressInfo[ i ].gameObject.SetActive( false );
					CompleteMark[ i ].SetActive( false );
					ProgressBar[ i ].fillAmount = 0;
				}
				
				// Done overrides the progress display set above.
				if( element.Done )
				{
					CompleteMark[ i ].SetActive( true );
					ProgressBar[ i ].fillAmount = 1;
				}
			}
		}	
		else
		{
			// With every preset complete, the multiplier is fixed at 20, nflRobo is set and saved
			// once, and all rows are hidden.
			MissionSetInfo.text = "Done!";
			MultiplierInfo.text = "x" + 20;
			if( !UserData.nflRobo )
			{
				UserData.nflRobo = true;
				UserData.Save();
			}
			NGuiHud.GAchievementsMultiplier = 20;
			
			for( int i = 0; i < Achivments.Length; i++ )
				Achivments[ i ].gameObject.SetActive( false );
			
		}
	}
	
	public void SetAllGAchievements()
	{
		GAchievementSet[] sets = GAchievementLibrary.GetGAchievementSets( );
		// x runs across all sets, so their elements together have to fit in the 30 rows built in
		// Start.
		int x = 0;
		int Count = 0;
		for( int s = 0; s < sets.Length; s++ )
		{
			
			for( int i = 0; i < sets[ s ].Elements.Length; i++ )
			{
				GAchievement element = sets[ s ].Elements[ i ];
				Decription[ x ].text = element.Description;			
				
				CompleteMark[ x ].SetActive( element.Done );
				
				if( element.Done )
					Count++;
				
				if( element.Global )
				{					
					// The bar takes the unclamped ratio while the label is clamped to 0 to 100.
					float val = (float)sets[ s ].GlobalValue / element.MaxValue;
					int percent = (int)Mathf.Clamp( val * 100, 0, 100 );
					
					if( percent < 100 )
					{
						ProgressInfo[ x ].gameObject.SetActive( true );
						ProgressInfo[ x ].text = percent.ToString() + "%";					
						ProgressBar[ x ].fillAmount = val;
					}
					else
					{
						ProgressInfo[ x ].gameObject.SetActive( false );
						ProgressInfo[ x ].text = string.Empty;						
						ProgressBar[ x ].fillAmount = 1;
					}					
				}
				else
				{
					ProgressInfo[ x ].gameObject.SetActive( false );
					ProgressBar[ x ].gameObject.SetActive( false );
					// Rows without a bar get a leading line break in the description.
					Decription[ x ].text = "\n" + Decription[ x ].text;
				}			
				x++;
			}
		}
		// Count is the number of done elements, shown over a fixed 30.
		MissionSetInfo.text = Count + "/30";
	}
	
	// Update is called once per frame
		
	public bool MissionsEnabled = false;
	void Update () 
	{
	}
	
	public void UpdateInfo( int index )
	{
	}
}
