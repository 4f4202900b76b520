/*
 * Marks a cookie dough spot collider with its slot index.
 */
using UnityEngine;

public class GameCookieDoughColliderTag : MonoBehaviour
{
    public int m_Index;
}
