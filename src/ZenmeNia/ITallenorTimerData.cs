/*
 * Read-only timer state: whether timing is running, the target time, the interval, whether the
 * target is reached, and a finish count.
 */
using UnityEngine;

using ZenmeNia;

namespace ZenmeNia
{
	public interface ITallenorTimerData
	{
		bool IsTiming { get; }
		System.DateTime TargetTime { get; }
		System.TimeSpan IntervalTime { get; }
		bool IsTargetReached{ get; }
		int FinishCount{ get; }
	}

}
