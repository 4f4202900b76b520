using UnityEngine;

namespace Game
{
    /// <summary>
    /// 切奇异果动画碰撞盒类
    /// </summary>
    public class GameCakeKiwiCollider : MonoBehaviour

    {
        /// <summary>
        /// 奇异果的索引 标识是左半边奇异果还是右半边奇异果
        /// </summary>
        public int index = 0;

    }
}
