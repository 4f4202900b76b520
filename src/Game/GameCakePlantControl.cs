/*
 * Holds the bowl scene piece. It exposes the rotate root, plays the bowl collider object's "loop"
 * and "end" clips for shaking, and plays a completion particle and sound when a cake step ends.
 * Create loads the "cakescene_plant" prefab under the given parent.
 */
using UnityEngine;
using ZenmeNia;

namespace Game
{
    public class GameCakePlantControl : MonoBehaviour
    {
        [SerializeField]
        Transform m_RotateRoot;

        [SerializeField]
        public Collider m_BowCollider;

        [SerializeField]
        private ParticleSystem m_CompleteParticle;

        public Transform RotateRoot
        {
            get
            {
                return m_RotateRoot;
            }
        }

        public static GameCakePlantControl Create(Transform transform = null)
        {
            return TallenorLoad.Instantiate<GameCakePlantControl>("cakescene_plant", transform, TallenorLoad.TransStayOption.Local);
        }

        public void PlayBowlShake()
        {
            m_BowCollider.GetComponent<Animation>().Play("loop");
        }

        public void StopBowlShake()
        {
            m_BowCollider.GetComponent<Animation>().Play("end");
        }

        /// <summary>
        /// Each call adds a new CCFrameAniamtion component to the bowl object, so repeated calls
        /// add more than one component.
        /// </summary>
        public CCFrameAniamtion GetBowlFrameAniamtion()
        {
            CCFrameAniamtion frameAnimation = m_BowCollider.gameObject.AddComponent<CCFrameAniamtion>();
            frameAnimation.Init("loop", 1);
            return frameAnimation;
        }

        public void showFinishEffect( )
        {
            m_CompleteParticle.Play();
            ZenmeNia.TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete, false);
        }
    }
}
