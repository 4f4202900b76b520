/*
 * Adds a per-item usage count on top of the lockable button state. The count is stored in
 * recordStateModel under the item id and shown as a number, or as "9+" above nine. Any positive
 * count forces the label state to None, which hides the price label and lets the count label show.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    public class GameCakeDecorationButtonStatusControl : GameButtonStateControl
    {
        [SerializeField]
        private GameObject countLabel;

        int m_Count = 0;
        [SerializeField]
        private Text m_CountText;
        
        public override void InitState(TallenorLockableItemData stateData, ITallenorLockStateModel dataModel)
        {
            m_Count = recordStateModel.GetInt(stateData.itemId);
            // Example: a stored count of 12 displays "9+", and 9 displays "9".
            m_CountText.text = m_Count > 9 ? "9+" : m_Count.ToString ();
            base.InitState(stateData, dataModel);

            // Currency items priced at zero hide the count label after base initialization.
            if(m_StateData.lockType == TallenorLockType.Currency && m_StateData.price == 0)
            {
                countLabel.SetActive(false);
            }
        }

        /// <summary>
        /// Setting the count saves it to the record model at once, so the value persists per item
        /// id.
        /// </summary>
        public int Count
        {
            get{ return m_Count;}
            set
            {
                int oldCount = m_Count;
                m_Count = value;
                recordStateModel.SetData(m_StateData.itemId, m_Count);
                
                // Refreshes the state only when the count crosses zero. For example, 0→3 refreshes
                // and 5→0 refreshes, but 3→5 only updates the text.
                if(m_Count == 0 || (m_Count > 0 && oldCount == 0))
                {
                    UpdateState();
                }

                if(m_Count > 9)
                {
                    m_CountText.text = "9+";
                }
                else
                {
                    m_CountText.text = m_Count.ToString();
                }
            }
        }

        protected override void UpdateState ()
        {
            base.UpdateState ();
            // The count label shows only when no lock or price label is active and at least one
            // item is counted.
            if (m_LabelState == LabelState.None && Count > 0) {
                countLabel.SetActive (true);
            } else {
                countLabel.SetActive (false);
            }
        }

        protected override LabelState GetLabelState ()
        {
            // A positive count wins over the price, so owned items never show a currency label.
            if (Count > 0) { return LabelState.None; }
            return m_StateData.price > 0 ? LabelState.Currency : LabelState.None;
        }
    }
}
