using UnityEngine;

namespace Game
{
	/// <summary>
	/// The scene's forward button: it reads Next while steps remain and Done on the last one.
	/// </summary>
	public class GameSceneNextButton : MonoBehaviour
	{
		[SerializeField]
		GameObject m_NextLabel;
		[SerializeField]
		GameObject m_CompleteLabel;

		public bool IsComplete { get; private set; }

		public void SetCompleteState()
		{
			IsComplete = true;
			Show();
		}

		public void SetNextState()
		{
			IsComplete = false;
			Show();
		}

		void Show()
		{
			if (m_NextLabel != null) m_NextLabel.SetActive(!IsComplete);
			if (m_CompleteLabel != null) m_CompleteLabel.SetActive(IsComplete);
		}
	}
}
