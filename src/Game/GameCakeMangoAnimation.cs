/*
 * Plays an AnimationClip on an Animation's object by sampling it by hand, one frame at a time at
 * 30 frames per clip second, and calls onFinished after the last frame. Callers either step it
 * with PlayAnimation or record a drag start with SetDragStartPostion and then test it with
 * CheckSpeed. Either way it hands off to PlayAll, which plays the rest once on
 * TallenorMainController's coroutine runner.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game
{


    public class GameCakeMangoAnimation
    {
        private Animation m_Animation;

        private AnimationClip m_Clip;

        private int m_Frame;

        private int m_MaxFrame;

        private float m_Anilength;

        private bool m_Finished;

        private float m_Time;
        private float m_pos_y;

        /// <summary>
        /// Starts as an empty delegate, so onFinished() can be called even when no one has
        /// subscribed.
        /// </summary>
        public System.Action onFinished = () => { };

        public bool IsFinished { get { return m_Finished; } }

        public void Init(Animation ani, AnimationClip clip)
        {
            m_Animation = ani;
            m_Clip = clip;
            m_Frame = 0;
            m_Anilength = clip.length;

            // For example, a 2 s clip gives 60 frames, and frame 15 samples time 15/60*2 = 0.5 s.
            m_MaxFrame = (int)(m_Anilength * 30);
        }

        public void PlayAnimation()
        {
            if (m_Finished)
                return;

            var time = m_Frame / (float)m_MaxFrame * m_Anilength;
            m_Clip.SampleAnimation(m_Animation.gameObject, time);
            m_Frame++;

            // PlayAll sets m_Finished before its first yield, so after the handoff further
            // PlayAnimation calls return at once.
            if (m_Frame > 10)
            {
                TallenorMainController.Instance.StartCoroutine(PlayAll());
            }
        }

        public IEnumerator PlayAll()
        {
            if (m_Finished)
                yield break;

            m_Finished = true;
            while (true)
            {
                var time = m_Frame / (float)m_MaxFrame * m_Anilength;
                m_Clip.SampleAnimation(m_Animation.gameObject, time);
                m_Frame++;

                // Frame m_MaxFrame itself, which is the clip's end time, is sampled before
                // onFinished is called.
                if (m_Frame > m_MaxFrame)
                {
                    onFinished();
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }



        }

        public void SetDragStartPostion(float time, float pos)
        {
            m_Time = time;
            m_pos_y = pos;
        }

        public void CheckSpeed(float time, float pos)
        {
            // Only a decrease in pos since the drag start is considered.
            if (m_pos_y < pos)
                return;

            string info = string.Empty;
            info += "offset = " + (m_pos_y - pos) + " ";
            info += "speed = " + (m_pos_y - pos) / (time - m_Time);


            // Needs pos to have dropped by more than 40 at a rate above 500 per time unit. For
            // example, going from 300 at 1.0 to 200 at 1.1 is a drop of 100 at a rate of 1000,
            // which plays the rest.
            if ((m_pos_y - pos) > 40)
            {
                if ((m_pos_y - pos) / (time - m_Time) > 500)
                {
                    TallenorMainController.Instance.StartCoroutine(PlayAll());
                }
            }
        }

    }
}
