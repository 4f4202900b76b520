/*
 * Four guide arrow directions; Left is the default (zero) value.
 */
using UnityEngine;

public enum GuideArrowType {
	Left,
	Right,
	Up,
	Down
}
