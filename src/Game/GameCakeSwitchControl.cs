using UnityEngine;
using ZenmeNia;
using System;

namespace Game{
    public class GameCakeSwitchControl : MonoBehaviour {

        [SerializeField]
        private MeshRenderer m_MeshRender;
        [SerializeField]
        private Texture m_Texture_On;
        [SerializeField]
        private Texture m_Texture_Off;



        private Animation m_Animation;

        private bool m_SwitchState;

        void Awake() {
            m_Animation = GetComponent<Animation>();
        }

        /// <summary>
        /// Ignored when already on or turning on; stops a pending off so the last request wins. The
        /// state changes at the request, the texture only after the clip has played.
        /// </summary>
        public void PlayOn(Action action = null){
            if (m_SwitchState)return;
            StopAllCoroutines();
            m_SwitchState = true;

		    StartCoroutine(m_Animation.WaitForPlay("on", () =>{

                m_MeshRender.material.SetTexture("_MainTex", m_Texture_On);
                if (action != null) {
                    action();
                }
		    }));
        }

        public void PlayOff(Action action = null){
            if (!m_SwitchState) return;
            StopAllCoroutines();
            m_SwitchState = false;
            StartCoroutine(m_Animation.WaitForPlay("off", () => {
                m_MeshRender.material.SetTexture("_MainTex", m_Texture_Off);
                if (action != null) {
                    action();
                }
            }));
        }



    }
}
