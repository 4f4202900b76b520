/*
 * Tags a collider with an integer index that other code can read.
 */
using UnityEngine;

public class GameOilColliderTag : MonoBehaviour {

    public int m_Index;
    public GameOilColliderTag() {
    }
}
