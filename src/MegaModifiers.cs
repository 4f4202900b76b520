/*
 * Shared option enums for mesh modifiers. MegaModContext bundles a bounding box, an offset, a
 * MegaModifiers reference and a GameObject. MegaModChannel is a set of bit flags naming mesh data
 * channels.
 */
using UnityEngine;

public enum MegaInterpMethod	{ None, Linear, Bez }
public enum MegaHandleType		{ Position, Free }
public enum MegaNormType	{ Normals, Vertices, Average }
public enum MegaEffectAxis { X, Y, XY }
public enum MegaRepeatMode { Loop, Clamp, PingPong }
public enum MegaLinkSrc { Position, LocalPosition, Rotation, LocalRotation, Scale, DotRotation, Angle, RotationXY, RotationXZ, RotationYZ }
public enum MegaJobType { Modifier, FaceNormalCalc, VertexNormalCalc, FaceTangentCalc, VertexTangentCalc }
public enum MegaAffect { X, Y, Z, XY, XZ, YZ, XYZ, None }
public enum MegaAlter { Offset, Scale, Both }
public enum MegaAxis { X, Y, Z }
public enum MegaBlendAnimMode { Replace, Additive }
public enum MegaChannel { Red, Green, Blue, Alpha }
public enum MegaDeformType { Old, RayCast, NearPoint }
public enum MegaFallOff { Gauss, Linear, Point }
public enum MegaHoseSmooth { SMOOTHALL, SMOOTHNONE, SMOOTHSIDES, SMOOTHSEGS }
public enum MegaHoseType { Round, Rectangle, DSection }
public enum MegaIntegrator { Euler, Verlet, VerletTimeCorrected, MidPoint }
public enum MegaMeltMat { Ice, Glass, Jelly, Plastic, Custom }
public enum MegaMorphAnimType { Bezier, Hermite }
public enum MegaNormalMethod { Unity, Mega }
public enum MegaPaintMode { Add, Subtract, Set, Multiply }
public enum MegaRubberType { Custom, SoftRubber, HardRubber, Jelly, SoftLatex }
public enum MegaShapeEase { Linear, Sine }
public enum MegaVolumeType { Box, Sphere }
/// <summary>
/// Same four channels as MegaChannel, plus None as value 4.
/// </summary>
public enum MegaWeightChannel { Red, Green, Blue, Alpha, None }

/// <summary>
/// Context.
/// </summary>
public struct MegaModContext
{
	public MegaBox3		bbox;
	public Vector3		Offset;
	public MegaModifiers mod;
	public GameObject	go;
}

/// <summary>
/// Mod channel.
/// </summary>
public enum MegaModChannel
{
	/// <summary>
	/// Each named channel is a distinct power of two, so channels combine with bitwise OR; for
	/// example Verts | Normals is 17.
	/// </summary>
	None		= 0,
	Verts		= 1,
	UV			= 2,
	UV1			= 4,
	UV2			= 8,
	Normals		= 16,
	Tris		= 32,
	Col			= 64,
	Selection	= 128,
	/// <summary>
	/// 32767 sets bits 0 through 14, so All includes every named channel above.
	/// </summary>
	All			= 32767,
}
