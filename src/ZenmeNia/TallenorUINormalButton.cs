using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// A UI button with a key and an id. A click, while handleClick allows it, runs OnClick, whose
	/// base reports the button to the scene and the popups through TallenorUIButtonClickSignal.
	/// </summary>
	public class TallenorUINormalButton : GameView, IPointerClickHandler
	{
		[SerializeField]
		protected string m_ButtonKey;
		[SerializeField]
		protected TallenorUIButtonID m_ButtonID = TallenorUIButtonID.None;

		protected bool handleClick = true;

		[Inject]
		public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }

		public string ButtonKey
		{
			get { return string.IsNullOrEmpty(m_ButtonKey) ? gameObject.name : m_ButtonKey; }
		}

		public TallenorUIButtonID ButtonID
		{
			get { return m_ButtonID; }
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!handleClick)
			{
				return;
			}
			TallenorAudio.PlaySound(TallenorAudioID.Button_Click_01);
			OnClick();
		}

		protected virtual void OnClick()
		{
			uiButtonClickSignal.Dispatch(this);
		}
	}
}
