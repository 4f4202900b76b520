using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// The order panel in the corner of the bakery UI while the food is made and decorated: the
	/// customer's portrait and the decorations asked for, each ticked once the player has applied
	/// it. In a task run, where no customer walks in, the task customer's portrait first slides in
	/// (GameTaskRequestControl).
	/// </summary>
	public class GameRequestTaskView : GameView
	{
		public const float TaskCustomerStayTime = 2f;

		[SerializeField]
		private GameObject m_Panel;
		[SerializeField]
		private RawImage m_PlayerIcon;
		[SerializeField]
		private Image[] m_SubIcons;
		[SerializeField]
		private GameObject[] m_SubIconChecks;
		[SerializeField]
		private GameTaskRequestControl m_TaskRequest;

		[Inject]
		public GameBakeryCommonData bakeryCommonData { get; set; }

		private bool m_InDecoration;
		private bool m_TaskCustomerShown;

		/// <summary>
		/// Fills the panel from the order; the panel stays hidden until Show.
		/// </summary>
		public void Init()
		{
			CustomerRequestSubIcon.ShowIcons(bakeryCommonData.m_RequestSubIcons, m_SubIcons, m_SubIconChecks);
			m_Panel.SetActive(false);
			StartCoroutine(LoadPlayerIcon(bakeryCommonData.m_PlayerIconPath));
		}

		/// <summary>
		/// Shows the panel. pShowTaskCustomer (production of a task run) first slides the task
		/// customer's portrait in; it slides out after a moment, except on the guided visit
		/// (pIsGuide), where it stays beside the tutorial dialog until the decoration ends. Shown
		/// for the decoration (pShowTaskCustomer false), the ticks follow what is applied.
		/// </summary>
		public void Show(bool pShowTaskCustomer, bool pIsGuide)
		{
			m_InDecoration = !pShowTaskCustomer;
			m_Panel.SetActive(true);
			if (pShowTaskCustomer && m_TaskRequest != null)
			{
				StartCoroutine(ShowTaskCustomer(!pIsGuide));
			}
		}

		/// <summary>
		/// The decoration is done: the ticks stop following and the panel goes.
		/// </summary>
		public void EndDecoration()
		{
			UpdateChecks();
			m_InDecoration = false;
			m_Panel.SetActive(false);
			if (m_TaskCustomerShown)
			{
				m_TaskCustomerShown = false;
				StartCoroutine(m_TaskRequest.HideTaskRequest());
			}
		}

		void Update()
		{
			if (m_InDecoration)
			{
				UpdateChecks();
			}
		}

		void UpdateChecks()
		{
			List<CustomerRequestSubIcon> requests = bakeryCommonData.m_RequestSubIcons;
			for (int i = 0; i < m_SubIconChecks.Length && i < requests.Count; i++)
			{
				m_SubIconChecks[i].SetActive(bakeryCommonData.GetCompleteRequest(requests[i].m_Category, requests[i].m_Index));
			}
		}

		IEnumerator ShowTaskCustomer(bool pHideAfter)
		{
			m_TaskCustomerShown = true;
			yield return StartCoroutine(m_TaskRequest.ShowTaskRequest());
			if (pHideAfter)
			{
				yield return new WaitForSeconds(TaskCustomerStayTime);
				if (m_TaskCustomerShown)
				{
					m_TaskCustomerShown = false;
					yield return StartCoroutine(m_TaskRequest.HideTaskRequest());
				}
			}
		}

		/// <summary>
		/// The portrait is a picture file in the data folder: the task customer's, or the one taken
		/// of the customer at the counter. No file leaves the portrait empty.
		/// </summary>
		IEnumerator LoadPlayerIcon(string pIconPath)
		{
			if (string.IsNullOrEmpty(pIconPath))
			{
				yield break;
			}
			using (WWW www = new WWW("file://" + Application.persistentDataPath + "/" + pIconPath))
			{
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					m_PlayerIcon.texture = www.texture;
				}
			}
		}
	}
}
