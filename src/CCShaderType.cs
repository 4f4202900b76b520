/*
 * Three shader transparency levels; Transparent_Non is the default (zero) value.
 */
using UnityEngine;

public enum CCShaderType {
	Transparent_Non,
	Transparent_Half,
	Transparent_All
}
