/*
 * On click, after the base handler, wipes saved state: it deletes all PlayerPrefs, clears Unity's
 * cache and deletes DB/game.db under the persistent data path if the file exists. It then shows a
 * restart message for three seconds.
 */
using UnityEngine;
using System.IO;

public class StoreResetButton : ZenmeNia.TallenorUINormalButton {

	#region implemented abstract members of TallenorUIButton

	protected override void OnClick ()
	{ 
		base.OnClick ();
		Reset ();         
	}

	#endregion

	void Reset(){
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save ();
		Caching.CleanCache ();
		string dbPath = Application.persistentDataPath + "/DB/game.db";
		if (File.Exists (dbPath)) {
			File.Delete (dbPath);
		} 
		CCLog.ShowPopMsg ("please restart the game, make sure the reset availably", 3.0f);
	}
}
