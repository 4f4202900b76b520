/*
 * Scrubs the legacy Animation's default clip on a grid of 30 steps per second. Each PlayAnimation
 * call samples one step. Once the step counter passes 15, or CheckSpeed sees a fast enough
 * downward drag measured from SetDragStartPostion, PlayAll samples the remaining steps once per
 * rendered frame and then calls onFinished. m_Finished turns true as PlayAll begins, which stops
 * further single steps and second playbacks. Init runs from Start, so the step count is unset
 * before then.
 */
using System;
using System.Collections;
using DragonBones;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using TabTale.Plugins.Ttp;

namespace Game
{
    /// <summary>
    /// 切奇异果动画类
    /// </summary>
    public class GameCakeKiwiAnimation : MonoBehaviour
    {
        /// <summary>
        /// 当前做的奇异果的索引
        /// </summary>
        public int index = 0;
        /// <summary>
        /// 当前动画需要触发摸的高度 本地坐标值
        /// </summary>
        [HideInInspector]
        public float m_TouchHeight;
        private Animation m_Animation;
        /// <summary>
        /// Next step to sample; sampled times run from 0 at step 0 to the full clip length at step
        /// m_MaxFrame.
        /// </summary>
        private int m_Frame = 0;
        private int m_MaxFrame = 0;
        private float m_Anilength = 0;
        private bool m_Finished = false;
        private float m_Time = 0;
        private float m_pos_y = 0;
        /// <summary>
        /// 动画结束回调
        /// </summary>
        public Action onFinished = () => { };

        void Start()
        {
            Init();
        }

        public bool IsFinished
        {
            get { return m_Finished; }
        }

        void Init()
        {
            m_Animation = GetComponent<Animation>();
            m_Frame = 0;
            m_Anilength = m_Animation.clip.length;
            // The step count is truncated, so a 1.25 s clip gives 37 steps.
            m_MaxFrame = (int)(m_Anilength * 30);
        }

        /// <summary>
        /// 播放一个动画
        /// </summary>
        public void PlayAnimation()
        {
            if (m_Finished)
            {
                return;
            }
            float time = ((float)m_Frame / m_MaxFrame) * m_Anilength;
            m_Animation.clip.SampleAnimation(m_Animation.gameObject, time);
            m_Frame++;
            // This is true on the 16th call, after steps 0 to 15 have been sampled.
            if (m_Frame > 15)
            {
                StartCoroutine(PlayAll());
            }
        }


        /// <summary>
        /// 连续播放
        /// </summary>
        /// <returns></returns>
        public IEnumerator PlayAll()
        {
            if (m_Finished)
            {
                yield break;
            }
            m_Finished = true;

            while (true)
            {
                float time = ((float)m_Frame / m_MaxFrame) * m_Anilength;
                m_Animation.clip.SampleAnimation(m_Animation.gameObject, time);
                m_Frame++;
                // The check comes after the increment, so step m_MaxFrame, the clip's last time,
                // is still sampled.
                if (m_Frame > m_MaxFrame)
                {
                    onFinished();
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }


        public void SetDragStartPostion(float time,float pos)
        {
            m_Time = time;
            m_pos_y = pos;
        }

        public void CheckSpeed(float time,float pos)
        {
            if (m_pos_y < pos)
            {
                return;
            }
            string text = string.Empty;
            text += "offset = " + (m_pos_y - pos) + " ";
            text += "speed = " + (m_pos_y - pos) / (time- m_Time);
            
            // Playback needs a drop over 80 and a speed over 500 in the caller's units; a drop of
            // 100 in 0.1 gives a speed of 1000 and starts it.
            if ((m_pos_y - pos) > 80 && (m_pos_y - pos) / (time - m_Time) > 500)
            {
                StartCoroutine(PlayAll());
            }
        }

    }
}
