/*
 * Holds a starting frame number together with a CCAnimationData instance. The constructor copies
 * both arguments into public fields, which callers can read or overwrite later.
 */
using ZenmeNia;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using ZenmeNia.PersonalCamera;

namespace Game
{
    public class CustomerPaymentAniData
    {
        public int m_StartPaymentFrame;
        public CCAnimationData m_AnimationData;
        public CustomerPaymentAniData(int frame, CCAnimationData animationData)
        {
            m_StartPaymentFrame = frame;
            m_AnimationData = animationData;
        }
    }
}
