using UnityEngine;

namespace Game
{
	/// <summary>
	/// What was poured into a cup: SetBakingEnd shows it finished (the pouring stream hidden, the
	/// finished look shown).
	/// </summary>
	public class GameButterPourItem : MonoBehaviour
	{
		[SerializeField]
		GameObject m_PourObject;
		[SerializeField]
		GameObject m_EndObject;

		public bool IsBakingEnd { get; private set; }

		public void SetBakingEnd()
		{
			IsBakingEnd = true;
			if (m_PourObject != null) m_PourObject.SetActive(false);
			if (m_EndObject != null) m_EndObject.SetActive(true);
		}
	}
}
