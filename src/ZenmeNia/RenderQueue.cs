/*
 * Named render queue numbers, equal to Unity's standard queues, from Background at 1000 to Overlay
 * at 4000.
 */
using UnityEngine;

namespace ZenmeNia
{
	public enum RenderQueue
	{
		Background = 1000,
		Geometry = 2000,
		AlphaTest = 2450,
		GeometryLast = 2500,
		Transparent = 3000,
		Overlay = 4000
	}
}
