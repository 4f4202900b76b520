/*
 * Plays the juicer extrude and juice pour animations as a pair. The int overload plays the clips
 * named at the same index in the two arrays filled in Start, so indexes run from 0 to 3. The float
 * overload instead samples each component's default clip at one time. The length getters read the
 * extrude animation, either its default clip or the clip named for an index.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;

namespace Game
{
    public class GameDrinkJuicerExtrudeItem : GameView
    {
        [SerializeField] private Animation m_AnimationJuicesExtrude ;
        [SerializeField] private Animation m_AnimationJuices ;
        string[] mJuicerExtrudeAniNames;
        string[] mJuicerAniNames;

        protected override void Start () {
            base.Start () ;
            mJuicerExtrudeAniNames = new string[] {
                "manual_juicer_cup",
                "manual_juicer_cup0",
                "manual_juicer_cup1",
                "manual_juicer_cup2",
            };
            mJuicerAniNames = new string[] {
                "juice_into",
                "juice_into0",
                "juice_into1",
                "juice_into2",
            };
        }

        public void playJuicesAni(int tIndex) {
            TallenorAudio.PlaySound(TallenorAudioID.Cake_FruitMix_Pour,false) ;
            m_AnimationJuices.Play(mJuicerAniNames[tIndex]);
            m_AnimationJuicesExtrude.Play(mJuicerExtrudeAniNames[tIndex]);
        }

        public void playJuicesAni(float pTime) {
            m_AnimationJuices.clip.SampleAnimation(m_AnimationJuices.gameObject,pTime) ;
            m_AnimationJuicesExtrude.clip.SampleAnimation(m_AnimationJuicesExtrude.gameObject,pTime) ;
        }

        public float getBatterAniLength() {
            return m_AnimationJuicesExtrude.clip.length;
        }

        public float getBatterAniLength(int tIndex) {
            return m_AnimationJuicesExtrude[mJuicerExtrudeAniNames[tIndex]].clip.length;
        }
    }

}
