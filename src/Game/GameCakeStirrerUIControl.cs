/*
 * Shows the prompt where the player picks a manual or an electric tool for a mixing step, and
 * reports the choice back through a callback. `Create` picks the prefab from the step and stores
 * the callback. `Awake` binds both buttons. Either button, when pressed down, plays a click,
 * passes its `CakeMakeType` to the callback and destroys the prompt, so it answers at most once.
 */
using System;
using UnityEngine;

using ZenmeNia;

namespace Game
{
	public class GameCakeStirrerUIControl : TabTale.GameView {

		[SerializeField]
		private CCButton m_ButtonManual;
		
		[SerializeField]
		private CCButton m_ButtonElectric;
		
		[SerializeField]
		private GameButtonStateControl m_ButtonState;

		private static Action<CakeMakeType> esp;

		/// <summary>
		/// Only `Flour_Mix` and `Mix_Fruit` have a prefab, named "cake_stirrer_ui" and
		/// "cake_juice_blender_ui"; any other step returns null and `select` is never stored.
		/// </summary>
		public static GameCakeStirrerUIControl Create(CakeStep step, Action<CakeMakeType> select)
		{
			GameCakeStirrerUIControl control = null;

			if (step == CakeStep.Flour_Mix)
			{
				control = TallenorLoad.Instantiate<GameCakeStirrerUIControl>(
					"cake_stirrer_ui", TallenorMainController.UICamera.transform, TallenorLoad.TransStayOption.Non);
			}
			else if(step == CakeStep.Mix_Fruit)
			{
				control = TallenorLoad.Instantiate<GameCakeStirrerUIControl>(
					"cake_juice_blender_ui", TallenorMainController.UICamera.transform, TallenorLoad.TransStayOption.Non);
			}

			if (control != null)
			{
				control.SetOnSelect(select);
			}

			return control;
		}
		
		/// <summary>
		/// Starts as a no-op so a press before `SetOnSelect` is called does nothing.
		/// </summary>
		private Action<CakeMakeType> onSelect = (CakeMakeType t) => {};
		public void SetOnSelect(Action<CakeMakeType> select)
		{
			onSelect = select;
		}
	
		protected override void Awake()
		{
			base.Awake ();
			
			// The canvas renders through the UI camera, the same camera whose transform `Create`
			// passes as the parent.
			GetComponent<Canvas>().worldCamera = TallenorMainController.UICamera;
			m_ButtonManual.onPress = OnManually;
			m_ButtonElectric.onPress = OnElectric;
		}

		/// <summary>
		/// Acts only on the press-down edge (`down` true), so the release does not fire a second
		/// selection.
		/// </summary>
		private void OnManually(CCButton button, bool down)
		{
			if (down)
			{
				TallenorAudio.PlaySound(TallenorAudioID.Button_Click_01, false);
				onSelect(CakeMakeType.Manual);
				Destroy(gameObject);
			}
		}
		
		private void OnElectric(CCButton button, bool down)
		{
			if (down)
			{
				TallenorAudio.PlaySound(TallenorAudioID.Button_Click_01, false);
				onSelect(CakeMakeType.Electric);
				Destroy(gameObject);
			}
		}

	}
}
