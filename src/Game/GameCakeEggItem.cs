/*
 * Drives an egg that is knocked against something and then poured. SetEndPos stores where the egg
 * returns between knocks and where it goes after the last one. Each PlayHit raises m_Index, moves
 * the main camera and the egg in, then plays the numbered hit clip and star particles. The egg
 * then either returns to its start or, once m_Index reaches 3, moves and tilts to its end pose.
 * PlayPour plays the pour clip and then turns the collider off so the egg can no longer be
 * touched.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game {
	public class GameCakeEggItem : MonoBehaviour {
		[SerializeField]
		private Collider m_Collider;
		[SerializeField]
		private GameObject m_Shadow;
		[SerializeField]
		private Transform m_CameraPour;

		private Vector3 m_StartPos;
		private Vector3 m_EndPos;

		public int m_Index = 2;
        private Animation m_Animation;
        public bool InHit;

        [SerializeField]
        private ParticleSystem m_EggStar;

		public GameObject Collider { 
			get { 
				return m_Collider.gameObject; 
			}
		}

		public void Hide() {
			m_Shadow.gameObject.SetActive (false);
			gameObject.SetActive (false);
		}

        void Start() {
            m_Animation = GetComponentInChildren<Animation>();
        }

		public bool GetTouchEnable() {
			// True only when a collider is assigned and the main camera reports it touched.
			if (m_Collider != null && Camera.main.IsTouchCollider(m_Collider)) {
				return true;			
			}
			return false;
		}

		public void SetEndPos(Vector3 start, Vector3 pos) {
			m_StartPos = start;
			m_EndPos = pos;
			LeanTween.scale (m_Shadow, Vector3.zero, 0.15f);
		}

		public IEnumerator PlayHit() {
			// Raised before use, so the clip name and the final-knock test both see the new value:
			// from the default 2, the first call plays "hit_03" and takes the final branch.
			m_Index++;

            InHit = true;

			// The camera move runs as its own coroutine, alongside the egg move; the 0.2 s wait
			// below covers both.
			StartCoroutine (CCAction.MoveGameobject (Camera.main.gameObject, new Vector3 (-1.057f, 0.834f, -1.2f), new Vector3 (9.58f, 180, 0), 0.2f, LeanTweenType.linear));
			CCAction.MoveLocal (gameObject, new Vector3 (-0.1338f, 0.1039f, -0.005f), 0.2f, LeanTweenType.linear);
			yield return new WaitForSeconds (0.2f);

            TallenorAudio.PlaySound(TallenorAudioID.Cake_Egg_Hit, false);
            m_Animation.Play(string.Format("hit_{0:D2}", m_Index));
			m_EggStar.Play ();

			if (m_Index == 3) {
				CCAction.MoveLocal (gameObject, m_EndPos, 0.5f, LeanTweenType.linear);
				CCAction.RotateTo (gameObject, new Vector3 (-90, 0, 0), 0.5f, LeanTweenType.linear);
				// Waiting on the camera coroutine means PlayHit ends only when the camera has
				// reached the final pose.
				yield return CCAction.MoveGameobject (Camera.main.gameObject, new Vector3 (-0.952f, 1.106f, -1.232f), new Vector3 (37.285f, 180, 0), 0.5f, LeanTweenType.linear);
			} else {
				StartCoroutine (CCAction.MoveGameobject (Camera.main.gameObject, new Vector3 (-1.020000f, 0.854f, -1.152f), new Vector3 (9.58f, 180, 0), 0.2f, LeanTweenType.linear));
				CCAction.MoveLocal (gameObject, m_StartPos, 0.2f, LeanTweenType.linear);
				// The extra 0.05 s lets the 0.2 s tweens finish before InHit is cleared.
				yield return new WaitForSeconds (0.2f + 0.05f);
			}
            InHit = false;
		}

		public IEnumerator PlayPour() {
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Egg_Open, false);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Egg_Pour, false);
			m_Animation.Play("pour");
			float length = m_Animation.GetClipLength("pour");
			// The collider is turned off half a second after the pour starts.
			yield return new WaitForSeconds (0.3f);
			yield return new WaitForSeconds (0.2f);

			m_Collider.gameObject.SetActive (false);
		}
	}
}
