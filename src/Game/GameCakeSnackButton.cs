/*
 * A snack item button is dropped by hit-testing the release point for a snack collider. On a hit,
 * it passes the item's index to the setter for its category on that snack, then has the decoration
 * UI recheck its category. A locked item never reaches the drop, because its unlock flow ends the
 * drag as it starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The item button of the snack categories (cupcakes, drinks, doughnuts, cookies): released
	/// over a snack, it hands its item to that snack's setter for its category; released elsewhere
	/// it does nothing. A frosting may let Next show, so the panel checks its category again.
	/// </summary>
	public class GameCakeSnackButton : GameCakeItemButton
	{
		/// <summary>
		/// Unlike the base CreateButton, which loads _data.path, every snack item is built from
		/// this one prefab.
		/// </summary>
		public const string PrefabPath = "cake_category/cakedecoration_button_snack";

		private GameCakeDecorationUIControl m_CakeUIControl;

		public static GameCakeSnackButton CreateButton(Transform parent, CakeItemData _data)
		{
			GameCakeSnackButton button = TallenorLoad.Instantiate<GameCakeSnackButton>(PrefabPath, parent);
			button.InitInfo(_data);
			return button;
		}

		protected override void Awake()
		{
			base.Awake();
			m_CakeUIControl = GameObject.FindObjectOfType<GameCakeDecorationUIControl>();
		}

		protected override void OnStartDarg()
		{
			// A locked item runs its unlock flow instead, so Selected_Button stays on the previous
			// button.
			if (UnlockInsteadOfDrag())
			{
				return;
			}
			base.OnStartDarg();
		}

		protected override void OnCCDragEnd(PointerEventData eventData)
		{
			// A drop in any move type other than the default applies nothing, but the base drag
			// end still runs.
			if (m_DefaultDragType == CurMoveType)
			{
				// The hit test casts from the main camera at the current mouse position, not at
				// eventData's position.
				GameSnacksCollider snack = CCCollider.GetComponent<GameSnacksCollider>(Camera.main, Input.mousePosition);
				if (snack != null)
				{
					Apply(snack);
					m_CakeUIControl.CheckCategory();
				}
			}
			base.OnCCDragEnd(eventData);
		}

		void Apply(GameSnacksCollider snack)
		{
			int index = m_ItemData.index;
			// A category not listed here, such as a cake category, changes nothing on the snack,
			// though CheckCategory still runs.
			switch (m_ItemData.category)
			{
				case DecorationCategory.CupCake_Frosting:
					snack.SetCupCakeFrosting("papercup_cream", index);
					break;
				case DecorationCategory.CupCake_Topper:
					snack.SetCupCakeTopper("Papercup_decoration", index);
					break;
				case DecorationCategory.CupCake_Decoration3D:
					snack.SetCupCakeDecoration3d("papercup_grain", index);
					break;
				case DecorationCategory.Dough_Frosting:
					// Doughnut frosting gets a new object instead of a name, padded to three
					// digits: index 7 loads "donuts_frosting_007".
					snack.SetDoughnutFrosting(TallenorLoad.Instantiate(string.Format("donuts_frosting_{0:D3}", index)), index);
					break;
				case DecorationCategory.Dough_Decoration3D:
					snack.SetDoughnutDecoration3d("donuts_particles", index);
					break;
				case DecorationCategory.Cookie_Frosting:
					snack.SetCookiesFrosting("biscuit_decoration", index);
					break;
				case DecorationCategory.Cookie_Decoration3D:
					snack.SetCookiesDecoration3d("biscuit_particles", index);
					break;
				case DecorationCategory.Drink_Straw:
					snack.SetDrinkStraw("drink_straw", index);
					break;
			}
		}
	}
}
