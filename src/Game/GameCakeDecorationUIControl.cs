/*
 * Runs the cake decoration screen, where the player steps through a recipe's decoration categories
 * and picks items for each one. Init stores the recipe and starts UpdateCategory, which builds one
 * category button per entry and dispatches the click signal for the first button.
 * OnDecorationCategoryBtnClick, ClickPreButton and ClickNextButton all lead to a SetCategory
 * overload. Each overload tells m_CakeDecorationControl the new category and starts UpdateList,
 * which rebuilds the item grid through LoadItemList and InitItemInfo. m_CurCategory,
 * m_CurDecorationCategory and m_CurCategoryIndex are the shared state that these steps,
 * CheckCategory and the button checks read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Adic;
using ZenmeNia;
using TabTale;

namespace Game
{
	public class GameCakeDecorationUIControl : GameView
	{
		/// <summary>
		/// Holds the item buttons of the current category, and UpdateList slides its grid out and
		/// back in; the category buttons themselves live in m_DecorationCategoryScroll.
		/// </summary>
		[SerializeField] private TallenorScrollControl m_CategoryScroll;
		[SerializeField] private GameCakeDecorationControl m_CakeDecorationControl;

		private List<GameRecipeDecorationCategory> m_CurDecorationCategorys;
		/// <summary>
		/// Position in m_CurDecorationCategorys. ClickPreButton and ClickNextButton move it, and
		/// CheckCategory and CheckCompleteButton compare it with 0 and Count - 1 to set the
		/// buttons.
		/// </summary>
		private int m_CurCategoryIndex;
		/// <summary>
		/// Reused buffer that InitItemInfo clears and refills on each category change, before
		/// LoadItemList turns every entry into a button.
		/// </summary>
		private List<CakeItemData> m_ItemInfoList = new List<CakeItemData>();
		private GameCakeItemButton m_FirstButton;
		/// <summary>
		/// Buttons of the current category in creation order; LoadItemList clears it before each
		/// rebuild, so it never mixes two categories.
		/// </summary>
		public List<GameCakeItemButton> m_CurItemButtons = new List<GameCakeItemButton>();

		private DecorationCategory m_CurCategory;
		private RecipeType m_RecipeType;
		private GameRecipeItemData m_CurRecipeItemData;
		private GameRecipeDecorationCategory m_CurDecorationCategory;
		[SerializeField] private TallenorScrollControl m_DecorationCategoryScroll;

		/// <summary>
		/// Set only when a frosting category is entered; other categories leave the previous array
		/// in place, and only the frosting branches read it.
		/// </summary>
		private GameSnacksCollider[] m_CurSnackColliders;
		[SerializeField] private GameObject m_PreButton;
		[SerializeField] private GameSceneNextButton m_NextButton;
		[SerializeField] private GameObject mDecorationCategoryParentObj;
		[SerializeField] private GameObject m_StatusBarObj;

		[Inject]
		public GameBakeryCommonData bakeryCommonData{ get; set; }

		[Inject]
		public GameGlobalData gameGlobalData{ get; set; }

		/// <summary>
		/// Must run before any category or button handling, because every later step reads
		/// m_CurRecipeItemData and m_CurDecorationCategorys set here.
		/// </summary>
		public void Init(GameRecipeItemData recipeItemData)
		{
			m_CurRecipeItemData = recipeItemData;
			m_CurDecorationCategorys = recipeItemData.m_DecorationCategorys;
			m_RecipeType = recipeItemData.m_RecipeType;

			InitCategories ();
            ShowOrHideDecorationCategory(true);
		}

		[Inject]
		public GameDecorationCategoryBtnClickSignal gameDecorationCategoryBtnClickSignal{ get; set; }

		/// <summary>
		/// Subscribes to category button clicks after the base listeners; RemoveListeners undoes
		/// this in reverse order.
		/// </summary>
		protected override void AddListeners ()
		{
			base.AddListeners ();

			gameDecorationCategoryBtnClickSignal.AddListener (OnDecorationCategoryBtnClick);
		}

		protected override void RemoveListeners ()
		{
			gameDecorationCategoryBtnClickSignal.RemoveListener (OnDecorationCategoryBtnClick);

			base.RemoveListeners ();
		}

		void InitCategories ()
		{
			m_DecorationCategoryScroll.SetGridEnable (true);

			StartCoroutine (UpdateCategory ());
		}

		/// <summary>
		/// Rebuilds the category buttons one frame end after Clear, sizes the scroll once all are
		/// parented, then selects the first button.
		/// </summary>
		IEnumerator UpdateCategory ()
		{
			m_DecorationCategoryScroll.Clear ();

			yield return new WaitForEndOfFrame ();

			GameDecorationCategoryButton FirstButton = null;

			for (int i = 0; i < m_CurRecipeItemData.m_DecorationCategorys.Count; i++) {
				GameDecorationCategoryButton button = GameDecorationCategoryButton.Create (m_CurRecipeItemData.m_DecorationCategorys [i], m_DecorationCategoryScroll.GridGroup.transform);

				if (FirstButton == null) {
					FirstButton = button;
				}
			}

			m_DecorationCategoryScroll.InitSize ();

			// Selecting goes through the signal, so every listener sees the first category as
			// clicked; with no categories nothing is dispatched and no item list loads.
			if (FirstButton != null) {
				gameDecorationCategoryBtnClickSignal.Dispatch (FirstButton);
			}
		}

		/// <summary>
		/// Sets the index to the last entry whatever button was pressed, so CheckCompleteButton
		/// returns true and ClickNextButton returns at once, while ClickPreButton steps back from
		/// the last entry.
		/// </summary>
		void OnDecorationCategoryBtnClick (GameDecorationCategoryButton pBtn)
		{
            Debug.LogError("pBtn.DecorationCategoryData.m_DecorationCategory is : " + pBtn.DecorationCategoryData.m_DecorationCategory);

			m_CurDecorationCategory = pBtn.DecorationCategoryData;
			m_CurCategoryIndex = m_CurDecorationCategorys.Count - 1;
			SetCategory (pBtn.DecorationCategoryData.m_DecorationCategory);
		}

		/// <summary>
		/// Unlike the parameterless overload, this one never calls CheckCategory, so it leaves the
		/// previous button visibility as is and sets Next visibility and auto-rotate itself.
		/// </summary>
		void SetCategory (DecorationCategory category)
		{
			m_CurCategory = category;

			switch (m_CurCategory) {
			case DecorationCategory.Dough_Frosting:
			case DecorationCategory.Cookie_Frosting:
			case DecorationCategory.CupCake_Frosting:
				{
					// Frosting categories collect the snack colliders here because CheckCategory
					// reads them to decide whether Next may show; as there, Next shows only once
					// every snack is frosted.
					m_CurSnackColliders = m_CakeDecorationControl.GetComponentsInChildren<GameSnacksCollider> ();
					// TrueForAll on an empty array returns true, so with no snack colliders under
					// the cake Next is shown.
					m_NextButton.gameObject.SetActive (System.Array.TrueForAll (m_CurSnackColliders, s => s.IsFrosting ()));
					break;
				}
			}
	
			// Both coroutines run side by side and are not awaited; the rest of this method runs
			// in the same frame.
			StartCoroutine (m_CakeDecorationControl.SetCakeCategory (m_CurCategory, false));
			StartCoroutine (UpdateList ());

			// The top collider is on only for Cake_Topper and Cake_Cream and off for every other
			// category.
			m_CakeDecorationControl.SetTopColliderEnable (m_CurCategory == DecorationCategory.Cake_Topper || m_CurCategory == DecorationCategory.Cake_Cream);

			bool autoRotate = false;

            switch (m_CurCategory)
            {
                case DecorationCategory.Cake_Frosting:
                case DecorationCategory.Cake_Patten:
                case DecorationCategory.Cake_Topper:
                case DecorationCategory.Cake_Cream:
                case DecorationCategory.Cake_Ribbon:
                    {
                        autoRotate = true;
                        break;
                    }
            }

			m_CakeDecorationControl.SetAutoRotateEnable (autoRotate);


			Resources.UnloadUnusedAssets ();
		}

	    /// <summary>
	    /// Showing slides the scroll's parent first and, on completion, the category panel, the
	    /// status bar and the button states. Hiding runs the two slides in the reverse order and
	    /// also hides the decoration guide.
	    /// </summary>
	    public void ShowOrHideDecorationCategory(bool pShow)
	    {
	        if (pShow)
	        {
		        LeanTween.moveLocalX(m_DecorationCategoryScroll.transform.parent.gameObject, -65f, 0.3f).setOnComplete(() =>
		        {
			        LeanTween.moveLocalX(mDecorationCategoryParentObj, -125, 0.5f);
			        m_StatusBarObj.transform.localPosition = new Vector3(-112f, -48, 0);
			        showOrHideStatusBar(pShow);

			        m_NextButton.SetCompleteState();
			        m_PreButton.SetActive(false);
		        });
	        }else
	        {
		        LeanTween.moveLocalX(mDecorationCategoryParentObj, 400f, 0.5f).setOnComplete
		        (() => 
		        {
			        LeanTween.moveLocalX(m_DecorationCategoryScroll.transform.parent.gameObject, 65f, 0.3f);
		        });
		        m_CakeDecorationControl.hideGuide();
	        }
	    }
        
		/// <summary>
		/// Used by the Pre and Next buttons: reads the entry at m_CurCategoryIndex, so the index
		/// must already be in range, and ends with CheckCategory to update both buttons.
		/// </summary>
		void SetCategory ()
		{
			m_CurDecorationCategory = m_CurDecorationCategorys [m_CurCategoryIndex];
			m_CurCategory = m_CurDecorationCategorys [m_CurCategoryIndex].m_DecorationCategory;

			switch (m_CurCategory) {
			case DecorationCategory.Dough_Frosting:
			case DecorationCategory.Cookie_Frosting:
			case DecorationCategory.CupCake_Frosting:
				{
					m_CurSnackColliders = m_CakeDecorationControl.GetComponentsInChildren<GameSnacksCollider>();
					break;
				}
			}

			StartCoroutine (m_CakeDecorationControl.SetCakeCategory (m_CurCategory, false));
			StartCoroutine (UpdateList ());

			m_CakeDecorationControl.SetTopColliderEnable (m_CurCategory == DecorationCategory.Cake_Topper || m_CurCategory == DecorationCategory.Cake_Cream);

			CheckCategory ();
		}

		/// <summary>
		/// Turns off global touch and list scrolling for the whole swap: about 0.6 s of tweens plus
		/// two frame ends. Both are turned on again only after the last wait.
		/// </summary>
		IEnumerator UpdateList ()
		{
			TallenorMainController.Instance.TouchEnable = false;
			m_CategoryScroll.ScrollRect.enabled = false;

			RectTransform rectTrans = m_CategoryScroll.GridGroup.GetComponent<RectTransform> ();

			CCAction.MoveLocalY (m_CategoryScroll.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
			yield return new WaitForSeconds (0.3f);

			// The grid is cleared only after it has slid out, so old buttons disappear off screen.
			m_CategoryScroll.Clear ();

			yield return new WaitForEndOfFrame ();

			LoadItemList ();

			// Waits a frame end after loading so the grid's height reflects the new buttons before
			// it is read below.
			yield return new WaitForEndOfFrame ();

			// Moves the grid up by its own height before tweening it to 0, so the new list slides
			// down into view.
			CCPosition.SetLocal_Y (m_CategoryScroll.GridGroup.transform, rectTrans.GetHeight ());
			CCAction.MoveLocalY (m_CategoryScroll.GridGroup.gameObject, 0, 0.3f, LeanTweenType.linear);

			yield return new WaitForSeconds (0.3f);
	
			m_CategoryScroll.ScrollRect.enabled = true;
			TallenorMainController.Instance.TouchEnable = true;
		}

		/// <summary>
		/// Every new button starts unselected; selection is left to the button's own handling.
		/// </summary>
		GameCakeItemButton CreateItemButton (CakeItemData _data)
		{
			GameCakeItemButton button = _data.CreateButton (m_CategoryScroll.GridGroup.transform);
			button.SetSelectStatus (false);

			return button;
		}

		/// <summary>
		/// Applies the category's grid layout before any button is created, then sizes the scroll
		/// once all buttons are in place.
		/// </summary>
		void LoadItemList ()
		{
			m_FirstButton = null;
			InitItemInfo ();

			m_CategoryScroll.GridGroup.SetInfo (m_CurCategory.GetGridInfo ());

			m_CurItemButtons.Clear ();

            foreach (var item in m_ItemInfoList) {
				GameCakeItemButton button = CreateItemButton (item);
				m_CurItemButtons.Add (button);
				if (m_FirstButton == null) {
					m_FirstButton = button;
				}
			}
			m_CategoryScroll.InitSize ();
			m_CategoryScroll.SetGridEnable (true);
		}

		/// <summary>
		/// Builds item data from the category's item count. Example for Cake_Patten with count 2:
		/// ids 101–104 and 201–204, then id 0 is inserted at 8, the end. Other categories get ids 1
		/// to count.
		/// </summary>
		void InitItemInfo ()
		{
			m_ItemInfoList.Clear ();
			int count = m_CurDecorationCategory.m_CategoryItemCount;

			for (int i = 1; i <= count; i++) {
				if (m_CurCategory == DecorationCategory.Cake_Patten) {
					for (int j = 1; j <= 4; j++) {
						int index = i * 100 + j;
						m_ItemInfoList.Add (new CakeItemData (m_RecipeType, m_CurCategory, index, m_CurDecorationCategory.m_CategoryItemPath));
					}
				} else {
					m_ItemInfoList.Add (new CakeItemData (m_RecipeType, m_CurCategory, i, m_CurDecorationCategory.m_CategoryItemPath));
				}
			}

			switch (m_CurCategory) {
			case DecorationCategory.Cake_Patten:
				m_ItemInfoList.Insert (count * 4, new CakeItemData (m_RecipeType, m_CurCategory, 0, m_CurDecorationCategory.m_CategoryItemPath));
                break;

			case DecorationCategory.Cake_Cream:
				// Id 0 goes at position count, the end. With count 6 the list is 1,2,3,4,5,6,0,
				// and the two writes below give 1,2,3,4,6,5,0. With count 5 they give 1,2,3,4,6,5
				// and id 0 is replaced. The writes need at least 6 entries.
				m_ItemInfoList.Insert (count, new CakeItemData (m_RecipeType, m_CurCategory, 0, m_CurDecorationCategory.m_CategoryItemPath));

				CakeItemData Cream_Vertical = new CakeItemData(m_RecipeType, m_CurCategory, 5, m_CurDecorationCategory.m_CategoryItemPath);
				CakeItemData Cream_Horizontal = new CakeItemData(m_RecipeType, m_CurCategory, 6, m_CurDecorationCategory.m_CategoryItemPath);

					m_ItemInfoList[4] = Cream_Horizontal;   
					m_ItemInfoList[5] = Cream_Vertical;

				break;

			case DecorationCategory.Cake_Topper:
			case DecorationCategory.Cake_Ribbon:
				m_ItemInfoList.Insert (count, new CakeItemData (m_RecipeType, m_CurCategory, 0, m_CurDecorationCategory.m_CategoryItemPath));
				break;

			}
		}

		#region Button

        /// <summary>
        /// True only when the index is on the last category; OnDecorationCategoryBtnClick always
        /// puts it there.
        /// </summary>
        public bool CheckCompleteButton()
		{
			if (m_CurCategoryIndex == m_CurDecorationCategorys.Count - 1) {
                return true;
			}

            return false;
		}

		/// <summary>
		/// Does nothing on the first category, so the index never goes below 0.
		/// </summary>
		public void ClickPreButton ()
		{
			if (m_CurCategoryIndex <= 0) {
				return;
			}

			m_CurCategoryIndex--;
			SetCategory ();
		}

		/// <summary>
		/// Does nothing on the last category, so SetCategory never reads past the end.
		/// </summary>
		public void ClickNextButton ()
		{
			if (m_CurCategoryIndex >= m_CurDecorationCategorys.Count - 1) {
				return;
			}

			m_CurCategoryIndex++;
			SetCategory ();
		}

		/// <summary>
		/// Hides Pre on the first category. Next shows its complete state on the last category and
		/// its next state elsewhere. Frosting categories show Next only if the loop finds no
		/// unfrosted snack, so an empty array shows it; every other category always shows Next.
		/// </summary>
		public void CheckCategory ()
		{
			if (m_CurCategoryIndex == 0) {
				m_PreButton.SetActive (false);
			} else {
				m_PreButton.SetActive (true);
			}

			if (m_CurCategoryIndex == m_CurDecorationCategorys.Count - 1) {
				m_NextButton.SetCompleteState ();
			} else {
				m_NextButton.SetNextState ();
			}

			switch (m_CurCategory) {
			case DecorationCategory.Dough_Frosting:
			case DecorationCategory.Cookie_Frosting:
			case DecorationCategory.CupCake_Frosting:
                {
                    bool leave = true;

                    for (int i = 0; i < m_CurSnackColliders.Length; i++)
                    {
                        if (!m_CurSnackColliders[i].IsFrosting())
                        {
                            leave = false;
                            break;
                        }
                    }

                    m_NextButton.gameObject.SetActive(leave);

					break;
                }
			default:

				{
					m_NextButton.gameObject.SetActive (true);

					break;
				}
			}

			// Auto-rotate is on for the five Cake_* categories listed and off for all others.
			bool autoRotate = false;

			switch (m_CurCategory) {
			case DecorationCategory.Cake_Frosting:
			case DecorationCategory.Cake_Patten:
			case DecorationCategory.Cake_Topper:
			case DecorationCategory.Cake_Cream:
			case DecorationCategory.Cake_Ribbon:
				{
					autoRotate = true;
					break;
				}
			}

			m_CakeDecorationControl.SetAutoRotateEnable (autoRotate);

			// Asks Unity to release assets that are no longer referenced, after each category
			// switch.
			Resources.UnloadUnusedAssets ();

		}
		#endregion

		#region UI Ctrl

		/// <summary>
		/// Slides the status bar to local Y -48 to show it or 48 to hide it, over 0.5 s.
		/// </summary>
		public void showOrHideStatusBar(bool pShow)
		{
			if (pShow) {
				LeanTween.moveLocalY (m_StatusBarObj, -48, 0.5f);
			} else {
				LeanTween.moveLocalY (m_StatusBarObj, 48, 0.5f);
			}
           
		}

		/// <summary>
		/// Showing also shows the status bar; hiding also hides the Pre button but leaves the
		/// status bar where it is.
		/// </summary>
		public void showOrHideCakeDecorationCategory(bool pShow)
		{
            if (pShow)
            {
                LeanTween.moveLocalX(mDecorationCategoryParentObj, 0, 0.5f);
                showOrHideStatusBar(pShow);

            }
            else {

                LeanTween.moveLocalX(mDecorationCategoryParentObj, 400f, 0.5f);
                m_PreButton.SetActive(false);
            }
        }

        /// <summary>
        /// Moves the category panel to one of two fixed local X positions; nothing else changes.
        /// </summary>
        public void showOrHideEndScene(bool pShow)
        {
            if (pShow)
            {
                LeanTween.moveLocalX(mDecorationCategoryParentObj, 162, 0.5f);
            }
            else
            {
                LeanTween.moveLocalX(mDecorationCategoryParentObj, 400, 0.5f);
            }
        }
		#endregion
	}
}
