using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// What the main and the mini store popups share beyond a popup: the clicks of the popup's own
	/// buttons come in by name, a product is bought through the store, and the popup hears when the
	/// store's state changes. The content (m_Content) is what scales in and out.
	/// </summary>
	public class TallenorStorePopupBase : TallenorGenericPopupBase
	{
		[SerializeField]
		protected GameObject m_Content;

		[Inject]
		public TallenorStoreUpdateStateSignal storeUpdateStateSignal { get; set; }
		[Inject]
		public TallenorStoreControl storeControl { get; set; }

		protected override void OnRegister()
		{
			m_ScaleParent = m_Content;
			base.OnRegister();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			storeUpdateStateSignal.AddListener(OnStoreUpdated);
		}

		protected override void RemoveListeners()
		{
			storeUpdateStateSignal.RemoveListener(OnStoreUpdated);
			base.RemoveListeners();
		}

		protected override void OnUIButtonClick(TallenorUINormalButton button)
		{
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
	}
}
