using System;
using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The main store: one button a product, keyed by its store id's name ("NoAds", "Makers"…); a
	/// click buys that product. Opened from a store button, its content grows out of the button.
	/// </summary>
	public class TallenorMainStorePopManager : TallenorStorePopupBase
	{
		bool m_HasFromPos;
		Vector3 m_FromPos;

		/// <summary>
		/// Called by the controller before the popup starts: the world position it grows from.
		/// </summary>
		public void ShowFrom(Vector3 fromPos)
		{
			m_HasFromPos = true;
			m_FromPos = fromPos;
		}

		protected override void Start()
		{
			base.Start();
			if (m_HasFromPos && m_Content != null)
			{
				Vector3 place = m_Content.transform.position;
				m_Content.transform.position = m_FromPos;
				LeanTween.move(m_Content, place, 0.3f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
			}
		}

		protected override void OnButtonClickWithButtonName(string buttonName)
		{
			if (Enum.IsDefined(typeof(TallenorStoreID), buttonName) && buttonName != TallenorStoreID.None.ToString())
			{
				Purchase((TallenorStoreID)Enum.Parse(typeof(TallenorStoreID), buttonName));
			}
		}
	}
}
