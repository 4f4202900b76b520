/*
 * Marks a dough collider with an index read by other code.
 */
using UnityEngine;

public class GameDoughColliderTag : MonoBehaviour
{
    public int m_Index;
}
