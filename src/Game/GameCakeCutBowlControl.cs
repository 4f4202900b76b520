/*
 * Keeps the bowl hidden and out of place until Play, which shows it and slides it back to its
 * placed local x.
 */
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameCakeCutBowlControl : MonoBehaviour
    {
        private float m_ShowPos;

        private void Awake()
        {
            m_ShowPos = transform.localPosition.x;
            // The offset that Play later removes with a 0.3-second slide.
            transform.AddLocal_X(0.25f);
            gameObject.SetActive(false);
        }

        public void Play() {
            gameObject.SetActive(true);
            LeanTween.moveLocalX(gameObject, m_ShowPos, 0.3f);
        }
    }
}
