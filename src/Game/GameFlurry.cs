/*
 * Sends analytics events through TallenorFlurry: timed popup durations, scene entry and app-close
 * events, coin changes and the first-time flow duration. A lazily created singleton reads its
 * three models from TallenorRoot and survives scene loads. Static fields carry the scene entry
 * source across scenes: callers set m_CurSceneEntryFrom or the one-shot m_SpecialSceneEntryFrom,
 * and SetSceneEntryType resolves them before each scene event. Coin and experience values are
 * turned into strings, bucketed or capped, before they are logged.
 */
using ZenmeNia;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using Zenject;

namespace Game
{
    /// <summary>
    /// None serves as the "no override" value of m_SpecialSceneEntryFrom; the event switches add no
    /// entry for it.
    /// </summary>
    public enum SceneEntryFrom
    {
        From_Done_Click,
        From_Map_Click,
        From_Invite_Click,
        From_Other,
        None
    }

    /// <summary>
    /// SetSceneEntryType only ever selects Progress_1 or Progress_2; Progress_0 appears only if
    /// assigned from outside.
    /// </summary>
    public enum SceneProgressType
    {
        Progress_0,
        Progress_1,
        Progress_2
    }

    public class GameFlurry:GameView
    {
        private static GameFlurry _this = null;

        public TallenorGlobalRecordModel GlobalRecordModel { get; set; }

        public GameGlobalData globalData {  get; set; }

        public GameRecordStateModel recordStateModel { get; set; }


        public static string storePopupName = string.Empty;
        public static bool isButtonStore = true;

        /// <summary>
        /// Keeps its last value between scenes unless SetSceneEntryType or a caller changes it.
        /// </summary>
        public static SceneEntryFrom m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
        public static SceneProgressType m_CurProgressType = SceneProgressType.Progress_2;
        /// <summary>
        /// A one-shot override: SetSceneEntryType copies it into m_CurSceneEntryFrom and resets it
        /// to None.
        /// </summary>
        public static SceneEntryFrom m_SpecialSceneEntryFrom = SceneEntryFrom.None;

        /// <summary>
        /// Created on first use with its models resolved from TallenorRoot and kept across scene loads;
        /// the injected setters are not used on this path.
        /// </summary>
        public static GameFlurry Instance
        {
            get
            {
                if(_this == null)
                {
                    var gameobj = new GameObject("GameFlurryInstance");
                    _this = gameobj.AddComponent<GameFlurry>();
                    _this.GlobalRecordModel = TallenorRoot.GetInstance<TallenorGlobalRecordModel>();
                    _this.globalData = TallenorRoot.GetInstance<GameGlobalData>();
                    _this.recordStateModel = TallenorRoot.GetInstance<GameRecordStateModel>();
                    DontDestroyOnLoad(gameobj);
                }
                return _this;
            }
        }


        /// <summary>
        /// Awake never assigns _this; only Instance does. A second component is removed, but its
        /// GameObject is left in place.
        /// </summary>
        void Awake()
        {
            if (_this != null && _this != this)
            {
                Destroy(this);
                return;
            }
        }

        #region Popup duration
        /// <summary>
        /// The key joins the popup name with the lock state, e.g. "Shop" locked gives
        /// "Shop_duration_locked". EndEventDuration must get the same name and flag to stop the
        /// same timer.
        /// </summary>
        public void StartEventDuration(string pPopupName, bool pLocked = false)
        {
            string lockStatus = pLocked ? "_duration_locked" : "_duration_unlocked" ;
            string eventKey = pPopupName + lockStatus;
            TallenorFlurry.TimeStart(eventKey);
        }

        public void EndEventDuration(string pPopupName, bool pLocked = false)
        {
            string eventKey = pPopupName +(pLocked?"_duration_locked" : "_duration_unlocked");
            TallenorFlurry.TimeEnd(eventKey);
        }

        public void SceneEntryEvent(string pSceneName, bool pLocked = false)
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("Game_Duration", GlobalRecordModel.GameDuration);
            eventData.Add("Session_Number", GlobalRecordModel.SessionNumber);

            // The level is clamped to 0..12 before the cast, so a level of 15 is reported as store
            // value 12 and a negative level as 0.
            BakeryStore curStore = (BakeryStore)Mathf.Clamp(recordStateModel.curUserLevel, 0, 12);

            eventData.Add("Max_Shop_Purchased", curStore);
            eventData.Add("Coins_Ballance", GetCoinBalanceValue);
            eventData.Add("XP_Balance", GetExpBalanceValue);
            string lockStatus = pLocked ? "_entry_locked" : "_entry_unlocked";
            string eventKey = pSceneName + lockStatus;
            TallenorFlurry.LogEvent(eventKey, eventData);
        }
        #endregion

