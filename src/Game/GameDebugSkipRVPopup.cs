/*
 * Two-button popup that reports a yes/no choice through onButtonClicked. A click counts only while
 * m_Entity is shown; the entity then hides, and only after the hide finishes is the callback
 * invoked and the AppModalView, if present, closed.
 */
using System;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GameDebugSkipRVPopup
        : GameView
    {
        [SerializeField]
        private TallenorTweenShowOrHide
            m_Entity = null;

        [SerializeField]
        private Button
            m_YesButton = null;
        [SerializeField]
        private Button
            m_NoButton = null;

        [Inject]
        public GameGlobalData gameGlobalData
        { get; set; }

        public Action<bool>
            onButtonClicked = null;


        protected override void Start()
        {
            base.Start();

            m_YesButton.onClick.AddListener(() =>
            {
                OnButtonClicked(true);
            });
            m_NoButton.onClick.AddListener(() =>
            {
                OnButtonClicked(false);
            });
        }

        private void OnButtonClicked(bool yes)
        {
            // Ignores clicks once hiding has begun, so the callback fires only once.
            if (!m_Entity.IsShowed)
            {
                return;
            }

            m_Entity.Hide(() =>
            {
                if (onButtonClicked != null)
                {
                    onButtonClicked(yes);
                }

                var popup = GetComponent<AppModalView>();
                if (popup != null)
                {
                    popup.Close();
                }
            });
        }
    }
}
