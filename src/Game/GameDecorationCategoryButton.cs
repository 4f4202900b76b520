/*
 * Builds a decoration category button from its prefab and, on a click, plays the click sound and
 * dispatches the click signal with the button itself. Listeners read the category from its
 * DecorationCategoryData.
 */
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A button of the decoration category strip; a click asks the panel to show its category.
	/// </summary>
	public class GameDecorationCategoryButton : GameView, IPointerClickHandler
	{
		public const string PrefabPath = "cake_category/cakedecoration_button_category";

		[SerializeField]
		Image m_Icon;

		GameRecipeDecorationCategory m_DecorationCategoryData;

		[Inject]
		public GameDecorationCategoryBtnClickSignal clickSignal { get; set; }

		public GameRecipeDecorationCategory DecorationCategoryData
		{
			get { return m_DecorationCategoryData; }
		}

		public static GameDecorationCategoryButton Create(GameRecipeDecorationCategory data, Transform parent)
		{
			GameDecorationCategoryButton button = TallenorLoad.Instantiate<GameDecorationCategoryButton>(PrefabPath, parent);
			// Create is the only place shown that sets the category, so a button made any other
			// way has none.
			button.m_DecorationCategoryData = data;
			button.name = data.m_DecorationCategory.ToString();
			// The icon Image is optional; a prefab without one keeps its own look.
			if (button.m_Icon != null)
			{
				// The sprite path comes from the lower-cased enum name: Cake_Topper loads
				// "cake_category/icon_cake_topper". If no such sprite exists, Resources.Load
				// returns null and the icon shows no sprite.
				button.m_Icon.sprite = Resources.Load<Sprite>("cake_category/icon_" + data.m_DecorationCategory.ToString().ToLower());
			}
			return button;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			TallenorAudio.PlaySound(TallenorAudioID.Button_Click_01);
			// The listener gets this button and reads the category from it.
			clickSignal.Dispatch(this);
		}
	}
}