        #region SceneEntry
        /// <summary>
        /// A From_Done_Click entry first increments FunnelSceneCount, so the progress value logged
        /// includes this entry. For example, "Map" unlocked after the guide gives From_Done_Click =
        /// "2_Map_unlocked".
        /// </summary>
        public void SendSceneEntry(string pSceneName, bool pLocked = false)
        {
            SetSceneEntryType();

            string lockStatus = pLocked ? "_locked" : "_unlocked";

            string sceneFlurryName = pSceneName + lockStatus;

            Dictionary<string, object> log = new Dictionary<string, object>();
            switch (m_CurSceneEntryFrom)
            {
                case SceneEntryFrom.From_Done_Click:
                    GlobalRecordModel.FunnelSceneCount += 1;
                    log.Add("From_Done_Click",(recordStateModel.isGuideOver?"2_":"1_")+ sceneFlurryName);
                    break;
                case SceneEntryFrom.From_Map_Click:
                    log.Add("From_Map_Click", sceneFlurryName);
                    break;
                case SceneEntryFrom.From_Invite_Click:
                    log.Add("From_Invite_Click", sceneFlurryName);
                    break;
                case SceneEntryFrom.From_Other:
                    log.Add("From_Other", sceneFlurryName);
                    break;
            }

            switch (m_CurProgressType)
            {
                case SceneProgressType.Progress_0:
                    log.Add("0_Progress", GlobalRecordModel.FunnelSceneCount);
                    break;
                case SceneProgressType.Progress_1:
                    log.Add("1_Progress", GlobalRecordModel.FunnelSceneCount);
                    break;
                case SceneProgressType.Progress_2:
                    log.Add("2_Progress", GlobalRecordModel.FunnelSceneCount);
                    break;
            }

            TallenorFlurry.LogEvent("Scene_Entry", log);
        }

        /// <summary>
        /// Builds the same fields as SendSceneEntry, but never increments FunnelSceneCount, and
        /// logs under "App_Closed".
        /// </summary>
        public void SendAppCloseEvent(string pSceneName, bool pLocked = false)
        {
            SetSceneEntryType();
            string lockStatus = pLocked ? "_locked" : "_unlocked";
            string sceneFlurryName = pSceneName + lockStatus;

            Dictionary<string, object> log = new Dictionary<string, object>();
            switch (m_CurSceneEntryFrom)
            {
                case SceneEntryFrom.From_Done_Click:
                    log.Add("From_Done_Click", (recordStateModel.isGuideOver ? "2_" : "1_") + sceneFlurryName);
                    break;
                case SceneEntryFrom.From_Map_Click:
                    log.Add("From_Map_Click", sceneFlurryName);
                    break;
                case SceneEntryFrom.From_Invite_Click:
                    log.Add("From_Invite_Click", sceneFlurryName);
                    break;
                case SceneEntryFrom.From_Other:
                    log.Add("From_Other", sceneFlurryName);
                    break;
            }

            switch (m_CurProgressType)
            {
                case SceneProgressType.Progress_0:
                    log.Add("0_Progress", GlobalRecordModel.FunnelSceneCount);
                    break;
                case SceneProgressType.Progress_1:
                    log.Add("1_Progress", GlobalRecordModel.FunnelSceneCount);
                    break;
                case SceneProgressType.Progress_2:
                    log.Add("2_Progress", GlobalRecordModel.FunnelSceneCount);
                    break;
            }

            TallenorFlurry.LogEvent("App_Closed", log);
        }

        /// <summary>
        /// A pending override wins and is consumed. Otherwise, being on the cover page resets the
        /// source to From_Other. In any other scene, the previous source is kept. The progress type
        /// depends only on whether the guide is over.
        /// </summary>
        private void SetSceneEntryType()
        {
            if(m_SpecialSceneEntryFrom != SceneEntryFrom.None)
            {
                m_CurSceneEntryFrom = m_SpecialSceneEntryFrom;
                m_SpecialSceneEntryFrom = SceneEntryFrom.None;
            }
            else if (globalData.CurSceneID == TallenorSceneID.CoverPage)
            {
                m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
            }

            if (recordStateModel.isGuideOver)
            {
                m_CurProgressType = SceneProgressType.Progress_2;
            }
            else
            {
                m_CurProgressType = SceneProgressType.Progress_1;
            }
        }
        #endregion


        #region coins balance
        public void SentCoinSpentFlurry(string pSceneItem)
        {
            SentCoinChangeFlurry(pSceneItem, false);
        }

        public void SentCoinEarnedFlurry(string pSceneItem)
        {
            SentCoinChangeFlurry(pSceneItem, true);
        }

        /// <summary>
        /// Both coin events carry the scene or item name and the bucketed gold count, read after
        /// the change has been applied by the caller.
        /// </summary>
        private void SentCoinChangeFlurry(string pItem, bool pAdd)
        {
            Dictionary<string, object> log = new Dictionary<string, object>();
            log.Add("Scene", pItem);
            log.Add("Coins_Ballance", GetCoinsBallance(recordStateModel.GlodCount));

            string eventKey = pAdd? "Coins_Earned":"Coins_Spent";
            TallenorFlurry.LogEvent(eventKey, log);
        }

