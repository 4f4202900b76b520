using TabTale;
using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// What the main and the mini store popups share: the content scales in, the clicks of the
	/// popup's own buttons come in by name, a product is bought through the store, and the close
	/// button scales the content out and closes the popup.
	/// </summary>
	public class TallenorStorePopupBase : GameView
	{
		[SerializeField]
		protected GameObject m_Content;

		[Inject]
		public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
		[Inject]
		public TallenorStoreUpdateStateSignal storeUpdateStateSignal { get; set; }
		[Inject]
		public TallenorStoreControl storeControl { get; set; }

		bool m_Closing;

		protected override void AddListeners()
		{
			base.AddListeners();
			uiButtonClickSignal.AddListener(OnAnyButtonClick);
			storeUpdateStateSignal.AddListener(OnStoreUpdated);
		}

		protected override void RemoveListeners()
		{
			uiButtonClickSignal.RemoveListener(OnAnyButtonClick);
			storeUpdateStateSignal.RemoveListener(OnStoreUpdated);
			base.RemoveListeners();
		}

		protected override void Start()
		{
			base.Start();
			if (m_Content != null)
			{
				m_Content.transform.localScale = Vector3.zero;
				LeanTween.scale(m_Content, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
			}
		}

		void OnAnyButtonClick(TallenorUINormalButton button)
		{
			if (m_Closing || button == null || !button.transform.IsChildOf(transform))
			{
				return;
			}
			if (button.ButtonID == TallenorUIButtonID.Popup_Close)
			{
				CloseBtnClick();
			}
			else
			{
				OnButtonClickWithButtonName(button.ButtonKey);
			}
		}

		protected virtual void OnButtonClickWithButtonName(string buttonName)
		{
		}

		protected virtual void OnStoreUpdated()
		{
		}

		protected void Purchase(TallenorStoreID id)
		{
			storeControl.Purchase(id);
		}

		protected virtual void CloseBtnClick()
		{
			ClosePopup();
		}

		/// <summary>
		/// Scales the content out and closes the popup, once.
		/// </summary>
		protected void ClosePopup()
		{
			if (m_Closing)
			{
				return;
			}
			m_Closing = true;
			if (m_Content == null)
			{
				Close();
				return;
			}
			LeanTween.scale(m_Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true).setOnComplete(Close);
		}

		void Close()
		{
			AppModalView modalView = GetComponent<AppModalView>();
			if (modalView != null)
			{
				modalView.Close();
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
