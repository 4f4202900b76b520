/*
 * Holds one animation data object per clip, each built from a fixed clip name, for the player, the
 * girls and the boy. Nothing here chooses a clip; callers pick a field by name. Clip names follow
 * an area, role and action pattern in lower case, with numbered variants from 01 to 03.
 */
namespace Game
{
	/// <summary>
	/// The animation clips of the player and the customers, one object a clip, shared by the whole game.
	/// </summary>
	public class GameAnimatorData
	{
		/// <summary>
		/// The only clip under the common prefix; every other clip here is named for the bakery.
		/// </summary>
		public CCAnimationData CA_Common_PlayerStandby = new CCAnimationData("common_player_standby");
		/// <summary>
		/// Player clips: one each for happy, walk and clap, then three numbered dialogue variants.
		/// </summary>
		public CCAnimationData CA_Bakery_PlayerHappy = new CCAnimationData("bakery_player_happy");
		public CCAnimationData CA_Bakery_PlayerWalk = new CCAnimationData("bakery_player_walk");
		public CCAnimationData CA_Bakery_PlayerClap = new CCAnimationData("bakery_player_clap");
		/// <summary>
		/// Dialogue variants are separate fields, so choosing among 01, 02 and 03 happens in the
		/// caller, not here.
		/// </summary>
		public CCAnimationData CA_Bakery_PlayerDialogue01 = new CCAnimationData("bakery_player_dialogue01");
		public CCAnimationData CA_Bakery_PlayerDialogue02 = new CCAnimationData("bakery_player_dialogue02");
		public CCAnimationData CA_Bakery_PlayerDialogue03 = new CCAnimationData("bakery_player_dialogue03");
		/// <summary>
		/// Girls clips: dialogue, happy, leave and pose come in three numbered variants; payment
		/// has only 01, and standby and no are single.
		/// </summary>
		public CCAnimationData CA_Bakery_GirlsDialogue01 = new CCAnimationData("bakery_girls_dialogue01");
		public CCAnimationData CA_Bakery_GirlsDialogue02 = new CCAnimationData("bakery_girls_dialogue02");
		public CCAnimationData CA_Bakery_GirlsDialogue03 = new CCAnimationData("bakery_girls_dialogue03");
		public CCAnimationData CA_Bakery_GirlsHappy01 = new CCAnimationData("bakery_girls_happy01");
		public CCAnimationData CA_Bakery_GirlsHappy02 = new CCAnimationData("bakery_girls_happy02");
		public CCAnimationData CA_Bakery_GirlsHappy03 = new CCAnimationData("bakery_girls_happy03");
		public CCAnimationData CA_Bakery_GirlsLeave01 = new CCAnimationData("bakery_girls_leave01");
		public CCAnimationData CA_Bakery_GirlsLeave02 = new CCAnimationData("bakery_girls_leave02");
		public CCAnimationData CA_Bakery_GirlsLeave03 = new CCAnimationData("bakery_girls_leave03");
		public CCAnimationData CA_Bakery_GirlsPose01 = new CCAnimationData("bakery_girls_pose01");
		public CCAnimationData CA_Bakery_GirlsPose02 = new CCAnimationData("bakery_girls_pose02");
		public CCAnimationData CA_Bakery_GirlsPose03 = new CCAnimationData("bakery_girls_pose03");
		public CCAnimationData CA_Bakery_GirlsPayment01 = new CCAnimationData("bakery_girls_payment01");
		public CCAnimationData CA_Bakery_GirlsStandby = new CCAnimationData("bakery_girls_standby");
		public CCAnimationData CA_Bakery_GirlsNo = new CCAnimationData("bakery_girls_no");
		/// <summary>
		/// Boy clips mirror the girls set name for name, swapping girls for boy, so both lists hold
		/// the same fifteen actions in the same order.
		/// </summary>
		public CCAnimationData CA_Bakery_BoyDialogue01 = new CCAnimationData("bakery_boy_dialogue01");
		public CCAnimationData CA_Bakery_BoyDialogue02 = new CCAnimationData("bakery_boy_dialogue02");
		public CCAnimationData CA_Bakery_BoyDialogue03 = new CCAnimationData("bakery_boy_dialogue03");
		public CCAnimationData CA_Bakery_BoyHappy01 = new CCAnimationData("bakery_boy_happy01");
		public CCAnimationData CA_Bakery_BoyHappy02 = new CCAnimationData("bakery_boy_happy02");
		public CCAnimationData CA_Bakery_BoyHappy03 = new CCAnimationData("bakery_boy_happy03");
		public CCAnimationData CA_Bakery_BoyLeave01 = new CCAnimationData("bakery_boy_leave01");
		public CCAnimationData CA_Bakery_BoyLeave02 = new CCAnimationData("bakery_boy_leave02");
		public CCAnimationData CA_Bakery_BoyLeave03 = new CCAnimationData("bakery_boy_leave03");
		public CCAnimationData CA_Bakery_BoyPose01 = new CCAnimationData("bakery_boy_pose01");
		public CCAnimationData CA_Bakery_BoyPose02 = new CCAnimationData("bakery_boy_pose02");
		public CCAnimationData CA_Bakery_BoyPose03 = new CCAnimationData("bakery_boy_pose03");
		public CCAnimationData CA_Bakery_BoyPayment01 = new CCAnimationData("bakery_boy_payment01");
		public CCAnimationData CA_Bakery_BoyStandby = new CCAnimationData("bakery_boy_standby");
		public CCAnimationData CA_Bakery_BoyNo = new CCAnimationData("bakery_boy_no");
		/// <summary>
		/// Only the girls have a linkwalk clip; it sits after the boy set and has no boy
		/// counterpart.
		/// </summary>
		public CCAnimationData CA_Bakery_GirlsLinkWalk = new CCAnimationData("bakery_girls_linkwalk");
	}
}
