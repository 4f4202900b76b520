/*
 * Flips a stove switch. SetState plays the matching sound and switch clip. When a light renderer
 * is set, it also tweens the alpha of its _TintColor over one second: 0 to 1 for on, 1 to 0 for
 * off.
 */
using TabTale;
using ZenmeNia;
using UnityEngine;

namespace Game{
    public class GameSwitchControl : MonoBehaviour{

        [SerializeField]
        Animation m_Switch;
        [SerializeField]
        Renderer m_LightRenderer;

        public void SetState(bool enable) {
            if (enable) {
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Stove_TurnOn, false);
                m_Switch.Play("on");

                if (m_LightRenderer != null) {
                    LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((value) => { 
                        // The colour is read each frame so only alpha changes and the RGB is kept.
                        var tColor = m_LightRenderer.material.GetColor("_TintColor");
                        m_LightRenderer.material.SetColor("_TintColor", new Color(tColor.r, tColor.g, tColor.b, Mathf.Clamp(value, 0, 1))); 
                    });
                }
            }
            else {
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Stove_TurnOff, false);
                m_Switch.Play("off");

                if (m_LightRenderer != null) {
                    LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((value) => {
                        var tColor = m_LightRenderer.material.GetColor("_TintColor");
                        m_LightRenderer.material.SetColor("_TintColor", new Color(tColor.r, tColor.g, tColor.b, Mathf.Clamp(value, 0, 1))); 
                    });
                }
            }
        }
    }
}
