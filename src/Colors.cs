/*
 * Twenty-one lowercase color names; aqua is the default (zero) value.
 */
using UnityEngine;

public enum Colors {
	aqua, black, blue, brown, cyan, darkblue, fuchsia, green, grey,
	lightblue, lime, magenta, maroon, navy, olive, purple, red, silver, teal, white, yellow
}
