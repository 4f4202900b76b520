/*
 * Keeps the player's saved record on top of StateModel<GameRecordData> in two ways. Typed fields
 * on _data have properties whose setters call Save at once. A free-form key/value store is kept as
 * JSON text in _data.SaveStr, parsed lazily into JsData and written back by StateSave. The same
 * class seeds defaults on first use: four roles in CheckRecordRole, a task difficulty queue keyed
 * by user level, and four contest buttons. It also tracks tasks, experience, level, contest
 * results and purchased map recipes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using TabTale;
using Adic;
using ZenmeNia;

namespace Game
{
    public class GameRecordStateModel : StateModel<GameRecordData>
    {
        /// <summary>
        /// Parsed copy of _data.SaveStr, cached after the first access so every getter and setter
        /// works on one shared JsonData.
        /// </summary>
        private JsonData m_JsData;

        public JsonData JsData
        {
            get
            {
                if (m_JsData == null)
                {
                    m_JsData = JsonMapper.ToObject(_data.SaveStr);
                }

                return m_JsData;
            }
        }

        public string AppVersion
        {
            get { return _data.appVersion; }
        }

        /// <summary>
        /// Each SetData overload writes into the cached JSON and then serializes the whole document
        /// back through StateSave, so every call saves.
        /// </summary>
        public void SetData(string key, bool value)
        {
            JsData[key] = value;
            StateSave();
        }

        public void SetData(string key, int value)
        {
            JsData[key] = value;
            StateSave();
        }

        public void SetData(string key, float value)
        {
            JsData[key] = value;
            StateSave();
        }

        public void SetData(string key, string value)
        {
            JsData[key] = value;
            StateSave();
        }

        /// <summary>
        /// Missing keys give false. A present value is read back as its JSON text and parsed, so a
        /// stored true comes back through "true".
        /// </summary>
        public bool GetBool(string key)
        {
            if (!CCTool.JSContainsKey(JsData, key))
            {
                return default(bool);
            }

            string str = JsData[key].ToJson();

            return bool.Parse(str);
        }

        /// <summary>
        /// Missing keys give 0. The JSON text of the value is parsed, so the value must have been
        /// stored as a whole number.
        /// </summary>
        public int GetInt(string key)
        {
            if (!CCTool.JSContainsKey(JsData, key))
            {
                return default(int);
            }

            string str = JsData[key].ToJson();

            return int.Parse(str);
        }

        public float GetFloat(string key)
        {
            if (!CCTool.JSContainsKey(JsData, key))
            {
                return default(float);
            }

            // Parses with the invariant culture so a decimal point is read the same whatever the
            // device locale.
            string str = JsData[key].ToJson();
            return float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses ToString rather than ToJson, so a stored string comes back without JSON quotes; a
        /// missing key gives string.Empty.
        /// </summary>
        public string GetString(string key)
        {
            if (!CCTool.JSContainsKey(JsData, key))
            {
                return string.Empty;
            }

            return JsData[key].ToString();
        }

        public bool HasKey(string key)
        {
            if (!CCTool.JSContainsKey(JsData, key))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the cached JSON back into SaveStr before Save, so changes made through JsData are
        /// kept only once this runs.
        /// </summary>
        protected void StateSave()
        {
            _data.SaveStr = JsData.ToJson();
            Save();
        }


        /// <summary>
        /// A guide is enabled until SetGuideFinished stores true under its key; an unknown key
        /// counts as not finished, so it is enabled.
        /// </summary>
        public bool GetGuideEnable(string key)
        {
            return !GetBool(key);
        }

        public void SetGuideFinished(string key)
        {
            SetData(key, true);
        }

        public int guideIndex
        {
            set
            {
                _data.guideIndex = value;
                Save();
            }

            get
            {
                return _data.guideIndex;
            }
        }

        public bool isGuideOver
        {
            get
            {
                // The guide counts as over once guideIndex reaches 7 or more.
                return _data.guideIndex > 6;
            }
        }

        public bool secondEnterBakery
        {
            set
            {
                _data.secondEnterBakery = value;
                Save();
            }

            get
            {
                return _data.secondEnterBakery;
            }
        }

        /// <summary>
        /// Once the stored count equals int.MaxValue, further writes are ignored. Otherwise
        /// negatives are raised to 0: setting -20 stores 0, and setting 350 stores 350.
        /// </summary>
        public int GlodCount
        {
            set
            {
                if (_data.m_GlodCount == int.MaxValue)
                {
                    return;
                }

                _data.m_GlodCount = Mathf.Clamp(Mathf.Max(value, 0), 0, int.MaxValue);
                Save();
            }

            get
            {
                return _data.m_GlodCount;
            }
        }

        public DateTime recordTime
        {
            set
            {
                _data.recordTime = value;
                Save();
            }

            get
            {
                return _data.recordTime;
            }
        }

        public void SaveData()
        {
            Save();
        }


        #region Role
        /// <summary>
        /// Eight skin tints, indexed by RecordRoleData.skinColorIndex and by SetRoleSkinColor, so
        /// valid indices are 0 to 7.
        /// </summary>
        Color32[] skinColorArray = new Color32[] { new Color32(255, 240, 232, 255), new Color32(255, 229, 213, 255),
                                                new Color32(250, 202, 205, 255), new Color32(236, 182, 151, 255),
                                                new Color32(229, 167, 136, 255), new Color32(206, 127, 88, 255),
                                                new Color32(146, 84, 53, 255), new Color32(111, 61, 36, 255)};

        public bool curRoleInit { get; set; }

        public List<RecordRoleData> GetRecordRoleList
        {
            get { return _data.recordRoleList; }
        }

        /// <summary>
        /// Index of the first selected role, or 0 when none is selected; GetCurRecordRole returns
        /// null in that case instead.
        /// </summary>
        public int GetCurRoleIndex
        {
            get
            {
                int ret = 0;
                List<RecordRoleData> list = _data.recordRoleList;

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].isSelect)
                    {
                        ret = i;
                        break;
                    }
                }

                return ret;
            }
        }

        public RecordRoleData GetCurRecordRole
        {
            get
            {
                List<RecordRoleData> list = _data.recordRoleList;
                RecordRoleData curRecordRole = null;

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].isSelect)
                    {
                        curRecordRole = list[i];
                        break;
                    }
                }

                return curRecordRole;
            }
        }

        /// <summary>
        /// Seeds four roles only when the list is empty, so existing saves keep their roles. The
        /// first role is the selected one, and each role gets a skin index and the matching default
        /// outfit.
        /// </summary>
        public void CheckRecordRole()
        {
            if (_data.recordRoleList.Count > 0) { return; }

            List<RecordRoleData> list = new List<RecordRoleData>();
            RecordRoleData data = new RecordRoleData();
            data.isSelect = true;
            data.skinColorIndex = 1;
            data.dressList = GetRoleDefaultDressByIndex(0);
            list.Add(data);

            data = new RecordRoleData();
            data.skinColorIndex = 7;
            data.dressList = GetRoleDefaultDressByIndex(1);
            list.Add(data);

            data = new RecordRoleData();
            data.skinColorIndex = 0;
            data.dressList = GetRoleDefaultDressByIndex(2);
            list.Add(data);

            data = new RecordRoleData();
            data.skinColorIndex = 3;
            data.dressList = GetRoleDefaultDressByIndex(3);
            list.Add(data);
            
            _data.recordRoleList = list;
            Save();
        }

        /// <summary>
        /// Selects exactly the role at pIndex and clears all others; an index outside the list
        /// leaves no role selected.
        /// </summary>
        public void SetCurRecordRole(int pIndex)
        {
            List<RecordRoleData> list = _data.recordRoleList;

            for (int i = 0; i < list.Count; i++)
            {
                list[i].isSelect = (pIndex == i);
            }

            _data.recordRoleList = list;

            Save();
        }

        /// <summary>
        /// Looks under the first child of pRole for each listed part name and tints those found.
        /// Parts that are missing are skipped, and pIndex must be 0 to 7.
        /// </summary>
        public void SetRoleSkinColor(Transform pRole, int pIndex)
        {
            string[] partNames = new string[] { "girl_body", "girl_head", "boy_body", "boy_head" };

            for (int i = 0; i < partNames.Length; i++)
            {
                Transform child = pRole.GetChild(0).FindChild(partNames[i]);

                if (child != null)
                {
                    child.GetComponent<Renderer>().material.SetColor("_Color", skinColorArray[pIndex]);
                }
            }
        }

        /// <summary>
        /// Indices 0 to 3 match the four seeded roles; any other index gives an empty list.
        /// </summary>
        public List<string> GetRoleDefaultDressByIndex(int pIndex)
        {
            List<string> list = new List<string>();

            switch (pIndex)
            {
                case 0:
                    list = new List<string>() {"girl_head", "girl_body", "girl_eyelash", "girl_eyebrow", "girl_eyeball_001", "skin_002",
                        "girl_hair_007_001", "girl_top_001_001", "girl_bottom_002_001", "girl_shoes_004_001"};
                    break;
                case 1:
                    list = new List<string>() {"girl_head", "girl_body", "girl_eyelash", "girl_eyebrow", "girl_eyeball_010", "skin_008",
                        "girl_hair_005_002", "girl_top_007_001", "girl_bottom_003_001","girl_shoes_001_001"};
                    break;
                case 2:
                    list = new List<string>() {"girl_head", "girl_body", "girl_eyelash", "girl_eyebrow", "girl_eyeball_003", "skin_001",
                        "girl_hair_008_004", "girl_top_006_001", "girl_bottom_008_001","girl_shoes_006_001"};
                    break;
                case 3:
                    list = new List<string>() {"girl_head", "girl_body", "girl_eyelash", "girl_eyebrow", "girl_eyeball_002", "skin_004",
                        "girl_hair_010_003", "girl_top_010_001", "girl_bottom_007_001","girl_shoes_002_001"};
                    break;
                default:
                    break;
            }
            return list;
        }
        #endregion

        #region Task
        public List<GameTaskData> GetRecordTaskDataList
        {
            get { return _data.recordTaskList; }
        }

        public GameTaskData GetSelectTaskData
        {
            get
            {
                List<GameTaskData> list = _data.recordTaskList;
                GameTaskData curTaskData = null;

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].isSelect)
                    {
                        curTaskData = list[i];
                        break;
                    }
                }

                return curTaskData;
            }
        }

        public void AddRecordTaskData(GameTaskData pTaskData)
        {
            _data.recordTaskList.Add(pTaskData);
            Save();
        }

        /// <summary>
        /// Removes every selected task, not just the first; stepping i back after RemoveAt keeps
        /// the element that shifted into slot i from being skipped.
        /// </summary>
        public void RemoveRecordTaskData()
        {
            List<GameTaskData> list = _data.recordTaskList;

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].isSelect)
                {
                    list.RemoveAt(i);
                    i--;
                }
            }

            Save();
        }

        public int NewRecordTaskCount
        {
            get { return _data.newTaskCount; }
            set { _data.newTaskCount = value; Save(); }
        }

        public bool isProcessingTask { get; set; }

        /// <summary>
        /// Reading this property pops and saves the next difficulty. Example for level 2: reads
        /// return 2, 1, 3, and the next read refills the list.
        /// </summary>
        public int GetCurTaskDifficulty
        {
            get
            {
                if (_data.taskDifficultyList.Count < 1) { InitTaskDifficultyList(); }

                int difficulty = _data.taskDifficultyList[0];
                _data.taskDifficultyList.RemoveAt(0);
                Save();
                return difficulty;
            }
        }

        /// <summary>
        /// Replaces any remaining queue with the full list for the current level, which is useful
        /// after curUserLevel changes.
        /// </summary>
        public void ResetTaskDifficultyList()
        {
            InitTaskDifficultyList();
            Save();
        }

        /// <summary>
        /// Queues are chosen by curUserLevel; levels above 12, and levels below 1, reuse the level
        /// 12 list.
        /// </summary>
        void InitTaskDifficultyList()
        {
            switch (curUserLevel)
            {
                case 1:
                    _data.taskDifficultyList = new List<int>() {1};
                    break;

                case 2:
                    _data.taskDifficultyList = new List<int>() { 2, 1, 3 };
                    break;

                case 3:
                    _data.taskDifficultyList = new List<int>() { 2, 3, 1, 2, 3, 1, 3, 1, 2, 3 };
                    break;

                case 4:
                    _data.taskDifficultyList = new List<int>() { 4, 2, 3, 1, 3, 4, 5, 1, 3, 2, 5, 4, 1, 3 };
                    break;

                case 5:
                    _data.taskDifficultyList = new List<int>() { 5, 4, 2, 3, 4, 5, 4, 4, 5, 4, 2, 5, 4, 4, 3, 4, 5, 1 };
                    break;

                case 6:
                    _data.taskDifficultyList = new List<int>() { 5, 4, 4, 5, 4, 3, 4, 5, 4, 5, 5, 2, 4, 5, 4, 5, 4, 3, 1, 5 };
                    break;

                case 7:
                    _data.taskDifficultyList = new List<int>() { 5, 4, 2, 5, 4, 3, 5, 4, 4, 5, 5, 3, 4, 5, 4, 5, 4, 3, 4, 5 };
                    break;

                case 8:
                    _data.taskDifficultyList = new List<int>() { 4, 5, 2, 4, 5, 4, 3, 5, 4, 4, 5, 5, 3, 4, 5, 4, 5, 4, 3, 4 };
                    break;

                case 9:
                    _data.taskDifficultyList = new List<int>() { 5, 4, 2, 5, 4, 4, 5, 3, 4, 2, 5, 3, 4, 5, 4, 5, 4, 1, 4, 5 };
                    break;

                case 10:
                    _data.taskDifficultyList = new List<int>() { 4, 5, 4, 2, 5, 4, 3, 4, 4, 4, 5, 5, 3, 4, 5, 4, 5, 4, 3, 4 };
                    break;

                case 11:
                    _data.taskDifficultyList = new List<int>() { 5, 4, 2, 5, 4, 4, 5, 5, 4, 4, 5, 4, 3, 5, 4, 5, 4, 4, 5, 5 };
                    break;

                case 12:
                    _data.taskDifficultyList = new List<int>() { 5, 5, 4, 3, 4, 4, 5, 4, 4, 5, 3, 5, 4, 2, 5, 4, 5, 4, 5, 4 };
                    break;

                default:
                    _data.taskDifficultyList = new List<int>() { 5, 5, 4, 3, 4, 4, 5, 4, 4, 5, 3, 5, 4, 2, 5, 4, 5, 4, 5, 4 };
                    break;
            }
        }
        #endregion

        #region UserLevel & Contest

        public int curExpValue
        {
            set
            {
                // Clamped to the range 0 to totalExp, so totalExp must be set first when both
                // change: with totalExp 1000, setting 1200 stores 1000.
                _data.curExp = Mathf.Clamp(value, 0, _data.totalExp);
                Save();
            }

            get
            {
                return _data.curExp;
            }
        }

        public int totalExpValue
        {
            set
            {
                _data.totalExp = value;
                Save();
            }

            get
            {
                return _data.totalExp;
            }
        }

        public int needCoinValue
        {
            set
            {
                _data.needCoin = value;
                Save();
            }

            get
            {
                return _data.needCoin;
            }
        }

        public int curUserLevel
        {
            set
            {
                _data.curUserLevel = value;
                Save();
            }

            get
            {
                return _data.curUserLevel;
            }
        }
        
        public int lastContestGrade
        {
            set
            {
                _data.lastContestGrade = value;
                Save();
            }

            get
            {
                return _data.lastContestGrade;
            }
        }

        /// <summary>
        /// Creates the four contest buttons on first use, so pBtnIndex must be 0 to 3.
        /// </summary>
        public ContestBtnData GetContestBtnByIndex(int pBtnIndex)
        {
            if (_data.recordContestBtns.Count < 1)
            {
                InitContestBtns();
            }

            return _data.recordContestBtns[pBtnIndex];
        }

        /// <summary>
        /// Each button has a lock time in minutes and three gold and three experience rewards, one
        /// per grade, ordered lowest to highest.
        /// </summary>
        void InitContestBtns()
        {
            ContestBtnData data = new ContestBtnData();
            data.btnIndex = 0;
            data.timeLockMinites = 720;
            data.goldRewardArray = new List<int>() { 250, 500, 1000 };
            data.expRewardArray = new List<int>() { 500, 1000, 2000 };
            _data.recordContestBtns.Add(data);

            data = new ContestBtnData();
            data.btnIndex = 1;
            data.timeLockMinites = 240;
            data.goldRewardArray = new List<int>() { 150, 250, 500 };
            data.expRewardArray = new List<int>() { 300, 500, 1000 };
            _data.recordContestBtns.Add(data);

            data = new ContestBtnData();
            data.btnIndex = 2;
            data.timeLockMinites = 15;
            data.goldRewardArray = new List<int>() { 100, 200, 350 };
            data.expRewardArray = new List<int>() { 200, 400, 700 };
            _data.recordContestBtns.Add(data);

            data = new ContestBtnData();
            data.btnIndex = 3;
            data.timeLockMinites = 0;
            data.goldRewardArray = new List<int>() { 150, 350, 700 };
            data.expRewardArray = new List<int>() { 300, 700, 1400 };
            _data.recordContestBtns.Add(data);

            Save();
        }
        #endregion

        #region Map Position Recipe Locked

        public bool isMapRecipePurchased(string pRecipeItem)
        {
            return _data.unlockedMapRecipes.Contains(pRecipeItem);
        }

        /// <summary>
        /// Adds a recipe only once and saves only when something was added.
        /// </summary>
        public void PurchaseMapRecipe(string pRecipeItem)
        {
            if (_data.unlockedMapRecipes.Contains(pRecipeItem)) return;

            _data.unlockedMapRecipes.Add(pRecipeItem);
            Save();
        }
        #endregion

    }
}
