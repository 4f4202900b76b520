using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers on the game's arrays, lists and collections.
/// </summary>
public static class CCCollectionExtensions
{
	/// <summary>
	/// Runs the action on each item (for arrays and collections, as List.ForEach does on lists).
	/// </summary>
	public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
	{
		foreach (T item in items)
		{
			action(item);
		}
	}

	/// <summary>
	/// A random item of the list; the default value when the list is empty.
	/// </summary>
	public static T GetRandomItem<T>(this List<T> items)
	{
		return items.Count == 0 ? default(T) : items[UnityEngine.Random.Range(0, items.Count)];
	}
}
