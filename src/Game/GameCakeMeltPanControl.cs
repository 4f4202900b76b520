/*
 * Shows and animates a pan model. Awake hides m_Render at partial alpha. PlayFadeIn shows it and
 * fades it to opaque while the "ready" clip plays. PlayPour plays "pour" at 1.5x speed and runs
 * m_UVAni within that clip's timing. ShowPan simply shows it fully opaque.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game
{
    public class GameCakeMeltPanControl : MonoBehaviour
    {
        [SerializeField]
        SkinnedMeshRenderer m_Render;

        [SerializeField]
        private GameUVAnimation m_UVAni;

        Animation m_Animaiton;

		void Awake()
		{
			// 40 / 51f divides by a float, so the alpha is a fraction rather than the 0 of integer
			// division.
			m_Render.material.SetMaterialAlpha(40 / 51f);
			m_Render.gameObject.SetActive(false);
		}
        void Start()
        {
            
            // PlayFadeIn and PlayPour use this cached Animation, so they rely on Start having run
            // first.
            m_Animaiton = GetComponent<Animation>();

        }

        public IEnumerator PlayFadeIn()
        {
			m_Render.material.SetMaterialAlpha(40 / 51f);
            m_Render.gameObject.SetActive(true);

			LeanTween.value(gameObject,(percent)=>
			{
				m_Render.material.SetMaterialAlpha(percent);
			}, 40 / 51f, 1f, 1f);
            yield return m_Animaiton.WaitForPlay("ready");

        }

        public IEnumerator PlayPour()
        {
            m_Animaiton["pour"].speed = 1.5f;
            m_Animaiton.Play("pour");

            // The earlier waits add up to 0.4 + 0.4666666 + 0.2 = 1.0666666 s, and the last wait
            // uses the rest of the sped-up clip. For example, a 3 s clip gives a length of 2 and a
            // final wait of about 0.93 s.
            float length = m_Animaiton.GetClipLength("pour") / 1.5f;

            yield return new WaitForSeconds(0.4f + 0.4666666f);
			TallenorAudio.PlaySound(TallenorAudioID.Cake_Stove_Pour);
			yield return new WaitForSeconds(0.2f);
            m_UVAni.StartShow();

            yield return new WaitForSeconds(length - 1.0666667f);
            m_UVAni.EndShow();

        }

        public void ShowPan()
        {
            m_Render.gameObject.SetActive(true);
            m_Render.material.SetMaterialAlpha(1);
        }

    }
}
