/*
 * Spawns and plays the milk carton prop. Create instantiates the "cake_juice_milk" prefab under a
 * parent. Play runs its animation while a side coroutine starts the pour sound and UV stream one
 * second in. When the clip ends, the stream and box are hidden and the object is moved under
 * rotate_root.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game {
	public class GameCakeJuiceMilk : MonoBehaviour {

        [SerializeField]
        private GameObject m_Box;
        [SerializeField]
        private GameUVAnimation m_UVAni;

		private Animation m_Animation;

        public static GameCakeJuiceMilk Create(Transform parent) {
            return TallenorLoad.Instantiate<GameCakeJuiceMilk>("cake_juice_milk", parent, TallenorLoad.TransStayOption.Non);
        }

		public IEnumerator Play(Transform rotate_root) {
			m_Animation = GetComponent<Animation>();
		    StartCoroutine(PlaySound());
			yield return m_Animation.WaitForPlay();

            m_UVAni.EndShow();
            m_Box.gameObject.SetActive(false);
            transform.parent = rotate_root;

		}

        private IEnumerator PlaySound(){
           
            yield return new WaitForSeconds(1);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Milk_Pour);
            m_UVAni.StartShow();

        }
	}
}
