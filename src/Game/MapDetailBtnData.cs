/*
 * Plain data for one map detail button: its recipe item, lock type, coin price, index and
 * position.
 */
using ZenmeNia;
using UnityEngine;

namespace Game
{
    public class MapDetailBtnData
    {
        public int btnIdex = 0;

        public RecipeItemID itemId = RecipeItemID.ChocolateBirthdayCake;

        public TallenorLockType lockType = TallenorLockType.Non;

        public int btnPrice = 0;

        public Vector3 btnPos = Vector3.zero;
    }
}
