/*
 * Shows the player's coin count and animates spending. The saved total,
 * recordStateModel.GlodCount, changes at once, while curTempGold is the shown value that lags
 * behind during animations. A purchase arrives through GoldBuyItemSignal or BuyItemByPrice and
 * deducts from the record. PlayGoldAnim then blocks touch, flies coins to a target and dispatches
 * GoldReleaseLockSignal at the end. ForceUpdateGold stops that animation and snaps the display to
 * the record, and it runs whenever globalData reports a direct gold change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using strange.extensions.signal.impl;
using System;

namespace Game
{
	public class GameGlodControl : GameView
	{
		[SerializeField] private Text m_GlodText;
		[SerializeField] private GameObject m_GlodIcon;
		[SerializeField] private ParticleSystem m_IconParticle;
		[SerializeField] private Transform m_FlyNumberParent;

        /// <summary>
        /// Displayed count; it can differ from recordStateModel.GlodCount while coins are flying or
        /// a sync runs.
        /// </summary>
        private int curTempGold = 0;
        /// <summary>
        /// itemPrice and targetTrans hold the latest purchase and are read by the running
        /// PlayGoldAnim and GoldMoveAnim coroutines.
        /// </summary>
        private int itemPrice;
        private Transform targetTrans;
        private Coroutine goldAnimCoro = null;

        List<GameObject> curCoinList = new List<GameObject>();

		/// <summary>
		/// GoldAddStarControl listens here: star count, total score, spread time, and a callback
		/// each star calls with its value on landing.
		/// </summary>
		public Signal<int, int, float, Action<int>> goldAddSignal = new Signal<int, int,float, Action<int>>();

		[Inject]
		public GameRecordStateModel recordStateModel{get;set;}

		[Inject]
		public TallenorStoreControl storeControl{ get; set; }

		[Inject]
		public GoldReleaseLockSignal releaseSignal{ get; set; }

		[Inject]
		public GoldBuyItemSignal glodBuyItemSignal{ get; set; }

		[Inject]
		public TallenorStoreUpdateStateSignal storeUpdateStateSignal{ get; set; }

		[Inject]
		public GameGlobalData globalData{ get; set; }

		protected override void Start ()
		{
			base.Start ();
			curTempGold = recordStateModel.GlodCount;
			UpdateGold ();
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();
			storeUpdateStateSignal.AddListener (OnStoreUpdateState);
            glodBuyItemSignal.AddListener(RemoveGlod);
            globalData.updateGoldAndExpSignal.AddListener(OnGoldAndExpUpdated);
		}

		protected override void RemoveListeners ()
		{
            storeUpdateStateSignal.RemoveListener (OnStoreUpdateState);
            glodBuyItemSignal.RemoveListener(RemoveGlod);
            globalData.updateGoldAndExpSignal.RemoveListener(OnGoldAndExpUpdated);
			base.RemoveListeners ();
		}

        /// <summary>
        /// Coins added straight to the saved total (an achievement's reward) show at once.
        /// </summary>
        void OnGoldAndExpUpdated(int addGold)
        {
            ForceUpdateGold();
        }

        public void ForceUpdateGold()
        {
            // A stopped PlayGoldAnim never reaches its own touch re-enable or release dispatch, so
            // touch is re-enabled below.
            if (goldAnimCoro != null)
            {
                StopCoroutine(goldAnimCoro);
            }
            ClearGoldList();

            curTempGold = recordStateModel.GlodCount;
            UpdateGold();

            TallenorMainController.Instance.TouchEnable = true;
        }

		void UpdateGold(){
			// While the Coins item is owned, every refresh overwrites the saved total with
			// int.MaxValue, so the text stays "9999+" whatever is spent.
			if (storeControl.IsPurchased (TallenorStoreID.Coins)) {
				recordStateModel.GlodCount = int.MaxValue;
				m_GlodText.text = "9999+";
            }else{
                 m_GlodText.text = curTempGold.ToString();
            }
		}

		void OnStoreUpdateState(){
			UpdateGold ();
		}

		public GameObject goldUiIcon{
			get{
				return m_GlodIcon;
			}
		}

        public void AddGoldToDB(int pAddCount)
        {
            // canUnlock records whether the coin threshold was met before the change. Only a
            // crossing from below to at or above it, with exp already at its total, flags
            // buildings. For example, needCoinValue 100, GlodCount 90, adding 20 gives 110 and the
            // flag is set.
            bool canUnlock = recordStateModel.GlodCount >= recordStateModel.needCoinValue;

            recordStateModel.GlodCount += pAddCount;

            if (!canUnlock && recordStateModel.GlodCount >= recordStateModel.needCoinValue)
            {
                canUnlock = true;
                if (recordStateModel.curExpValue >= recordStateModel.totalExpValue)
                {
                    GameMapData.needCheckUnlockBuilding = true;
                }
            }
        }

        public void AddGoldForEffect(int addCount)
        {
            LeanTween.scale(m_GlodIcon, Vector3.one * 1.3f, 0.1f).setOnComplete(delegate()
            {
                LeanTween.scale(m_GlodIcon, Vector3.one, 0.2f);
            });
            m_IconParticle.Play();

            GameFlyNumberControl.Create(addCount, m_FlyNumberParent);

            // Only the shown count is clamped at zero here; the saved total was already changed by
            // AddGoldToDB.
            curTempGold = Mathf.Max(curTempGold + addCount, 0);
            UpdateGold();
        }

        /// <summary>
        /// Signal route for a purchase. Unlike BuyItemByPrice, it has no early exit for a price of
        /// zero or less.
        /// </summary>
        private void RemoveGlod(int pPrice, Transform pFrlyTarget)
        {
            itemPrice = pPrice;
            targetTrans = pFrlyTarget;

            AddGoldToDB(-itemPrice);

            goldAnimCoro = StartCoroutine(PlayGoldAnim());
        }

        public void BuyItemByPrice(int pPrice, Transform pTrans)
        {
            // A free item releases the lock at once, with no deduction and no animation.
            if (pPrice <= 0)
            {
                releaseSignal.Dispatch();
                return;
            }

            itemPrice = pPrice;
            targetTrans = pTrans;

            AddGoldToDB(-itemPrice);

            goldAnimCoro = StartCoroutine(PlayGoldAnim());
        }

        public void BuyItemWithoutEffect(int pPrice)
        {
            // Adds pPrice to the saved total as given, clamps at zero and snaps the display
            // without any coin flight.
            recordStateModel.GlodCount = Mathf.Max(recordStateModel.GlodCount + pPrice, 0);
            curTempGold = recordStateModel.GlodCount;
            UpdateGold();
        }

        IEnumerator PlayGoldAnim()
        {
            TallenorMainController.Instance.TouchEnable = false;
            // Integer Random.Range(3,6) gives 3 to 5 coins, or 2 coins for prices under 10. With
            // price 100 and 3 coins, each share is 33: two coins deduct 33 each, and the last
            // deducts the remaining 34, so the total is exactly 100.
            int tGoldCount = UnityEngine.Random.Range(3, 6);
            if (itemPrice < 10)
            {
                tGoldCount = 2;
            }
            int pSingleGoldValue = itemPrice / tGoldCount;
            int pTempPrice = itemPrice;
            while (tGoldCount > 0)
            {
                if (tGoldCount == 1)
                {
                    AddGoldForEffect(-pTempPrice);
                    // Only the last coin is awaited, so touch and the release signal return after
                    // it lands. Earlier coins overlap at 0.25 s spacing.
                    yield return StartCoroutine(GoldMoveAnim());
                }
                else
                {
                    pTempPrice -= pSingleGoldValue;
                    AddGoldForEffect(-pSingleGoldValue);
                    StartCoroutine(GoldMoveAnim());
                    yield return new WaitForSeconds(0.25f);
                }
                tGoldCount--;
            }
            ClearGoldList();

            TallenorMainController.Instance.TouchEnable = true;

            releaseSignal.Dispatch();
        }

        IEnumerator GoldMoveAnim()
        {
            float moveTime = 0.8f;
            // Each coin starts at the gold icon, moves and shrinks to targetTrans over 0.8 s,
            // plays the coin sound, and is destroyed.
            var tGold = TallenorLoad.Instantiate("Gold_Prefab", transform, TallenorLoad.TransStayOption.Non);
            tGold.transform.position = m_GlodIcon.transform.position;
            tGold.transform.localScale = Vector3.one * 0.8f;
            LeanTween.move(tGold, targetTrans.position, moveTime).setEase(LeanTweenType.easeInCubic);
            LeanTween.scale(tGold, Vector3.one * 0.3f, moveTime).setEase(LeanTweenType.easeInCubic);
            yield return new WaitForSeconds(moveTime);
            TallenorAudio.PlaySound(TallenorAudioID.Coin_Star_Bling, false);
            Destroy(tGold);
        }

        void ClearGoldList()
        {
        }

        public IEnumerator StartSyncGoldText(float pTime = 2.0f)
        {
            if (pTime <= 0 || recordStateModel.GlodCount == int.MaxValue)
            {
                ForceUpdateGold();
                yield break;
            }

            // The speed is set so that the gap closes in pTime seconds. With a record of 500, a
            // display of 300 and pTime 2, it is 100 coins per second; the loop ends on exact
            // equality.
            var pSpeed = Mathf.Abs(recordStateModel.GlodCount - curTempGold) / pTime;

            while (true)
            {
                yield return new WaitForEndOfFrame();

                var pCurValue = (float)curTempGold;
                var pToValue = (float)recordStateModel.GlodCount;

                pCurValue = Mathf.MoveTowards(pCurValue, pToValue, Time.deltaTime * pSpeed);

                // Rounding toward the target moves the count at least one coin a frame, even when
                // a frame's step is below one coin; the last step lands exactly.
                curTempGold = pToValue > curTempGold ? Mathf.CeilToInt(pCurValue) : (int)Mathf.Floor(pCurValue);

                UpdateGold();
                if (curTempGold == recordStateModel.GlodCount)
                {
                    break;
                }
            }
        }
	}
}
