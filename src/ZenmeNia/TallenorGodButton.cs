using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// A debug button: a click reports itself like any button and is logged, so a cheat that
	/// overrides OnClick shows in the log.
	/// </summary>
	public class TallenorGodButton : TallenorUINormalButton
	{
		protected override void OnClick()
		{
			base.OnClick();
			Debug.Log("god button: " + ButtonKey);
		}
	}
}
