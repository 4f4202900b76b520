/*
 * Three platform targets; iOS is the default (zero) value.
 */
using UnityEngine;

namespace ZenmeNia
{
	public enum MultiPlatformType
	{
		iOS,
		GooglePlay,
		Amazon
	}
}
