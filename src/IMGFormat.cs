/*
 * Two image formats, Tga and Jpg; Tga is the default value.
 */
using UnityEngine;

public enum IMGFormat {
	Tga,
	Jpg
}