        /// <summary>
        /// Groups coins into 50-wide buckets. Up to 50 (including negatives) gives "0_50", and
        /// above 25000 gives "25000+". Otherwise the value is decremented and floored to a multiple
        /// of 50: 51 and 100 both give "51_100", and 101 gives "101_150".
        /// </summary>
        private string GetCoinsBallance(int coins)
        {
            int interval = 50;
            int total = 500;
            if (coins <= interval)
            {
                return $"0_{interval}";
            }
            else
            {
                int max = interval * total;
                if (coins > max)
                {
                    return $"{max}+";
                }
                else
                {
                    coins--;
                    int last = coins / interval * interval;
                    return $"{last + 1}_{last + interval}";
                }
            }
        }

        /// <summary>
        /// Reports "coins_needed", writing "+Inf" for any magnitude of 100000 or more. For example,
        /// 300 coins with 1200 needed gives "300_1200". From level 12 the second part is always
        /// "+Inf". The initial "x_y" is always overwritten.
        /// </summary>
        public string GetCoinBalanceValue
        {
            get
            {
                string coinbalance = "x_y";
                if (recordStateModel.curUserLevel >= 12)
                {
                    string x = Mathf.Abs(recordStateModel.GlodCount) >= 100000 ? "+Inf" : recordStateModel.GlodCount.ToString();
                    string y = "+Inf";
                    coinbalance = $"{x}_{y}";

                }
                else
                {
                    string x = Mathf.Abs(recordStateModel.GlodCount) >= 100000 ? "+Inf" : recordStateModel.GlodCount.ToString();
                    string y = Mathf.Abs(recordStateModel.needCoinValue) >= 100000 ? "+Inf" : recordStateModel.needCoinValue.ToString();
                    coinbalance = $"{x}_{y}";
                }

                return coinbalance;
            }
        }

        /// <summary>
        /// Same rules as GetCoinBalanceValue, applied to current and total experience.
        /// </summary>
        public string GetExpBalanceValue
        {
            get
            {
                string expbalance = "x_y";
                if (recordStateModel.curUserLevel >= 12)
                {
                    string x = Mathf.Abs(recordStateModel.curExpValue) >= 100000 ? "+Inf" : recordStateModel.curExpValue.ToString();
                    string y = "+Inf";
                    expbalance = $"{x}_{y}";

                }
                else
                {
                    string x = Mathf.Abs(recordStateModel.curExpValue) >= 100000 ? "+Inf" : recordStateModel.curExpValue.ToString();
                    string y = Mathf.Abs(recordStateModel.totalExpValue) >= 100000 ? "+Inf" : recordStateModel.totalExpValue.ToString();
                    expbalance = $"{x}_{y}";
                }

                return expbalance;
            }
        }
        #endregion

        #region duration
        /// <summary>
        /// Starts the timer at most once per instance, and only before the guide is over;
        /// startFtueFlurry is never cleared here.
        /// </summary>
        public void SendFTUETimeDurationStart()
        {
            if (recordStateModel.isGuideOver)
                return;
            if (startFtueFlurry)
                return;

            startFtueFlurry = true;
            TallenorFlurry.TimeStart("FirstTimeFlow");
        }

        /// <summary>
        /// Does not check startFtueFlurry, so it sends TimeEnd even if no timer was started.
        /// </summary>
        public void SendFTUETimeDurationEnd()
        {
            if (recordStateModel.isGuideOver)
                return;

            TallenorFlurry.TimeEnd("FirstTimeFlow");
        }

        private bool startFtueFlurry = false;
        #endregion

        public static string flurryEventName { get; set; }
        public static string curPartScene = string.Empty;
        public static string m_CurSceneLockStatus;
        /// <summary>
        /// Scene IDs not listed return an empty string. Bakery_Common reads the current store and
        /// recipe ID from GameGlobalData and joins them with an underscore.
        /// </summary>
        public static string GetSceneFlurryName(TallenorSceneID sceneID)
        {
            string flurryName = string.Empty;
            switch (sceneID)
            {
                case TallenorSceneID.Dressup:
                    {
                        flurryName = "DU";
                    }
                    break;
                case TallenorSceneID.CoverPage:
                    {
                        flurryName = "Cover Page";
                    }
                    break;
                case TallenorSceneID.Map:
                    {
                        flurryName = "Map";
                    }
                    break;
                case TallenorSceneID.Contest:
                    {
                        flurryName = "Contest";
                    }
                    break;
                case TallenorSceneID.Bakery_Common:
                    {
                        GameGlobalData gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
                        flurryName = string.Format("{0}_{1}"
                            , gameGlobalData.m_CurBakeryStore.ToString()
                            , gameGlobalData.m_CurRecipeItemID.ToString());
                        break;
                    }
            }
            return flurryName;
        }
    }
}
