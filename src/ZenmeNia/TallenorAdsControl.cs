using TabTale.Plugins.PSDK;
using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// The game's side of the publisher's ads, on the main controller: whether a rewarded video is
	/// ready to be offered.
	/// </summary>
	public class TallenorAdsControl : MonoBehaviour
	{
		public bool RVReady
		{
			get { return PSDKMgr.Instance.GetRewardedAdsService().IsAdReady(); }
		}
	}
}
