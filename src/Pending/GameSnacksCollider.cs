// PENDING, issue 12: the smallest part of the first commit's Game/GameSnacksCollider.cs (issue 8
// brings it into the build; it needs the decoration stage and Spine). The contest's vote dishes
// place their toppers with its two tables. Drop this file when Game/GameSnacksCollider.cs is in
// the build.
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One snack slot on the decorating stage (here only its topper tables).
    /// </summary>
    public class GameSnacksCollider : TabTale.GameView
    {
        /// <summary>
        /// pIndex is the frosting row from 1 to 8; pTopperIndex does not change the result. Any
        /// other row uses a point 0.1 above the origin.
        /// </summary>
        public static Vector3 getTopLocalPos(int pIndex, int pTopperIndex) {
            switch (pIndex) {
            case 1 :
                return new Vector3 (0.0033f, 0.0873f, -0.009f);
            case 2 :
                return new Vector3 (0.0021f, 0.0857f, -0.0028f);
            case 3 :
                return new Vector3 (-0.0031f, 0.0816f, -0.0032f);
            case 4 :
                return new Vector3 (0.0033f, 0.0806f, -0.0121f);
            case 5 :
                return new Vector3 (0.0039f, 0.0484f, -0.0065f);
            case 6 :
                return new Vector3 (0.005f, 0.0753f, -0.0103f);
            case 7 :
                return new Vector3 (0.0006f, 0.0517f, -0.01f);
            case 8 :
                return new Vector3 (0.005f, 0.0588f, -0.0084f);
            default :
                return new Vector3 (0, 0.1f, 0);
            }
        }

        /// <summary>
        /// Any index not listed gets -90 on X.
        /// </summary>
        public static Vector3 getTopLocalRotation(int pIndex) {
            switch (pIndex) {
            case 2 :
                return new Vector3 (-44.88928f, 13.04814f, -28.77954f);
            case 3 :
                return new Vector3 (-140.934f, 36.73747f, -2.281006f);
            case 6 :
                return new Vector3 (-83.08536f, 0.0f, 0.0f);
            case 7 :
                return new Vector3 (-84.51189f, 0.0f, 0.0f);
            default :
                return new Vector3 (-90, 0, 0);
            }
        }
    }
}
