/*
 * After the base click, sets the injected record to level 13 with 50000 total and current
 * experience, and resets the task difficulty list.
 */
using UnityEngine;

using Game;

public class TempGodButton : ZenmeNia.TallenorGodButton 
{
	[Inject]
	public GameRecordStateModel recordStateModel{ get; set; }

	protected override void OnClick ()
	{
		base.OnClick ();
		recordStateModel.curUserLevel = 13;
		recordStateModel.ResetTaskDifficultyList ();
		recordStateModel.totalExpValue = 50000;
		recordStateModel.curExpValue = 50000;
	}
}
