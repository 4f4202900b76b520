using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// An item button of the decoration strip: pulled out of the strip and dragged onto the food.
	/// It holds the item's lock, stock and price (its state control), and records each use and
	/// each take-back in the order lists of GameBakeryCommonData, which the customer's payment
	/// reads. A use takes one from the stock; a take-back puts it back.
	/// </summary>
	public class GameCakeItemButton : TallenorScrollDragButton
	{
		/// <summary>
		/// The button last pulled out of the strip.
		/// </summary>
		public static GameCakeItemButton Selected_Button;

		[SerializeField]
		protected Image m_Icon;
		[SerializeField]
		protected GameObject m_SelectObj;
		[SerializeField]
		protected GameCakeDecorationButtonStatusControl m_StateControl;

		protected CakeItemData m_ItemData;
		/// <summary>
		/// Set while a stroke of paint is on the food.
		/// </summary>
		protected bool m_InDraw;
		/// <summary>
		/// Set once the drag changed the food.
		/// </summary>
		protected bool m_ResultChanged;

		[Inject]
		public GameGlobalData gameGlobalData { get; set; }
		[Inject]
		public GameBakeryCommonData bakeryCommonData { get; set; }
		[Inject]
		public GameDecorationLockStateModel lockStateModel { get; set; }

		public CakeItemData ItemData
		{
			get { return m_ItemData; }
		}

		public static GameCakeItemButton CreateButton(Transform parent, CakeItemData _data)
		{
			GameCakeItemButton button = TallenorLoad.Instantiate<GameCakeItemButton>(_data.path, parent);
			button.InitInfo(_data);
			return button;
		}

		protected override void Awake()
		{
			base.Awake();
			if (m_StateControl == null)
			{
				m_StateControl = GetComponentInChildren<GameCakeDecorationButtonStatusControl>(true);
			}
		}

		/// <summary>
		/// Takes the item's data and sets up its lock: an item of a rewarded-video or in-app
		/// category is locked and free once unlocked; any other is bought with coins at its price.
		/// </summary>
		public void InitInfo(CakeItemData data)
		{
			m_ItemData = data;
			if (m_StateControl == null)
			{
				return;
			}
			TallenorLockType lockType = TallenorLockType.Currency;
			GameRecipeItemData recipe = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
			foreach (GameRecipeDecorationCategory category in recipe.m_DecorationCategorys)
			{
				if (category.m_DecorationCategory == data.category && category.m_LockType != TallenorLockType.Non)
				{
					lockType = category.m_LockType;
				}
			}
			int price = lockType == TallenorLockType.Currency ? GameCakeDecorationItemData.Instance().GetPrice(data.recipeType, data.category, data.index) : 0;
			m_StateControl.InitState(new TallenorLockableItemData(data.ItemId, price, lockType), lockStateModel);
			// A coin purchase, once its coins have flown, puts one item in stock (a video unlock
			// releases too, but takes no coins and gives no stock).
			if (lockType == TallenorLockType.Currency)
			{
				m_StateControl.OnReleased = () => { m_StateControl.Count += 1; };
			}
		}

		/// <summary>
		/// A locked item runs its unlock flow and ends the drag at once instead of starting it;
		/// tells whether it did.
		/// </summary>
		protected bool UnlockInsteadOfDrag()
		{
			if (m_StateControl == null || m_StateControl.IsPurchased)
			{
				return false;
			}
			m_StateControl.Work();
			base.OnCCDragEnd(null);
			return true;
		}

				public void SetSelectStatus(bool select)
		{
			if (m_SelectObj != null)
			{
				m_SelectObj.SetActive(select);
			}
		}

		protected override void OnStartDarg()
		{
			base.OnStartDarg();
			if (Selected_Button != null && Selected_Button != this)
			{
				Selected_Button.SetSelectStatus(false);
			}
			Selected_Button = this;
		}

		/// <summary>
		/// The item went onto the food: one leaves the stock and the use is recorded.
		/// </summary>
		public void SetUseItemCount()
		{
			if (m_StateControl != null && m_StateControl.Count > 0)
			{
				m_StateControl.Count -= 1;
			}
			bakeryCommonData.AddCompleteRequest(m_ItemData.category, m_ItemData.index);
		}

		/// <summary>
		/// The item came off the food: a bought item goes back to stock and the use is taken back.
		/// </summary>
		public void SetResetItemCount()
		{
			if (m_StateControl != null && m_StateControl.GetPrice() > 0)
			{
				m_StateControl.Count += 1;
			}
			bakeryCommonData.RemoveCompleteRequest(m_ItemData.category, m_ItemData.index);
		}
	}
}
