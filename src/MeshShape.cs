/*
 * Holds an edge split, a scalar with two split edges, and four mesh shape kinds.
 */
using UnityEngine;

using ZenmeNia;
using Game;

public struct EdgeHit
{
	public float scalar;
	public Edge splitA;
	public Edge splitB;
}

public enum MeshShapeType
{
	Fill,
	Tube,
	Box,
	Ribbon,
}
