using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// The speech bubble over the customer: the food ordered and the decorations asked for
	/// (GameBakeryCommonData.m_RequestSubIcons). It grows in and can be tapped once grown; at the
	/// end it shows a tick over each decoration the player applied.
	/// </summary>
	public class GameCustomerBubbleView : GameView
	{
		public const float ShowTime = 0.3f;

		[SerializeField]
		private GameObject m_Bubble;
		[SerializeField]
		private Image m_FoodIcon;
		[SerializeField]
		private Image[] m_SubIcons;
		[SerializeField]
		private GameObject[] m_SubIconChecks;

		[Inject]
		public GameBakeryCommonData bakeryCommonData { get; set; }
		[Inject]
		public GameGlobalData globalData { get; set; }

		/// <summary>
		/// Whether a tap on the bubble counts: only while it is fully shown.
		/// </summary>
		public bool m_IsCanClick;

		/// <summary>
		/// Whether every decoration asked for was applied (true when none was asked for); set by
		/// ShowFinishBubble.
		/// </summary>
		public bool Complete { get; private set; }

		public void initIcon()
		{
			m_IsCanClick = false;
			m_FoodIcon.sprite = Resources.Load<Sprite>(globalData.GetRecipeItemData(globalData.m_CurRecipeItemID).m_RecipeItemIcon + "_001");
			CustomerRequestSubIcon.ShowIcons(bakeryCommonData.m_RequestSubIcons, m_SubIcons, m_SubIconChecks);
			m_Bubble.SetActive(false);
		}

		/// <summary>
		/// Grows the bubble in; with pShowCheck each applied decoration shows its tick.
		/// </summary>
		public void showBubble(bool pShowCheck)
		{
			List<CustomerRequestSubIcon> requests = bakeryCommonData.m_RequestSubIcons;
			for (int i = 0; i < m_SubIconChecks.Length; i++)
			{
				m_SubIconChecks[i].SetActive(pShowCheck && i < requests.Count && requests[i].m_Complete);
			}
			m_Bubble.SetActive(true);
			m_Bubble.transform.localScale = Vector3.zero;
			LeanTween.cancel(m_Bubble);
			LeanTween.scale(m_Bubble, Vector3.one, ShowTime).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
			{
				m_IsCanClick = true;
			});
		}

		public IEnumerator Hide()
		{
			m_IsCanClick = false;
			LeanTween.cancel(m_Bubble);
			LeanTween.scale(m_Bubble, Vector3.zero, ShowTime);
			yield return new WaitForSeconds(ShowTime);
			m_Bubble.SetActive(false);
		}

		/// <summary>
		/// The bubble again at the hand-over, with the ticks of the decorations applied.
		/// </summary>
		public IEnumerator ShowFinishBubble()
		{
			Complete = true;
			foreach (CustomerRequestSubIcon request in bakeryCommonData.m_RequestSubIcons)
			{
				if (!request.m_Complete)
				{
					Complete = false;
				}
			}
			showBubble(true);
			yield return new WaitForSeconds(ShowTime);
		}
	}
}
