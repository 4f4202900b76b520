/*
 * Base for popups. Start scales m_ScaleParent in from zero and calls OnShowFinished when the tween
 * ends. Clicks on the shared button signal are filtered down to buttons under this popup and then
 * passed to the virtual OnUIButtonClick. The close button and the back key both lead to
 * ClosePopup, which scales out and then runs Close. Close either hands off to an AppModalView or
 * destroys the popup and dispatches PopupKey.
 */
using TabTale;
using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// A popup: it scales in, hears the clicks of its own buttons, closes on its close button or
	/// the back key, and on closing reports its key to the scene.
	/// </summary>
	public class TallenorGenericPopupBase : GameView, IBackButtonListener
	{
		[SerializeField]
		protected GameObject m_ScaleParent;

		[Inject]
		public IBackButtonService backButtonService { get; set; }
		[Inject]
		public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
		[Inject]
		public TallenorPopupClosedSignal popupClosedSignal { get; set; }

		/// <summary>
		/// Set by the first ClosePopup, so a second close tap or back press during the scale-out
		/// returns at once and Close runs only once.
		/// </summary>
		bool m_Closing;

		/// <summary>
		/// The popup's key: its name without the clone suffix, the name it was shown by.
		/// </summary>
		public string PopupKey
		{
			// For example, "MapNeedCoinPopup(Clone)" gives "MapNeedCoinPopup".
			get { return gameObject.name.Replace("(Clone)", string.Empty); }
		}

		protected override void OnRegister()
		{
			base.OnRegister();
			backButtonService.AddListener(this);
		}

		protected override void OnUnRegister()
		{
			backButtonService.RemoveListener(this);
			base.OnUnRegister();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			uiButtonClickSignal.AddListener(OnAnyButtonClick);
		}

		protected override void RemoveListeners()
		{
			uiButtonClickSignal.RemoveListener(OnAnyButtonClick);
			base.RemoveListeners();
		}

		protected override void Start()
		{
			base.Start();
			if (m_ScaleParent == null)
			{
				// Without a scale parent there is nothing to tween, so the popup counts as shown
				// right away.
				OnShowFinished();
				return;
			}
			m_ScaleParent.transform.localScale = Vector3.zero;
			LeanTween.scale(m_ScaleParent, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnShowFinished);
		}

		protected virtual void OnShowFinished()
		{
		}

		void OnAnyButtonClick(TallenorUINormalButton button)
		{
			// Every button in the app dispatches this signal; IsChildOf keeps only clicks from
			// this popup's own hierarchy.
			if (button != null && button.transform.IsChildOf(transform))
			{
				OnUIButtonClick(button);
			}
		}

		protected virtual void OnUIButtonClick(TallenorUINormalButton button)
		{
			if (button.ButtonID == TallenorUIButtonID.Popup_Close)
			{
				CloseBtnClick();
			}
		}

		protected virtual void CloseBtnClick()
		{
			ClosePopup();
		}

		protected virtual void ClosePopup()
		{
			if (m_Closing)
			{
				return;
			}
			m_Closing = true;
			if (m_ScaleParent == null)
			{
				Close();
				return;
			}
			LeanTween.scale(m_ScaleParent, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(Close);
		}

		void Close()
		{
			AppModalView modalView = GetComponent<AppModalView>();
			// With a modal view, closing is left to it, so this code neither destroys the object
			// nor dispatches the key.
			if (modalView != null)
			{
				modalView.Close();
				return;
			}
			Destroy(gameObject);
			// Destroy takes effect at the end of the frame, so the name read by PopupKey is still
			// available here.
			popupClosedSignal.Dispatch(PopupKey);
		}

		public bool HandleBackButtonPress()
		{
			return OnBackButtonPress();
		}

		protected virtual bool OnBackButtonPress()
		{
			ClosePopup();
			return true;
		}
	}
}
