/*
 * Builds two fixed in-memory tables when it is constructed, and answers lookups against them for
 * the dress-up screen. The constructor first fills a list of nine category records. Each record
 * has icon, background and item-prefab resource paths, an optional CCAnimationData, and a grid
 * layout from GetGridInfo. It then fills a dictionary of 282 entries that maps item id strings to
 * DuLockData. GetCategoryData and GetCategoryList answer from the first table and
 * GetDuLockDataById from the second. This class adds and removes no entries after the constructor
 * returns. The public signal is the only other shared member: nothing here dispatches it, so
 * listeners hear from it only when other code fires it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Holds no static state. Every instance builds its own copies of both tables, so several
    /// instances repeat all the work and hold separate objects.
    /// </summary>
    public class TallenorDressupData
    {
        /// <summary>
        /// Filled only by InitDressupData, in call order. It stays null until that runs; the
        /// constructor runs it first, so no public lookup can reach it while it is null.
        /// </summary>
        private List<TallenorDressupCategoryData> m_CategoryList;
        /// <summary>
        /// A parameterless strange Signal, so listeners get no arguments. After it fires they must
        /// re-read what they need, for example through GetDuLockDataById. This class never
        /// dispatches it.
        /// </summary>
        public Signal updateLockStatusSignal = new Signal();  // 用于RV广告和Cash IAP解锁之后刷新锁的状态
        /// <summary>
        /// The dictionary made by this initializer is replaced during construction by
        /// InitDuLockDatas, so only entries added there are ever looked up. Keys use the default
        /// string comparer, which is ordinal and case-sensitive.
        /// </summary>
        private Dictionary<string, DuLockData> duItemsLockDic = new Dictionary<string, DuLockData>(); // Dress Up Item LockData

        /// <summary>
        /// Both tables are filled here, and neither step reads anything from the other.
        /// InitDressupData calls the virtual GetGridInfo, so a subclass override runs from inside
        /// this constructor, before the subclass's own constructor body. Such an override must not
        /// depend on state that body sets.
        /// </summary>
        public TallenorDressupData()
        {
            InitDressupData();
            InitDuLockDatas();
        }

        /// <summary>
        /// The order of the CreateCategoryData calls is the order stored in m_CategoryList and
        /// scanned by GetCategoryData. GetCategoryList returns the same ids in the same order from
        /// its own hand-written list, so the two must be kept in step by hand.
        /// </summary>
        private void InitDressupData()
        {
            // A new list is made here, so running this again would discard the earlier records
            // rather than append duplicates.
            m_CategoryList = new List<TallenorDressupCategoryData>();
            // Each call builds its own CCAnimationData, so categories naming the same string still
            // hold separate objects. Top and apron both use "baker_jacket", bottom and shoes
            // "baker_bottom", and hat, hair and accessorie "baker_hair".
            CreateCategoryData("top", "icon_top", new CCAnimationData("baker_jacket"));
            CreateCategoryData("bottom", "icon_bottom", new CCAnimationData("baker_bottom"));
            CreateCategoryData("apron", "icon_aprons", new CCAnimationData("baker_jacket"));
            CreateCategoryData("hat", "icon_chef_hats", new CCAnimationData("baker_hair"));
            CreateCategoryData("shoes", "icon_shoes", new CCAnimationData("baker_bottom"));
            CreateCategoryData("hair", "icon_hair", new CCAnimationData("baker_hair"));
            // The id is spelled "accessorie", and GetCategoryData matches it exactly, so callers
            // must use this spelling. No key in the lock table contains it.
            CreateCategoryData("accessorie", "icon_accessories", new CCAnimationData("baker_hair"));
            // Passing null explicitly gives the same result as omitting the argument. These two
            // categories are stored with m_Animation null, so any code reading that field must
            // handle null.
            CreateCategoryData("eyecolor", "icon_eyecolors", null);
            // No lock-table key contains "skincolor". Any id that is absent from the table gets
            // the fallback described at GetDuLockDataById.
            CreateCategoryData("skincolor", "icon_skin", null);
        }

        /// <summary>
        /// pAnim defaults to null. Only CategoryID, m_Animation and the two icon paths vary with
        /// the arguments; SceneID and every other path are the same for all categories. For
        /// example, pIconName "icon_top" makes both icon paths "Sprite/Category/icon_top".
        /// </summary>
        private void CreateCategoryData(string pCategoryId, string pIconName, CCAnimationData pAnim = null)
        {
            TallenorDressupCategoryData data = new TallenorDressupCategoryData();
            data.m_IconNormalPath = "Sprite/Category/" + pIconName;
            // Built from the same string as the normal icon, so the two icon paths are always
            // equal. Of the paths set here, only the two background paths differ between the
            // normal and selected states.
            data.m_IconSelectedPath = "Sprite/Category/" + pIconName;
            // Every category gets SceneID "common", whatever scene id is later passed to
            // GetCategoryList.
            data.SceneID = "common";
            data.CategoryID = pCategoryId;
            data.m_Animation = pAnim;
            data.m_BGNormalPath = "Category/icon_di";
            data.m_BGSelectPath = "Category/icon_di_xz";
            // All categories share one item prefab path.
            data.m_ItemPrefabsPath = "prefabs/Dressup_Item";
            // Reads CategoryID, so it has to stay after the assignment above. Moved earlier, it
            // would pass null, and once a category-specific case exists that category would
            // silently get the default layout.
            data.m_ItemGridInfo = GetGridInfo(data.CategoryID);
            // Duplicate category ids are not checked here. A second record with the same id would
            // be added but never returned, because GetCategoryData stops at the first match.
            m_CategoryList.Add(data);
        }

        /// <summary>
        /// Scans the nine records in order and returns the first whose CategoryID equals
        /// pCategoryID under ordinal, case-sensitive comparison. For example, "hat" returns the
        /// fourth record, while "Hat", an unknown id, or null fall through the loop to the null
        /// return.
        /// </summary>
        public TallenorDressupCategoryData GetCategoryData(string pCategoryID)
        {
            foreach (var data in m_CategoryList)
            {
                if (data.CategoryID == pCategoryID)
                {
                    return data;
                }
            }
            // Null is the only not-found result, so callers must check for it before reading
            // fields.
            return null;
        }
        /// <summary>
        /// sceneID is never read: every call returns the same nine ids in the same order, whatever
        /// scene is asked for. A new array is built each call, so a caller can change the one it
        /// receives without affecting later calls. An id added here but not created in
        /// InitDressupData would make GetCategoryData return null for it.
        /// </summary>
        public string[] GetCategoryList(string sceneID)
        {
            List<string> categoryList = new List<string>() { "top", "bottom", "apron", "hat", "shoes", "hair", "accessorie", "eyecolor", "skincolor" };
            return categoryList.ToArray();
        }

        /// <summary>
        /// Creates a new GridInfo on every call, so no two categories share one layout object.
        /// Because the method is protected virtual, a subclass can give categories different
        /// layouts.
        /// </summary>
        protected virtual GridInfo GetGridInfo(string categoryID)
        {
            GridInfo gridInfo = new GridInfo();
            // Only a default branch exists, so every category id, including null, gets the same
            // layout. Adding a case label for an id such as "hair" is how one category would get a
            // different grid.
            switch (categoryID)
            {
                default:
                    {
                        // No inset on any side.
                        gridInfo.padding = new RectOffset(0, 0, 0, 0);
                        // Cell size is 100 in x and 155 in y for every category.
                        gridInfo.cellSize = new Vector2(100f, 155f);
                        // Spacing is 0 in x and 20 in y.
                        gridInfo.spacing = new Vector2(0f, 20f);
                        break;
                    }
            }
            return gridInfo;
        }

        #region about item lock
        /// <summary>
        /// 初始化 Dress Up Item LockData，key为资源的前3个段，value为解锁方式和解锁需求
        /// </summary>
        private void InitDuLockDatas()
        {
            // Starts from an empty dictionary, so the table holds exactly the entries added below.
            // Keys take the form girl_<part>_<group>_<variant> with three-digit numbers, except
            // eyeball keys, which have one number. Each DuLockData is built from a
            // TallenorLockType and an integer. In most groups the integer is repeated for every
            // variant and grows with the group number.
            duItemsLockDic = new Dictionary<string, DuLockData>();
            // TOP
            duItemsLockDic.Add("girl_top_001_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            // Dictionary.Add throws ArgumentException on a duplicate key. Repeating an id anywhere
            // in this table makes the constructor fail and no TallenorDressupData can be created, so
            // check new ids against the whole list.
            duItemsLockDic.Add("girl_top_001_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            // In top group 001 the third and fourth variants carry 0, while the first two carry
            // 10. Every other top group repeats one integer across its four variants, for example
            // 25 throughout girl_top_002.
            duItemsLockDic.Add("girl_top_001_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 0));
            duItemsLockDic.Add("girl_top_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 0));
            duItemsLockDic.Add("girl_top_002_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_top_002_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_top_002_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_top_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_top_003_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 35));
            duItemsLockDic.Add("girl_top_003_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_top_003_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_top_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 35));
            // Lock types inside a group are set per entry and follow no fixed pattern.
            // girl_top_004 has no Non entry at all, while girl_top_010 has two Non and two IAP.
            duItemsLockDic.Add("girl_top_004_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_top_004_002", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_top_004_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_top_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_top_005_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_top_005_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_top_005_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_top_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_top_006_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 80));
            duItemsLockDic.Add("girl_top_006_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 80));
            duItemsLockDic.Add("girl_top_006_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_top_006_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_top_007_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_top_007_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 100));
            duItemsLockDic.Add("girl_top_007_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_top_007_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 100));
            duItemsLockDic.Add("girl_top_008_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_top_008_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_top_008_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_top_008_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_top_009_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_top_009_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_top_009_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_top_009_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            // Top group 010 jumps to 2000 from 150 in group 009, the largest integer among top
            // entries.
            duItemsLockDic.Add("girl_top_010_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_top_010_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_top_010_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));
            duItemsLockDic.Add("girl_top_010_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));

            //Bottom
            duItemsLockDic.Add("girl_bottom_001_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            // Bottom has ten groups of four with the same per-group integers as top (10, 25, 35,
            // 50, 60, 80, 100, 120, 150, 2000), but all four group-001 entries carry 10. Some lock
            // types differ from top: girl_bottom_002_001 is IAP where girl_top_002_001 is Non.
            duItemsLockDic.Add("girl_bottom_001_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            duItemsLockDic.Add("girl_bottom_001_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 10));
            duItemsLockDic.Add("girl_bottom_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 10));
            duItemsLockDic.Add("girl_bottom_002_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_bottom_002_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_bottom_002_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_bottom_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_bottom_003_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 35));
            duItemsLockDic.Add("girl_bottom_003_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_bottom_003_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_bottom_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 35));
            duItemsLockDic.Add("girl_bottom_004_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_bottom_004_002", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_bottom_004_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_bottom_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_bottom_005_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_bottom_005_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_bottom_005_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_bottom_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_bottom_006_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 80));
            duItemsLockDic.Add("girl_bottom_006_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 80));
            duItemsLockDic.Add("girl_bottom_006_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_bottom_006_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_bottom_007_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_bottom_007_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 100));
            duItemsLockDic.Add("girl_bottom_007_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_bottom_007_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 100));
            duItemsLockDic.Add("girl_bottom_008_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_bottom_008_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_bottom_008_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_bottom_008_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_bottom_009_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_bottom_009_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_bottom_009_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_bottom_009_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_bottom_010_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_bottom_010_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_bottom_010_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));
            duItemsLockDic.Add("girl_bottom_010_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));

            // Shoes
            duItemsLockDic.Add("girl_shoes_001_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            // Shoes has six groups of four, with integers 25, 40, 60, 100, 150 and 2000.
            duItemsLockDic.Add("girl_shoes_001_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_shoes_001_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_shoes_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_shoes_002_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 40));
            duItemsLockDic.Add("girl_shoes_002_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 40));
            duItemsLockDic.Add("girl_shoes_002_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 40));
            duItemsLockDic.Add("girl_shoes_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 40));
            duItemsLockDic.Add("girl_shoes_003_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_shoes_003_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_shoes_003_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_shoes_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_shoes_004_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_shoes_004_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 100));
            duItemsLockDic.Add("girl_shoes_004_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_shoes_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 100));
            duItemsLockDic.Add("girl_shoes_005_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_shoes_005_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_shoes_005_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_shoes_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_shoes_006_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_shoes_006_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 2000));
            duItemsLockDic.Add("girl_shoes_006_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_shoes_006_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));

            // Apron
            duItemsLockDic.Add("girl_apron_001_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            // Apron matches shoes entry by entry in both lock type and integer. Each key is listed
            // separately, though, so editing one part does not change the other.
            duItemsLockDic.Add("girl_apron_001_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_apron_001_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_apron_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_apron_002_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 40));
            duItemsLockDic.Add("girl_apron_002_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 40));
            duItemsLockDic.Add("girl_apron_002_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 40));
            duItemsLockDic.Add("girl_apron_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 40));
            duItemsLockDic.Add("girl_apron_003_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_apron_003_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_apron_003_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_apron_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_apron_004_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_apron_004_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 100));
            duItemsLockDic.Add("girl_apron_004_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_apron_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 100));
            duItemsLockDic.Add("girl_apron_005_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_apron_005_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_apron_005_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_apron_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_apron_006_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_apron_006_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 2000));
            duItemsLockDic.Add("girl_apron_006_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_apron_006_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));

            // Earring
            duItemsLockDic.Add("girl_earring_001_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            // Earring groups 001 to 005 repeat bottom groups 001 to 005 exactly, in lock type and
            // integer, running from 10 to 60.
            duItemsLockDic.Add("girl_earring_001_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            duItemsLockDic.Add("girl_earring_001_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 10));
            duItemsLockDic.Add("girl_earring_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 10));
            duItemsLockDic.Add("girl_earring_002_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_earring_002_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_earring_002_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_earring_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_earring_003_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 35));
            duItemsLockDic.Add("girl_earring_003_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_earring_003_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_earring_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 35));
            duItemsLockDic.Add("girl_earring_004_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_earring_004_002", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_earring_004_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_earring_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_earring_005_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_earring_005_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_earring_005_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_earring_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));

            // Necklace
            duItemsLockDic.Add("girl_necklace_001_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 80));
            // Necklace groups 001 to 005 repeat bottom groups 006 to 010 exactly, so the integers
            // run 80, 100, 120, 150, 2000. Earring and necklace together mirror the whole bottom
            // table.
            duItemsLockDic.Add("girl_necklace_001_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 80));
            duItemsLockDic.Add("girl_necklace_001_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_necklace_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_necklace_002_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_necklace_002_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 100));
            duItemsLockDic.Add("girl_necklace_002_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_necklace_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 100));
            duItemsLockDic.Add("girl_necklace_003_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_necklace_003_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_necklace_003_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_necklace_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_necklace_004_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_necklace_004_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_necklace_004_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_necklace_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_necklace_005_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_necklace_005_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_necklace_005_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));
            duItemsLockDic.Add("girl_necklace_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));

            // Hair
            duItemsLockDic.Add("girl_hair_001_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            // Hair groups have eight variants instead of four, with the same ten-step integer
            // sequence as bottom. In every group, variants 005 to 008 repeat the lock types of 001
            // to 004, which in turn match the bottom entry with the same group and variant. All 80
            // keys are listed one by one, so a change to one variant affects no other.
            duItemsLockDic.Add("girl_hair_001_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            duItemsLockDic.Add("girl_hair_001_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 10));
            duItemsLockDic.Add("girl_hair_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 10));
            duItemsLockDic.Add("girl_hair_001_005", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            duItemsLockDic.Add("girl_hair_001_006", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            duItemsLockDic.Add("girl_hair_001_007", new DuLockData(ZenmeNia.TallenorLockType.RV, 10));
            duItemsLockDic.Add("girl_hair_001_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 10));
            duItemsLockDic.Add("girl_hair_002_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_hair_002_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_hair_002_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_hair_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_hair_002_005", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_hair_002_006", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_hair_002_007", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_hair_002_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_hair_003_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 35));
            duItemsLockDic.Add("girl_hair_003_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_hair_003_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_hair_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 35));
            duItemsLockDic.Add("girl_hair_003_005", new DuLockData(ZenmeNia.TallenorLockType.RV, 35));
            duItemsLockDic.Add("girl_hair_003_006", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_hair_003_007", new DuLockData(ZenmeNia.TallenorLockType.Non, 35));
            duItemsLockDic.Add("girl_hair_003_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 35));
            duItemsLockDic.Add("girl_hair_004_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_hair_004_002", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_hair_004_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_hair_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_hair_004_005", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_hair_004_006", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_hair_004_007", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_hair_004_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_hair_005_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_hair_005_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_hair_005_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_hair_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_hair_005_005", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_hair_005_006", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_hair_005_007", new DuLockData(ZenmeNia.TallenorLockType.Non, 60));
            duItemsLockDic.Add("girl_hair_005_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 60));
            duItemsLockDic.Add("girl_hair_006_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 80));
            duItemsLockDic.Add("girl_hair_006_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 80));
            duItemsLockDic.Add("girl_hair_006_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_hair_006_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_hair_006_005", new DuLockData(ZenmeNia.TallenorLockType.RV, 80));
            duItemsLockDic.Add("girl_hair_006_006", new DuLockData(ZenmeNia.TallenorLockType.Non, 80));
            duItemsLockDic.Add("girl_hair_006_007", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_hair_006_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_hair_007_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_hair_007_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 100));
            duItemsLockDic.Add("girl_hair_007_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_hair_007_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 100));
            duItemsLockDic.Add("girl_hair_007_005", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_hair_007_006", new DuLockData(ZenmeNia.TallenorLockType.RV, 100));
            duItemsLockDic.Add("girl_hair_007_007", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_hair_007_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 100));
            duItemsLockDic.Add("girl_hair_008_001", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_hair_008_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_hair_008_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_hair_008_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_hair_008_005", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_hair_008_006", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_hair_008_007", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_hair_008_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 120));
            duItemsLockDic.Add("girl_hair_009_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_hair_009_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_hair_009_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_hair_009_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_hair_009_005", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_hair_009_006", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_hair_009_007", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_hair_009_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_hair_010_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_hair_010_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_hair_010_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));
            duItemsLockDic.Add("girl_hair_010_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));
            duItemsLockDic.Add("girl_hair_010_005", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_hair_010_006", new DuLockData(ZenmeNia.TallenorLockType.Non, 2000));
            duItemsLockDic.Add("girl_hair_010_007", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));
            duItemsLockDic.Add("girl_hair_010_008", new DuLockData(ZenmeNia.TallenorLockType.IAP, 2000));

            // Hat
            duItemsLockDic.Add("girl_hat_001_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            // Hat has six groups of four with a steeper rise: 25, 50, 80, 150, 1200, 4000.
            duItemsLockDic.Add("girl_hat_001_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_hat_001_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 25));
            duItemsLockDic.Add("girl_hat_001_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 25));
            duItemsLockDic.Add("girl_hat_002_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 50));
            duItemsLockDic.Add("girl_hat_002_002", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_hat_002_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 50));
            duItemsLockDic.Add("girl_hat_002_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 50));
            duItemsLockDic.Add("girl_hat_003_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 80));
            duItemsLockDic.Add("girl_hat_003_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 80));
            duItemsLockDic.Add("girl_hat_003_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 80));
            duItemsLockDic.Add("girl_hat_003_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_hat_004_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 150));
            duItemsLockDic.Add("girl_hat_004_002", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_hat_004_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 150));
            duItemsLockDic.Add("girl_hat_004_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            duItemsLockDic.Add("girl_hat_005_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 1200));
            duItemsLockDic.Add("girl_hat_005_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 1200));
            duItemsLockDic.Add("girl_hat_005_003", new DuLockData(ZenmeNia.TallenorLockType.Non, 1200));
            duItemsLockDic.Add("girl_hat_005_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 1200));
            // 4000 is the largest integer in the whole table, and group 006 has only RV and IAP
            // entries.
            duItemsLockDic.Add("girl_hat_006_001", new DuLockData(ZenmeNia.TallenorLockType.RV, 4000));
            duItemsLockDic.Add("girl_hat_006_002", new DuLockData(ZenmeNia.TallenorLockType.IAP, 4000));
            duItemsLockDic.Add("girl_hat_006_003", new DuLockData(ZenmeNia.TallenorLockType.RV, 4000));
            duItemsLockDic.Add("girl_hat_006_004", new DuLockData(ZenmeNia.TallenorLockType.IAP, 4000));

            // EyeBall
            duItemsLockDic.Add("girl_eyeball_001", new DuLockData(ZenmeNia.TallenorLockType.Non, 10));
            // Eyeball has one entry per number and ten integers rising from 10 to 2000. The lock
            // types cycle Non, RV, IAP through the first nine entries.
            duItemsLockDic.Add("girl_eyeball_002", new DuLockData(ZenmeNia.TallenorLockType.RV, 25));
            duItemsLockDic.Add("girl_eyeball_003", new DuLockData(ZenmeNia.TallenorLockType.IAP, 35));
            duItemsLockDic.Add("girl_eyeball_004", new DuLockData(ZenmeNia.TallenorLockType.Non, 50));
            duItemsLockDic.Add("girl_eyeball_005", new DuLockData(ZenmeNia.TallenorLockType.RV, 60));
            duItemsLockDic.Add("girl_eyeball_006", new DuLockData(ZenmeNia.TallenorLockType.IAP, 80));
            duItemsLockDic.Add("girl_eyeball_007", new DuLockData(ZenmeNia.TallenorLockType.Non, 100));
            duItemsLockDic.Add("girl_eyeball_008", new DuLockData(ZenmeNia.TallenorLockType.RV, 120));
            duItemsLockDic.Add("girl_eyeball_009", new DuLockData(ZenmeNia.TallenorLockType.IAP, 150));
            // The last eyeball entry breaks the cycle with RV where the cycle would give Non.
            duItemsLockDic.Add("girl_eyeball_010", new DuLockData(ZenmeNia.TallenorLockType.RV, 2000));
        }

        /// <summary>
        /// 根据Item Id获得对应的DuLockData
        /// </summary>
        public DuLockData GetDuLockDataById(string pItemId)
        {
            // ContainsKey and then the indexer look the key up twice. A null pItemId makes
            // ContainsKey throw ArgumentNullException instead of returning the fallback. Matching
            // is exact, so "girl_top_1_1" or "Girl_top_001_001" both miss.
            if (!duItemsLockDic.ContainsKey(pItemId))
            {
                // A miss builds a new DuLockData with its parameterless constructor on every call,
                // so callers never get null and need no null check. What that value holds is
                // decided by DuLockData, not by this table.
                return new DuLockData();
            }
            else return duItemsLockDic[pItemId];
        }

        #endregion
    }

}
