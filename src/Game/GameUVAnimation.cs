/*
 * Scrolls the renderer's material texture sideways in repeated passes. StartShow sets m_IsShow and
 * starts ShowUVAni, which tweens the _MainTex x offset from m_StartValue to m_EndValue over m_Time
 * seconds and waits that long before the next pass. EndShow clears the flag and stops the
 * coroutine by name, but the current tween still runs to its end.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class GameUVAnimation : MonoBehaviour
    {
        private Material m_Mat;
        [SerializeField] private float m_StartValue;
        [SerializeField] private float m_EndValue;
        [SerializeField] private float m_Time;
        private bool m_IsShow;

        void Start()
        {
            // Renderer.material returns this renderer's own instance, so the scroll does not
            // change other objects sharing the asset.
            m_Mat = GetComponent<Renderer>().material;
        }

        // Update is called once per frame
        void Update()
        {
        }

        public IEnumerator ShowUVAni()
        {
            while (m_IsShow)
            {
                LeanTween.value(this.gameObject, m_StartValue, m_EndValue, m_Time).
                setOnUpdate((float value) =>
                {
                    m_Mat.SetTextureOffset("_MainTex",new Vector2(value,0));
                });
                yield return new WaitForSeconds(m_Time);
            }
        }

        public void StartShow(){
            m_IsShow = true;
            StartCoroutine("ShowUVAni") ;
        }

        public void EndShow(){
            m_IsShow = false;
            StopCoroutine("ShowUVAni") ;
        }
    }

}
