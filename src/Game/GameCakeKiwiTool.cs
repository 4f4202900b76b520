/*
 * Moves the tool under the pointer while keeping its world z, then turns it level to face away
 * from m_LookTrans. GetCutPos reports m_CutTrans's world position.
 */
using UnityEngine;

namespace Game
{
    public class GameCakeKiwiTool : MonoBehaviour
    {
        [SerializeField] private Transform m_CutTrans;
        [SerializeField] private Transform m_LookTrans;

        public Vector3 GetCutPos()
        {
            return m_CutTrans.transform.position;
        }

        public void UpdatePosition()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // This is the ray parameter where the ray's z equals the tool's current z.
            var t = (transform.position.z - ray.origin.z) / ray.direction.z;
            Vector3 pos = ray.GetPoint(t);
            transform.position = pos;
            //工具的旋转方向始终计算为此时工具的坐标点-骨头的坐标点
            Vector3 lookDir = transform.position - m_LookTrans.position;
            // Zeroing y turns the tool only around the world up axis.
            lookDir.y = 0;
            transform.rotation = Quaternion.LookRotation(lookDir);
        }

    }
}
