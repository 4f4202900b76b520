/*
 * Allowed drag directions; Both is the default and None is last.
 */
using UnityEngine;

namespace ZenmeNia
{
	public enum DragMoveType
	{
		Both,
		Horizontal,
		Vertical,
		None
	}
}
