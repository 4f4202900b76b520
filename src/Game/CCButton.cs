/*
 * Plain UI button on GameView. Pointer down and up scale it to 110% and back and raise onPress,
 * while a click plays m_SoundType and raises onClick. m_Enable, set through SetEnable, gates both
 * the click and the press scaling.
 */
using ZenmeNia;
using System;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

// For implement ui editor button
namespace Game
{
    public class CCButton : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public TallenorUIButtonIDProperty ButtonID
        {
            get
            {
                return m_ButtonID;
            }
            set
            {
                m_ButtonID = value;
            }
        }

        private Vector3 _localScale;

        [SerializeField]
        TallenorUIButtonIDProperty m_ButtonID;
        [SerializeField]
        protected TallenorAudioID m_SoundType = TallenorAudioID.Button_Click_01;

        /// <summary>
        /// Defaults are empty lambdas, so both actions can be invoked without a null check.
        /// </summary>
        public Action<CCButton> onClick = (CCButton t) => { };
        public Action<CCButton, bool> onPress = (CCButton button, bool press) => { };
        public bool PressAnimation = true;

        [SerializeField]
        protected bool m_Enable = true;

        protected override void Awake()
        {
            base.Awake();

            _localScale = transform.localScale;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!m_Enable)
                return;

            OnButtonClick();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnButtonPress(true);
            // The subclass hooks run even when m_Enable or PressAnimation is false.
            OnButtonPressDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnButtonPress(false);
            OnButtonPressUp(eventData);
        }

        protected virtual void OnButtonPress(bool press)
        {
            if (!m_Enable)
                return;

            // Turning PressAnimation off also suppresses the onPress callback, because the method
            // returns before invoking it.
            if (!PressAnimation)
                return;

            float scale = press ? 1.1f : 1f;
            transform.localScale = _localScale * scale;
            onPress(this, press);
        }

        protected virtual void OnButtonClick()
        {
            // Unlike CCDragButton, this button plays its sound on click rather than on press.
            TallenorAudio.PlaySound(m_SoundType, false);
            onClick(this);
        }

        public void SetEnable(bool enable)
        {
            m_Enable = enable;
        }

        public virtual void OnButtonPressDown(PointerEventData eventData)
        {

        }

        public virtual void OnButtonPressUp(PointerEventData eventData)
        {

        }
    }
}
