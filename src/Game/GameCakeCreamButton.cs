/*
 * Handles a draggable cream item button on the cake decorating screen. A drag on an unpurchased
 * item triggers the state control's Work and ends at once. Otherwise the icon follows the pointer
 * at a fixed offset, and the cake control gets this item's index as the top cream when the icon
 * touches the cake top mid-drag or the drag ends in the default mode. After the icon returns, its
 * position is reset and its selected look restored if it is still the selected button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    public class GameCakeCreamButton : GameCakeItemButton
    {
        private GameCakeDecorationControl m_CakeControl;

        /// <summary>
        /// Local offset of 50 units left and 50 up, used both to place the icon during a drag and
        /// as the point tested against the cake top.
        /// </summary>
        private Vector3 mOffset = new Vector3 (-50f, 50f, 0f);

        public static GameCakeCreamButton CreateButton(Transform parent, CakeItemData _data)
        {
            // Loads the cream button prefab from its resource path under the parent, then fills it
            // from the item data.
            GameCakeCreamButton button = TallenorLoad.Instantiate<GameCakeCreamButton>("cake_category/cakedecoration_button_cream", parent, TallenorLoad.TransStayOption.Non);
            // Setup Button
            button.InitInfo(_data);
            return button;
        }

        protected override void Awake()
        {
            base.Awake();
            // Takes the first GameCakeDecorationControl in the scene; later drag handlers call it
            // without a null check, so it must exist when this button awakes.
            m_CakeControl = GameObject.FindObjectOfType<GameCakeDecorationControl>();
        }

        protected override void OnStartDarg()
        {
            if (m_StateControl != null && !m_StateControl.IsPurchased)
            {
                m_StateControl.Work();
                // Calls the base drag end directly, so this class's override is skipped and no
                // cream is applied for the locked item.
                base.OnCCDragEnd(null);
                return;
            }

            base.OnStartDarg();
            SetSelectStatus(false);
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);

            // Only the default drag mode positions the icon and tests the cake top; other move
            // types are left to the base class.
            if (CurMoveType != m_DefaultDragType) return;
            m_Icon.transform.localPosition = mOffset;
            if (m_CakeControl.IsTouchTop(mOffset))
            {
                TallenorAudio.PlaySound (TallenorAudioID.Cake_Decorate_Top);
                m_CakeControl.SetTopCream(m_ItemData.index);
                SetSelectStatus(false);
                // Ends through the base class, because this class's OnCCDragEnd would apply the
                // same cream and play the sound a second time.
                base.OnCCDragEnd(eventData);
            }
        }

        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            if (m_DefaultDragType == CurMoveType)
            {
                TallenorAudio.PlaySound (TallenorAudioID.Cake_Decorate_Top);
                m_CakeControl.SetTopCream(m_ItemData.index);
            }
            base.OnCCDragEnd(eventData);
        }

        protected override void OnMoveBackFinish()
        {
            base.OnMoveBackFinish();
            m_Icon.transform.localPosition = Vector3.zero;
            if (GameCakeItemButton.Selected_Button == this)
            {
                SetSelectStatus(true);
            }
        }
    }
}
