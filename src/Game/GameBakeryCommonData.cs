/*
 * Holds the shared tables and lookups for the bakery flow: fixed camera and character poses, the
 * decoration choices the current order asks for, store-to-scene names, customer and player
 * animation clips, and asset names and colors for cake frosting and decorations. The constructor
 * fills every table once and takes the animation clips from the GameAnimatorData instance held by
 * TallenorRoot. All lookups therefore assume construction has finished. Order state lives in one
 * dictionary for the two single-choice categories and one list for each multi-choice category.
 * AddCompleteRequest, RemoveCompleteRequest and GetCompleteRequest route through the same category
 * switch, and CleanCompleteRequest empties that state between orders.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
    /// <summary>
    /// Derives from nothing, so it is built with new rather than attached to a GameObject. Its
    /// instance fields are separate per instance, but the pose fields in the camera region are
    /// static and shared by all instances.
    /// </summary>
    public class GameBakeryCommonData 
    {
        /// <summary>
        /// Only stored here. Nothing in this class reads or changes it, and CleanCompleteRequest
        /// leaves it untouched.
        /// </summary>
        public int CompleteAddCoins = 0;
        public int UseRVNum = 0; //观看广告的次数
        /// <summary>
        /// Holds the chosen index for each single-choice category, Cake_Cream and Cake_Topper, with
        /// 0 meaning nothing chosen. Both keys are seeded with 0, so the indexer reads in
        /// RemoveCompleteRequest and GetCompleteRequest always find their key.
        /// </summary>
        public Dictionary<DecorationCategory, int> m_SingleCategory;
        /// <summary>
        /// Each list in this group collects every index the current order asks for in one
        /// multi-choice category. AddCompleteRequest appends without checking, so the same index
        /// can appear more than once.
        /// </summary>
        public List<int> m_CakeDecoration3DCategory;
        public List<int> m_CakeFrostingCategory;
        public List<int> m_CakePattenCategory;
        public List<int> m_CakeRibbonCategory;

        public List<int> m_CookieDecoration3dCategory;
        public List<int> m_CookieFrostingCategory;

        public List<int> m_CupCakeDecoration3dCategory;
        public List<int> m_CupCakeFrostingCategory;
        public List<int> m_CupCakeTopperCategory;

        public List<int> m_DoughDecoration3dCategory;
        public List<int> m_DoughFrostingCategory;

        /// <summary>
        /// Drink straws are a list like the others, so several straw indices can be recorded for
        /// one order.
        /// </summary>
        public List<int> m_DrinkStrawCategory;

        /// <summary>
        /// Maps each store to the name of its scene. InitScene fills it once, and only GetScenePath
        /// reads it.
        /// </summary>
        private Dictionary<BakeryStore, string> m_SceneStores;

        /// <summary>
        /// The order of these calls matters only in that every table must exist before any public
        /// lookup runs. InitAnimationData needs GameAnimatorData to already be registered with
        /// TallenorRoot, so this object cannot be built before that instance is available.
        /// </summary>
        public GameBakeryCommonData()
        {
            InitAnimationData();
            // Builds the three nested color tables read by GetDecorateColor. They do not depend on
            // the animation data loaded just before.
            InitDecorateColor();
            InitScene();
            // Creates the order lists and seeds the single-choice slots. CleanCompleteRequest and
            // AddCompleteRequest dereference these lists directly and rely on this step.
            InitCompleteRequest();
        }

        #region Backery Camera
        /// <summary>
        /// The poses are public static mutable fields, one copy shared by every instance. Vector3
        /// is a struct, so reading a field yields a copy, while assigning to the field changes it
        /// for every later reader. Each Pos field is paired with a Rotation field of the same name.
        /// </summary>
        public static Vector3 BakeryInitRequestCameraPos = new Vector3(0.3f, 1.4f, 3.5f);
        public static Vector3 BakeryInitRequestCameraRotation = new Vector3(11, -180, 0);

        /// <summary>
        /// The girl and boy start poses differ only in z, -0.28 against -0.19. The request poses
        /// further down repeat the same split.
        /// </summary>
        public static Vector3 GirlsCustomInitRequestPos = new Vector3(-4.555f, -0.13f, -0.28f);
        public static Vector3 BoyCustomInitRequestPos = new Vector3(-4.555f, -0.13f, -0.19f);
        public static Vector3 CustomInitRequestRotation = new Vector3(0, 90, 0);

        /// <summary>
        /// The player start, look camera and production poses that follow are independent values.
        /// None of them is derived from another field.
        /// </summary>
        public static Vector3 PlayerInitRequestPos = new Vector3(-1.27f, 0f, -0.2f);
        public static Vector3 PlayerInitRequestRotation = new Vector3(0,20f,0);

        public static Vector3 BakeryLookPlayerCameraPos = new Vector3(0.09f, 1.34f, 2.7f);
        public static Vector3 BakeryLookPlayerCameraRotation = new Vector3(11, -155, 0);

        public static Vector3 BakeryCustomerCameraPos = new Vector3(-1.444f, 1.083f, 0.167f);
        public static Vector3 BakeryCustomerCameraRotation = new Vector3(5, -110, 0);

        public static Vector3 BakeryPlayerCameraPos = new Vector3(-3.62f, 1.12f, 0.82f);
        public static Vector3 BakeryPlayerCameraRotation = new Vector3(7.5f,135, 0);

        /// <summary>
        /// Compared with the start poses, the request poses move the customer along x from -4.555
        /// to -3.15. They keep the same y of -0.13 and the same z for each customer type.
        /// </summary>
        public static Vector3 GirlsCustomRequestPos = new Vector3(-3.15f, -0.13f, -0.28f);
        public static Vector3 BoyCustomRequestPos = new Vector3(-3.15f, -0.13f, -0.19f);
        public static Vector3 CustomRequestRotation = new Vector3(0f, 90f, 0);

        /// <summary>
        /// The ask pose sits at a different z (-0.63) from both request poses, with the same
        /// rotation as the request.
        /// </summary>
        public static Vector3 CustomAskPos = new Vector3(-2.93f,-0.13f,-0.63f);
        public static Vector3 CustomAskRotation = new Vector3(0f, 90f, 0);

        public static Vector3 PlayerRequestPos = new Vector3(-1.753f, -0f, -0.615f);
        public static Vector3 PlayerRequestRotation = new Vector3(0,-90,0);

        public static Vector3 PlayerAskPos = new Vector3(-2.314f, 0f, -0.2f);
        public static Vector3 PlayerAskRotation = new Vector3(0, -70, 0);

        public static Vector3 PlayerEndPos = new Vector3(-2.275f,0f,-0.198f);
        public static Vector3 PlayerEndRotation = new Vector3(0, -90, 0);

        /// <summary>
        /// Production camera starts A, B and C share y 0.88, z 0.47 and rotation (0,180,0), and
        /// step along x: 0.68, -0.24, -0.92. D is placed elsewhere, with a first rotation component
        /// of 25.
        /// </summary>
        public static Vector3 ProductionCameraInitPos_A = new Vector3(0.68f,0.88f,0.47f);
        public static Vector3 ProductionCameraInitRotation_A = new Vector3(0,180,0);

        public static Vector3 ProductionCameraInitPos_B = new Vector3(-0.24f, 0.88f, 0.47f);
        public static Vector3 ProductionCameraInitRotation_B = new Vector3(0, 180, 0);

        public static Vector3 ProductionCameraInitPos_C = new Vector3(-0.92f, 0.88f, 0.47f);
        public static Vector3 ProductionCameraInitRotation_C = new Vector3(0, 180, 0);

        public static Vector3 ProductionCameraInitPos_D = new Vector3(-1.74f,1.268f,-0.657f);
        public static Vector3 ProductionCameraInitRotation_D = new Vector3(25f, 180f, 0);

        public static Vector3 ProductionFinishPlayerPos = new Vector3(-0.7f,0f,-1f);
        public static Vector3 ProductionFinishPlayerRotation = new Vector3(0f,15f,0);

        public static Vector3 ProductionFinishCameraPos = new Vector3(-0.144f,1.35f, 1.546f);
        public static Vector3 ProductionFinishCameraRotation = new Vector3(12f, -180f, 0);

        /// <summary>
        /// The default decoration poses for birthday, wedding and princess hold identical values.
        /// Only the top poses below differ between cake types.
        /// </summary>
        public static Vector3 DecorationCameraDefaultPos_Birthday = new Vector3(-0.076f,1.386f, 1.163f);
        public static Vector3 DecorationCameraDefaultRotation_Birthday = new Vector3(25f, -180f, 0);

        public static Vector3 DecorationCameraDefaultPos_Wedding = new Vector3(-0.076f, 1.386f, 1.163f);
        public static Vector3 DecorationCameraDefaultRotation_Wedding = new Vector3(25f, -180f, 0);

        public static Vector3 DecorationCameraDefaultPos_Pricess = new Vector3(-0.076f, 1.386f, 1.163f);
        public static Vector3 DecorationCameraDefaultRotation_Pricess = new Vector3(25f, -180f, 0);

        /// <summary>
        /// The top poses climb from birthday to wedding to princess: y goes 1.517, 1.595, 1.647 and
        /// z goes 1.316, 1.418, 1.529. All three keep the same rotation as the defaults.
        /// </summary>
        public static Vector3 DecorationCameraTopPos_Birthday = new Vector3(-0.076f, 1.517f, 1.316f);
        public static Vector3 DecorationCameraTopRotation_Birthday = new Vector3(25f, -180f, 0);

        public static Vector3 DecorationCameraTopPos_Wedding = new Vector3(-0.076f,1.595f,1.418f);
        public static Vector3 DecorationCameraTopRotation_Wedding = new Vector3(25f, -180f, 0);

        public static Vector3 DecorationCameraTopPos_Princess = new Vector3(-0.076f,1.647f,1.529f);
        public static Vector3 DecorationCameraTopRotation_Princess = new Vector3(25f, -180f, 0);

        /// <summary>
        /// The doughnut, juice and cupcake poses share a first rotation component of 45, against 25
        /// for the cake poses. Doughnut writes its second component as 180, while the other two use
        /// -180.
        /// </summary>
        public static Vector3 DecorationCameraDefaultPos_Doughnut = new Vector3(-0.03f, 1.02f,0.39f);
        public static Vector3 DecorationCameraDefaultRotation_Doughnut = new Vector3(45,180,0);

        public static Vector3 DecorationCameraDefaultPos_Juice = new Vector3(-0.03f, 1.153f, 0.437f);
        public static Vector3 DecorationCameraDefaultRotation_Juice = new Vector3(45, -180, 0);

        public static Vector3 DecorationCameraDefaultPos_CupCake = new Vector3(-0.035f, 1.121f, 0.435f);
        public static Vector3 DecorationCameraDefaultRotation_CupCake = new Vector3(45,-180,0);

        public static Vector3 BakeryFinishCustomerPos = new Vector3(-3f, -0.13f, -0.068f);
        public static Vector3 BakeryFinishCustomerRotation = new Vector3(0, 100f, 0);

        /// <summary>
        /// The start and end points differ only in x, from -1.6 to -2.6. They lie on one line
        /// parallel to the x axis, 1.0 apart.
        /// </summary>
        public static Vector3 BakeryFinishFoodStartPos = new Vector3(-1.6f,0.63f,-0.542f);
        public static Vector3 BakeryFinishFoodEndPos = new Vector3(-2.6f, 0.63f, -0.542f);

        public static Vector3 BakeryFinishedCameraPos = new Vector3(-1.098f, 1.015f, -0.007f);
        public static Vector3 BakeryFinishedCameraRotation = new Vector3(2.9f, -103f, 0);
        #endregion

        #region Complete Request
        /// <summary>
        /// Creates the dictionary and the twelve lists, then seeds the single-choice slots. The
        /// lists are created only here, so this must run before any Add, Remove, Get or Clean call
        /// on the order.
        /// </summary>
        private void InitCompleteRequest()
        {
            m_SingleCategory = new Dictionary<DecorationCategory, int>();
            m_CakeDecoration3DCategory = new List<int>();
            m_CakeFrostingCategory = new List<int>();
            m_CakePattenCategory = new List<int>();
            m_CakeRibbonCategory = new List<int>();

            m_CookieDecoration3dCategory = new List<int>();
            m_CookieFrostingCategory = new List<int>();

            m_CupCakeDecoration3dCategory = new List<int>();
            m_CupCakeFrostingCategory = new List<int>();
            m_CupCakeTopperCategory = new List<int>();

            m_DoughDecoration3dCategory = new List<int>();
            m_DoughFrostingCategory = new List<int>();

            m_DrinkStrawCategory = new List<int>();

            InitCompleteRequestData();
        }

        /// <summary>
        /// Writes 0 through the indexer. On the first call this adds both keys; later calls
        /// overwrite them without throwing, which Add would not allow. Only these two categories
        /// are seeded, matching the single-choice cases in the switches below.
        /// </summary>
        private void InitCompleteRequestData()
        {
            m_SingleCategory[DecorationCategory.Cake_Cream] = 0;
            m_SingleCategory[DecorationCategory.Cake_Topper] = 0;
        }

        /// <summary>
        /// Resets the order between customers: both single slots go back to 0 and every list is
        /// emptied. The lists are cleared rather than recreated, so a caller holding one of these
        /// public list references sees it empty. The scene table, the color tables, the counters
        /// and the PaymentDouble flag are left as they are.
        /// </summary>
        public void CleanCompleteRequest()
        {
            InitCompleteRequestData();
            m_CakeDecoration3DCategory.Clear();
            m_CakeFrostingCategory.Clear();
            m_CakePattenCategory.Clear();
            m_CakeRibbonCategory.Clear();

            m_CookieDecoration3dCategory.Clear();
            m_CookieFrostingCategory.Clear();

            m_CupCakeDecoration3dCategory.Clear();
            m_CupCakeFrostingCategory.Clear();
            m_CupCakeTopperCategory.Clear();

            m_DoughDecoration3dCategory.Clear();
            m_DoughFrostingCategory.Clear();

            m_DrinkStrawCategory.Clear();
        }

        /// <summary>
        /// Records one chosen item. Single-choice categories overwrite their slot, so a second
        /// topper replaces the first. List categories append, so adding index 3 twice leaves [3,
        /// 3], and two removals are needed to clear it.
        /// </summary>
        public void AddCompleteRequest(DecorationCategory category,int index)
        {
            switch (category)
            {
                // Both single-choice cases share one write keyed by the category itself, so they
                // cannot overwrite each other's slot.
                case DecorationCategory.Cake_Topper:
                case DecorationCategory.Cake_Cream:
                    m_SingleCategory[category] = index;
                    break;
                case DecorationCategory.Cake_Decoration3D:
                    m_CakeDecoration3DCategory.Add(index);
                    break;
                case DecorationCategory.Cake_Frosting:
                    m_CakeFrostingCategory.Add(index);
                    break;
                case DecorationCategory.Cake_Patten:
                    m_CakePattenCategory.Add(index);
                    break;
                case DecorationCategory.Cake_Ribbon:
                    m_CakeRibbonCategory.Add(index);
                    break;
                case DecorationCategory.Cookie_Decoration3D:
                    m_CookieDecoration3dCategory.Add(index);
                    break;
                case DecorationCategory.Cookie_Frosting:
                    m_CookieFrostingCategory.Add(index);
                    break;
                case DecorationCategory.CupCake_Decoration3D:
                    m_CupCakeDecoration3dCategory.Add(index);
                    break;
                case DecorationCategory.CupCake_Frosting:
                    m_CupCakeFrostingCategory.Add(index);
                    break;
                case DecorationCategory.CupCake_Topper:
                    m_CupCakeTopperCategory.Add(index);
                    break;
                case DecorationCategory.Dough_Decoration3D:
                    m_DoughDecoration3dCategory.Add(index);
                    break;
                case DecorationCategory.Dough_Frosting:
                    m_DoughFrostingCategory.Add(index);
                    break;
                case DecorationCategory.Drink_Straw:
                    m_DrinkStrawCategory.Add(index);
                    break;
                // Categories without a case, including any added to the enum later, are silently
                // ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes one item out of the order. For list categories only the first matching entry is
        /// removed, and an index that is not present is ignored. For the two single-choice
        /// categories a slot holding the given index goes back to 0, nothing chosen.
        /// </summary>
        public void RemoveCompleteRequest(DecorationCategory category, int index)
        {
            switch (category)
            {
                case DecorationCategory.Cake_Topper:
                case DecorationCategory.Cake_Cream:
                    // The slot clears only when it holds this exact index. Removing 4 while the
                    // slot holds 2 leaves 2 in place.
                    if (m_SingleCategory[category] == index)
                    {
                        m_SingleCategory[category] = 0;
                    }
                    break;
                case DecorationCategory.Cake_Decoration3D:
                    // List.Remove drops only the first equal element, so removing 3 from [3, 5, 3]
                    // leaves [5, 3]. Every list case below behaves the same way.
                    if (m_CakeDecoration3DCategory.Contains(index))
                    {
                        m_CakeDecoration3DCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Cake_Frosting:
                    if (m_CakeFrostingCategory.Contains(index))
                    {
                        m_CakeFrostingCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Cake_Patten:
                    if (m_CakePattenCategory.Contains(index))
                    {
                        m_CakePattenCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Cake_Ribbon:
                    if (m_CakeRibbonCategory.Contains(index))
                    {
                        m_CakeRibbonCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Cookie_Decoration3D:
                    if (m_CookieDecoration3dCategory.Contains(index))
                    {
                        m_CookieDecoration3dCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Cookie_Frosting:
                    if (m_CookieFrostingCategory.Contains(index))
                    {
                        m_CookieFrostingCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.CupCake_Decoration3D:
                    if (m_CupCakeDecoration3dCategory.Contains(index))
                    {
                        m_CupCakeDecoration3dCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.CupCake_Frosting:
                    if (m_CupCakeFrostingCategory.Contains(index))
                    {
                        m_CupCakeFrostingCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.CupCake_Topper:
                    if (m_CupCakeTopperCategory.Contains(index))
                    {
                        m_CupCakeTopperCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Dough_Decoration3D:
                    if (m_DoughDecoration3dCategory.Contains(index))
                    {
                        m_DoughDecoration3dCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Dough_Frosting:
                    if (m_DoughFrostingCategory.Contains(index))
                    {
                        m_DoughFrostingCategory.Remove(index);
                    }
                    break;
                case DecorationCategory.Drink_Straw:
                    if (m_DrinkStrawCategory.Contains(index))
                    {
                        m_DrinkStrawCategory.Remove(index);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reports whether the order asks for this index in this category. For the single-choice
        /// categories, index 0 matches a cleared slot, so GetCompleteRequest(Cake_Cream, 0) is true
        /// right after CleanCompleteRequest. For list categories, duplicates make no difference to
        /// the answer.
        /// </summary>
        public bool GetCompleteRequest(DecorationCategory category,int index)
        {
            switch (category)
            {
                case DecorationCategory.Cake_Topper:
                case DecorationCategory.Cake_Cream:
                    // Only Cake_Topper and Cake_Cream reach this indexer read, and both keys are
                    // always present after construction, so it cannot miss.
                    if (m_SingleCategory[category] == index)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                // Each list case is a linear Contains scan, so the cost grows with the number of
                // items recorded in that category.
                case DecorationCategory.Cake_Decoration3D:
                    if (m_CakeDecoration3DCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Cake_Frosting:
                    if (m_CakeFrostingCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Cake_Patten:
                    if (m_CakePattenCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Cake_Ribbon:
                    if (m_CakeRibbonCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Cookie_Decoration3D:
                    if (m_CookieDecoration3dCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Cookie_Frosting:
                    if (m_CookieFrostingCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.CupCake_Decoration3D:
                    if (m_CupCakeDecoration3dCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.CupCake_Frosting:
                    if (m_CupCakeFrostingCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.CupCake_Topper:
                    if (m_CupCakeTopperCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Dough_Decoration3D:
                    if (m_DoughDecoration3dCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Dough_Frosting:
                    if (m_DoughFrostingCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DecorationCategory.Drink_Straw:
                    if (m_DrinkStrawCategory.Contains(index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                // Categories without a case break out of the switch and reach the final false.
                default:
                    break;
            }
            return false;
        }
        #endregion

        #region Scene
        /// <summary>
        /// Maps twelve stores, each to a scene name whose three-digit suffix matches the store
        /// number. Dictionary.Add throws on a repeated key, so this runs only once per instance,
        /// from the constructor.
        /// </summary>
        private void InitScene()
        {
            m_SceneStores = new Dictionary<BakeryStore, string>();
            m_SceneStores.Add(BakeryStore.shop_1, "BakeryScene_001");
            m_SceneStores.Add(BakeryStore.shop_2, "BakeryScene_002");
            m_SceneStores.Add(BakeryStore.shop_3, "BakeryScene_003");
            m_SceneStores.Add(BakeryStore.shop_4, "BakeryScene_004");
            m_SceneStores.Add(BakeryStore.shop_5, "BakeryScene_005");
            m_SceneStores.Add(BakeryStore.shop_6, "BakeryScene_006");
            m_SceneStores.Add(BakeryStore.shop_7, "BakeryScene_007");
            m_SceneStores.Add(BakeryStore.shop_8, "BakeryScene_008");
            m_SceneStores.Add(BakeryStore.shop_9, "BakeryScene_009");
            m_SceneStores.Add(BakeryStore.shop_10, "BakeryScene_010");
            m_SceneStores.Add(BakeryStore.shop_11, "BakeryScene_011");
            m_SceneStores.Add(BakeryStore.shop_12, "BakeryScene_012");
        }

        /// <summary>
        /// A store missing from the table, such as an enum value outside the twelve, falls back to
        /// the first scene instead of throwing.
        /// </summary>
        public string GetScenePath(BakeryStore bakeryStore)
        {
            if (m_SceneStores.ContainsKey(bakeryStore))
            {
                return m_SceneStores[bakeryStore];
            }
            return "BakeryScene_001";
        }
        #endregion

        #region Service

        /// <summary>
        /// Cached from TallenorRoot in InitAnimationData. Every clip getter below reads through it,
        /// so it must be set before any of them is called.
        /// </summary>
        GameAnimatorData gameAnimatorData;
        /// <summary>
        /// Starts at 1. Nothing in this class reads or changes it.
        /// </summary>
        public int m_CurDifficulty = 1;
        /// <summary>
        /// These random-pick pools are built once in InitAnimationData. They hold the same clip
        /// objects as gameAnimatorData, so a change made through one is visible through the other.
        /// </summary>
        List<CCAnimationData> m_CustomerGirlsDilogAnis;
        List<CCAnimationData> m_CustomerBoyDilogAnis;
        List<CustomerPaymentAniData> m_CustomerGirlsPaymentAnis;
        List<CustomerPaymentAniData> m_CustomerBoyPaymentAnis;
        List<CCAnimationData> m_PlayerDilogAnis;
        List<CCAnimationData> m_CustomerGirlsHappyAnis;
        List<CCAnimationData> m_CustomerBoyHappyAnis;
        /// <summary>
        /// Stays null until a caller sets it; nothing in this class assigns it.
        /// </summary>
        public string m_PlayerIconPath;
        /// <summary>
        /// Created empty in InitAnimationData. Only callers fill it, since nothing here adds to it.
        /// </summary>
        public List<CustomerRequestSubIcon> m_RequestSubIcons; 

        /// <summary>
        /// Builds the fixed clip pools: three dialogue clips and three happy clips per customer
        /// type, three player dialogue clips, and one payment entry per customer type. Each list is
        /// a new object, but the clips inside are references taken from GameAnimatorData.
        /// </summary>
        private void InitAnimationData()
        {
            m_RequestSubIcons = new List<CustomerRequestSubIcon>();

            // Requires a GameAnimatorData instance to be available from TallenorRoot already.
            // Every list below reads its fields, and the getters later use this same reference.
            gameAnimatorData = TallenorRoot.GetInstance<GameAnimatorData>();

            m_CustomerGirlsDilogAnis = new List<CCAnimationData>()
            {
                gameAnimatorData.CA_Bakery_GirlsDialogue01,
                gameAnimatorData.CA_Bakery_GirlsDialogue02,
                gameAnimatorData.CA_Bakery_GirlsDialogue03
            };

            m_CustomerBoyDilogAnis = new List<CCAnimationData>()
            {
                gameAnimatorData.CA_Bakery_BoyDialogue01,
                gameAnimatorData.CA_Bakery_BoyDialogue02,
                gameAnimatorData.CA_Bakery_BoyDialogue03
            };

            m_CustomerGirlsHappyAnis = new List<CCAnimationData>()
            {
                gameAnimatorData.CA_Bakery_GirlsHappy01,
                gameAnimatorData.CA_Bakery_GirlsHappy02,
                gameAnimatorData.CA_Bakery_GirlsHappy03
            };

            m_CustomerBoyHappyAnis = new List<CCAnimationData>()
            {
                gameAnimatorData.CA_Bakery_BoyHappy01,
                gameAnimatorData.CA_Bakery_BoyHappy02,
                gameAnimatorData.CA_Bakery_BoyHappy03
            };

            // Each payment pool holds a single entry, so Random.Range(0, 1) in GetCustomPaymentAni
            // always returns 0 and picks it. Adding entries here widens that pick with no other
            // change.
            m_CustomerGirlsPaymentAnis= new List<CustomerPaymentAniData>() 
            {
                new CustomerPaymentAniData(30,gameAnimatorData.CA_Bakery_GirlsPayment01), 
            };

            m_CustomerBoyPaymentAnis = new List<CustomerPaymentAniData>() 
            {
                new CustomerPaymentAniData(30,gameAnimatorData.CA_Bakery_BoyPayment01),
            };

            m_PlayerDilogAnis = new List<CCAnimationData>()
            {
                gameAnimatorData.CA_Bakery_PlayerDialogue01,
                gameAnimatorData.CA_Bakery_PlayerDialogue02,
                gameAnimatorData.CA_Bakery_PlayerDialogue03
            };
        }

        #region ServiceAnimationData
        /// <summary>
        /// Stores the current customer type for callers. The clip getters below take the type as an
        /// argument and never read this field.
        /// </summary>
        CustomType m_CurCustomType;

        public CustomType CurCustomType
        {
            get { return m_CurCustomType; }
            set { m_CurCustomType = value; }
        }

        /// <summary>
        /// Returns the standby clip for boy or girls, and null for any other CustomType, so callers
        /// must handle a missing clip.
        /// </summary>
        public CCAnimationData GetCustomStandyAni(CustomType customType)
        {
            switch (customType)
            {
                case CustomType.Custom_Boy:
                    return gameAnimatorData.CA_Bakery_BoyStandby;
                case CustomType.Custom_Girls:
                    return gameAnimatorData.CA_Bakery_GirlsStandby;
            }
            return null;
        }

        /// <summary>
        /// Follows the same rule as the standby getter: one clip for each of the two customer
        /// types, and null for anything else.
        /// </summary>
        public CCAnimationData GetCustomNoAni(CustomType customType)
        {
            switch (customType)
            {
                case CustomType.Custom_Boy:
                    return gameAnimatorData.CA_Bakery_BoyNo;
                case CustomType.Custom_Girls:
                    return gameAnimatorData.CA_Bakery_GirlsNo;
            }
            return null;
        }

        /// <summary>
        /// Picks one of three dialogue clips with Random.Range(0, Count); with int arguments the
        /// upper bound is excluded, so the index is 0, 1 or 2. It then stamps a recipe-specific
        /// voice path onto that clip's Audio before returning it. The write lands on the shared
        /// clip object, so it persists for later callers until the same index is picked again.
        /// </summary>
        public CCAnimationData GetCustomDilogAni(CustomType customType)
        {
            int index = 0;
            string audio = string.Empty;
            switch (customType)
            {
                case CustomType.Custom_Girls:
                    index = Random.Range(0, m_CustomerGirlsDilogAnis.Count);
                    audio = GetCustomDialogAudioPath(customType, index);
                    // An empty path leaves the clip's current Audio untouched. This happens for
                    // index 2 and for recipe types that have no voice line.
                    if (audio != string.Empty)
                    {
                        m_CustomerGirlsDilogAnis[index].Audio = audio;
                    }
                    return m_CustomerGirlsDilogAnis[index];
                case CustomType.Custom_Boy:
                    index = Random.Range(0, m_CustomerBoyDilogAnis.Count);
                    audio = GetCustomDialogAudioPath(customType, index);
                    if (audio != string.Empty)
                    {
                        m_CustomerBoyDilogAnis[index].Audio = audio;
                    }
                    return m_CustomerBoyDilogAnis[index];
            }
            return null;
        }

        /// <summary>
        /// Builds a voice line path from the customer type and the current recipe's type. Index 2
        /// returns empty before GameGlobalData is touched, so the third dialogue clip is never
        /// stamped. The three cake types share one line, and recipe types not listed return empty.
        /// </summary>
        private string GetCustomDialogAudioPath(CustomType customType, int index)
        {
            if (index == 2)
            {
                return string.Empty;
            }
            GameGlobalData gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
            // The lookup result is dereferenced directly, so m_CurRecipeItemID must resolve to a
            // recipe item whenever this runs for index 0 or 1.
            RecipeType type = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_RecipeType;
            switch (type)
            {
                case RecipeType.RecipeType_BirthdayCake:
                case RecipeType.RecipeType_WeddingCake:
                case RecipeType.RecipeType_PrincessCake:
                    // Male lines sit under voice/Male with the player02 prefix, and female lines
                    // under voice/Female with the player prefix. Only the final suffix changes
                    // with the recipe.
                    if (customType == CustomType.Custom_Boy)
                    {
                        return "voice/Male/player02@client_dialogue_02_cake";
                    }
                    else
                    {
                        return "voice/Female/player@client_dialogue_02_cake";
                    }
                case RecipeType.RecipeType_Cookie:
                    if (customType == CustomType.Custom_Boy)
                    {
                        return "voice/Male/player02@client_dialogue_02_cookies";
                    }
                    else
                    {
                        return "voice/Female/player@client_dialogue_02_cookies";
                    }
                case RecipeType.RecipeType_CupCake:
                    if (customType == CustomType.Custom_Boy)
                    {
                        return "voice/Male/player02@client_dialogue_02_cupcakes";
                    }
                    else
                    {
                        return "voice/Female/player@client_dialogue_02_cupcakes";
                    }
                case RecipeType.RecipeType_Donuts:
                    if (customType == CustomType.Custom_Boy)
                    {
                        return "voice/Male/player02@client_dialogue_02_donates";
                    }
                    else
                    {
                        return "voice/Female/player@client_dialogue_02_donates";
                    }
                case RecipeType.RecipeType_Juice:
                    if (customType == CustomType.Custom_Boy)
                    {
                        return "voice/Male/player02@client_dialogue_02_smoothies";
                    }
                    else
                    {
                        return "voice/Female/player@client_dialogue_02_smoothies";
                    }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns a new four-clip list on every call, so callers may change the list freely; the
        /// clip objects inside are shared. Any customer type other than the two handled gets null.
        /// </summary>
        public List<CCAnimationData> GetCustomWalkAni(CustomType customType)
        {
            List<CCAnimationData> customWalks = null;
            switch (customType)
            {
                case CustomType.Custom_Girls:
                    // For girls the list runs two player walk clips, then the girls link walk,
                    // then the girls standby.
                    customWalks = new List<CCAnimationData>() 
                    { 
                        gameAnimatorData.CA_Bakery_PlayerWalk,
                        gameAnimatorData.CA_Bakery_PlayerWalk,
                        gameAnimatorData.CA_Bakery_GirlsLinkWalk,
                        gameAnimatorData.CA_Bakery_GirlsStandby, 
                    };
                    break;
                case CustomType.Custom_Boy:
                    // The boys have no link-walk clip of their own: they walk on into their standby.
                    customWalks = new List<CCAnimationData>() 
                    { 
                        gameAnimatorData.CA_Bakery_PlayerWalk,
                        gameAnimatorData.CA_Bakery_PlayerWalk,
                        gameAnimatorData.CA_Bakery_PlayerWalk,
                        gameAnimatorData.CA_Bakery_BoyStandby,
                    };
                    break;
            }
            return customWalks;
        }

        /// <summary>
        /// Holds the index of the last happy clip returned. It is shared by both customer types and
        /// starts at -1, so the first pick is never shifted.
        /// </summary>
        int m_FrontCustomHappyAniIndex = -1;
        /// <summary>
        /// Random pick that avoids repeating the previous index. With a previous index of 2, a roll
        /// of 2 becomes (2 + 1) % 3 = 0, so 0 can come from a roll of 0 or 2, while 2 cannot
        /// appear. Because the remembered index is shared, a boy's pick steers the next girls' pick
        /// and the reverse.
        /// </summary>
        public CCAnimationData GetCustomHappyAni(CustomType customType)
        {
            int index = 0;
            switch (customType)
            {
                case CustomType.Custom_Girls:
                    index = Random.Range(0, m_CustomerGirlsHappyAnis.Count);
                    if (index == m_FrontCustomHappyAniIndex)
                    {
                        index = (index+1) % m_CustomerGirlsHappyAnis.Count;
                    }
                    m_FrontCustomHappyAniIndex = index;
                    return m_CustomerGirlsHappyAnis[index];
                case CustomType.Custom_Boy:
                    index = Random.Range(0, m_CustomerBoyHappyAnis.Count);
                    if (index == m_FrontCustomHappyAniIndex)
                    {
                        index = (index + 1) % m_CustomerBoyHappyAnis.Count;
                    }
                    m_FrontCustomHappyAniIndex = index;
                    return m_CustomerBoyHappyAnis[index];
            }
            return null;
        }

        /// <summary>
        /// Picks from the single-entry payment pools built in InitAnimationData, so each customer
        /// type always gets its one entry. Any other type gets null.
        /// </summary>
        public CustomerPaymentAniData GetCustomPaymentAni(CustomType customType)
        {
            int index = 0;
            switch (customType)
            {
                case CustomType.Custom_Girls:
                    index = Random.Range(0, m_CustomerGirlsPaymentAnis.Count);
                    return m_CustomerGirlsPaymentAnis[index];
                case CustomType.Custom_Boy:
                    index = Random.Range(0, m_CustomerBoyPaymentAnis.Count);
                    return m_CustomerBoyPaymentAnis[index];
            }
            return null;
        }

        /// <summary>
        /// Uniform pick over the three player dialogue clips. Unlike the customer dialogue, no
        /// audio is attached here.
        /// </summary>
        public CCAnimationData GetPlayerDilogAni()
        {
            return m_PlayerDilogAnis[Random.Range(0, m_PlayerDilogAnis.Count)];
        }

        /// <summary>
        /// Groups recipes into three leave clips per customer type: the three cakes map to 01,
        /// cupcake and juice to 02, donuts and cookie to 03. Any recipe not listed, or a customer
        /// type that is neither boy nor girls, falls to the final return.
        /// </summary>
        public CCAnimationData GetCustomLeaveAni(CustomType customType, RecipeType recipeType)
        {
            if (customType == CustomType.Custom_Girls)
            {
                switch (recipeType)
                {
                    case RecipeType.RecipeType_BirthdayCake:
                    case RecipeType.RecipeType_WeddingCake:
                    case RecipeType.RecipeType_PrincessCake:
                        return gameAnimatorData.CA_Bakery_GirlsLeave01;
                    case RecipeType.RecipeType_CupCake:
                    case RecipeType.RecipeType_Juice:
                        return gameAnimatorData.CA_Bakery_GirlsLeave02;
                    case RecipeType.RecipeType_Donuts:
                    case RecipeType.RecipeType_Cookie:
                        return gameAnimatorData.CA_Bakery_GirlsLeave03;
                }
            }
            else if (customType == CustomType.Custom_Boy)
            {
                switch (recipeType)
                {
                    case RecipeType.RecipeType_BirthdayCake:
                    case RecipeType.RecipeType_WeddingCake:
                    case RecipeType.RecipeType_PrincessCake:
                        return gameAnimatorData.CA_Bakery_BoyLeave01;
                    case RecipeType.RecipeType_CupCake:
                    case RecipeType.RecipeType_Juice:
                        return gameAnimatorData.CA_Bakery_BoyLeave02;
                    case RecipeType.RecipeType_Donuts:
                    case RecipeType.RecipeType_Cookie:
                        return gameAnimatorData.CA_Bakery_BoyLeave03;
                }
            }
            // This fallback is the girls' first leave clip whatever the customer type, so a boy
            // with an unlisted recipe receives it too.
            return gameAnimatorData.CA_Bakery_GirlsLeave01;
        }

        /// <summary>
        /// A plain auto-property with no logic. CleanCompleteRequest does not reset it.
        /// </summary>
        public bool PaymentDouble { get; set; }
        #endregion
        #endregion

        #region Next Step
        /// <summary>
        /// Returns the step after curCakeStep in the recipe's step list. With [A, B, C], B gives C;
        /// C gives None because it is last; a step not in the list gives None. IndexOf finds the
        /// first occurrence, so a step listed twice always continues from its first position.
        /// </summary>
        public CakeStep GetNextStep(List<CakeStep> curRecipeItemCakeStep, CakeStep curCakeStep)
        {
            if (!curRecipeItemCakeStep.Contains(curCakeStep))
            {
                return CakeStep.None;
            }
            int i = curRecipeItemCakeStep.IndexOf(curCakeStep);
            if (i >= curRecipeItemCakeStep.Count - 1 || i < 0)
            {
                return CakeStep.None;
            }
            return curRecipeItemCakeStep[i + 1];
        }
        #endregion

        #region Dilog Texture
        /// <summary>
        /// Builds the frosting texture name from a prefix plus the index padded to three digits by
        /// D3, so 7 gives birthday_cake_007. Wedding and any other type return the empty string.
        /// </summary>
        public string GetFrostingTexturePath(CakeFrostingType frostingType, int pIndex)
        {
            string textrue = string.Empty;
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    textrue = "birthday_cake_" + string.Format("{0:D3}", pIndex);
                    break;
                case CakeFrostingType.FrostingType_Princess:
                    textrue = "princesscake_cake_" + string.Format("{0:D3}", pIndex);
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    break;
                default:
                    break;
            }
            return textrue;
        }

        /// <summary>
        /// Hard-coded tint table keyed by frosting index. Wedding reads indices 1 to 8 directly,
        /// while birthday shares the same eight colors under shifted indices. Any index that
        /// matches no case returns white, and so does princess.
        /// </summary>
        public Color GetFrostingColor(CakeFrostingType frostingType, int index)
        {
            if (frostingType == CakeFrostingType.FrostingType_Wedding)
            {
                switch (index)
                {
                    case 1:
                        return new Color(0.1f,0.2f,0.81f,1f);
                    case 2:
                        return new Color(0.95f,1f,0.84f,1f);
                    case 3:
                        return new Color(0.06f,1f,0.29f,0.5f);
                    case 4:
                        return new Color(0.15f, 0.95f, 0.65f, 0.77f);
                    case 5:
                        return new Color(0.57f, 1f, 0.68f, 1);
                    case 6:
                        return new Color(0.23f, 1, 0.65f, 0.84f);
                    case 7:
                        return new Color(0.093f, 1f, 0.7f, 1.07f);
                    case 8:
                        return new Color(0.66f, 1f, 0.86f, 1f);
                }
            }
            else if (frostingType == CakeFrostingType.FrostingType_Birthday)
            {
                // Shifts birthday 6..13 onto the shared 1..8 table: birthday 6 returns the same
                // color as wedding 1, and birthday 13 the same as wedding 8. Birthday 1 to 5
                // become -4 to 0 and fall through to white.
                index =  index-5;
                switch (index)
                {
                    case 1:
                        return new Color(0.1f, 0.2f, 0.81f, 1f);
                    case 2:
                        return new Color(0.95f, 1f, 0.84f, 1f);
                    case 3:
                        return new Color(0.06f, 1f, 0.29f, 0.5f);
                    case 4:
                        return new Color(0.15f, 0.95f, 0.65f, 0.77f);
                    case 5:
                        return new Color(0.57f, 1f, 0.68f, 1);
                    case 6:
                        return new Color(0.23f, 1, 0.65f, 0.84f);
                    case 7:
                        return new Color(0.093f, 1f, 0.7f, 1.07f);
                    case 8:
                        return new Color(0.66f, 1f, 0.86f, 1f);
                }
            }
            return Color.white;
        }

        /// <summary>
        /// Builds the color material name with D1, which adds no padding to single digits. Birthday
        /// indices above 5 use the wedding materials shifted down by 5, so 7 gives
        /// wedding_cake_colormat_2, while 4 gives birthday_cake_colormat_4. The same split at 5
        /// appears in GetFrostingColor and GetFrostingNormalPath, so the three must change
        /// together.
        /// </summary>
        public string GetFrostingColorPath(CakeFrostingType frostingType, int pIndex)
        {
            string textrue = string.Empty;
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    if (pIndex>5)
                    {
                        textrue = "wedding_cake_colormat_" + string.Format("{0:D1}", pIndex-5);
                    }
                    else
                    {
                        textrue = "birthday_cake_colormat_" + string.Format("{0:D1}", pIndex);
                    }
                    break;
                case CakeFrostingType.FrostingType_Princess:
                    textrue = "princesscake_cake_colormat_" + string.Format("{0:D1}", pIndex);
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    textrue = "wedding_cake_colormat_" + string.Format("{0:D1}", pIndex);
                    break;
                default:
                    break;
            }
            return textrue;
        }

        /// <summary>
        /// Builds the normal map name. Birthday indices above 5 all share one fixed map, while 1 to
        /// 5 get their own padded name, so 3 gives birthday_cake_n_003. Wedding uses one fixed map
        /// for every index, princess pads its index, and other types get the empty string.
        /// </summary>
        public string GetFrostingNormalPath(CakeFrostingType frostingType, int pIndex)
        {
            string textrue = string.Empty;
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    if (pIndex>5)
                    {
                        textrue = "birthday_cake_n_006";
                    }
                    else
                    {
                        textrue = "birthday_cake_n_" + string.Format("{0:D3}", pIndex);
                    }
                    break;
                case CakeFrostingType.FrostingType_Princess:
                    textrue = "princesscake_cake_n_" + string.Format("{0:D3}", pIndex);
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    textrue = "cakedesign_cake_n_001";
                    break;
                default:
                    break;
            }
            return textrue;
        }

        /// <summary>
        /// Builds the 2D pattern texture name per frosting type with a three-digit index, so 12
        /// gives birthday_decoration_2d_012. Unlisted types return the empty string.
        /// </summary>
        public string GetPattenTextureName(CakeFrostingType frostingType, int index)
        {
            string fileName = string.Empty;
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    fileName = "birthday_decoration_2d_" + string.Format("{0:D3}", index);
                    break;
                case CakeFrostingType.FrostingType_Princess:
                    fileName = "princesscake_decoration_2d_" + string.Format("{0:D3}", index);
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    fileName = "wedding_decoration_2d_" + string.Format("{0:D3}", index);
                    break;
                default:
                    break;
            }
            return fileName;
        }

        /// <summary>
        /// Uses the same prefixes as GetPattenTextureName with _nm appended inside the format
        /// string, so 12 gives birthday_decoration_2d_012_nm. The prefixes in the two methods must
        /// stay the same for the pairs to match.
        /// </summary>
        public string GetPattenNormalName(CakeFrostingType frostingType, int index)
        {
            string file = string.Empty;
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    file = "birthday_decoration_2d_" + string.Format("{0:D3}_nm", index);
                    break;
                case CakeFrostingType.FrostingType_Princess:
                    file = "princesscake_decoration_2d_" + string.Format("{0:D3}_nm", index);
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    file = "wedding_decoration_2d_" + string.Format("{0:D3}_nm", index);
                    break;
                default:
                    break;
            }
            return file;
        }

        /// <summary>
        /// Looks up a color by decoration index and color slot in the nested tables built by
        /// InitDecorateColor. The dictionary indexers throw KeyNotFoundException for missing keys:
        /// birthday and princess have indices 1 to 6, wedding has 1 to 8, and every entry has slots
        /// 1 to 4. Other frosting types return white without a lookup.
        /// </summary>
        public Color GetDecorateColor(CakeFrostingType frostingType,int index,int color_index)
        {
            Color color = Color.white;
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    color = m_BirthdayDecorateColor[index][color_index];
                    break;
                case CakeFrostingType.FrostingType_Princess:
                    color = m_PrincessDecorateColor[index][color_index];
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    color = m_WeddingDecorateColor[index][color_index];
                    break;
                default:
                    break;
            }
            return color;
        }

        /// <summary>
        /// The outer key is the decoration index and the inner key the color slot. The tables are
        /// built once in the constructor and only read afterwards.
        /// </summary>
        Dictionary<int, Dictionary<int, Color>> m_BirthdayDecorateColor;
        Dictionary<int, Dictionary<int, Color>> m_PrincessDecorateColor;
        Dictionary<int, Dictionary<int, Color>> m_WeddingDecorateColor;

        /// <summary>
        /// Fills the three nested tables with fixed colors. Dictionary.Add throws on a repeated
        /// key, so this runs only once per instance, from the constructor.
        /// </summary>
        private void InitDecorateColor()
        {
            #region birthday
            // Birthday has six decoration indices, each with color slots 1 to 4.
            m_BirthdayDecorateColor = new Dictionary<int, Dictionary<int, Color>>();

            Dictionary<int, Color> birthday_1 = new Dictionary<int, Color>();
            birthday_1.Add(1, new Color(0f, 1f, 1f, 1f));
            birthday_1.Add(2, new Color(0.151f, 1f, 0.5f, 1f));
            birthday_1.Add(3, new Color(0.9f, 0.8f, 0.5f, 1f));
            birthday_1.Add(4, new Color(0.02f, 0.6f, 0.3f, 1f));
            m_BirthdayDecorateColor.Add(1, birthday_1);

            Dictionary<int, Color> birthday_2 = new Dictionary<int, Color>();
            birthday_2.Add(1, new Color(0, 0.5f, 0.98f, 1f));
            birthday_2.Add(2, new Color(0.16f, 1f, 0.5f, 1f));
            birthday_2.Add(3, new Color(0.5f, 1, 0.5f, 1));
            birthday_2.Add(4, new Color(0.85f, 1, 0.9f, 1));
            m_BirthdayDecorateColor.Add(2, birthday_2);

            Dictionary<int, Color> birthday_3 = new Dictionary<int, Color>();
            birthday_3.Add(1, new Color(0.15f, 1, 0.8f, 1f));
            birthday_3.Add(2, new Color(0.35f, 1, 0.8f, 1f));
            birthday_3.Add(3, new Color(0.85f, 1, 0.8f, 1f));
            birthday_3.Add(4, new Color(1, 0.9f, 0.9f, 1f));
            m_BirthdayDecorateColor.Add(3, birthday_3);

            Dictionary<int, Color> birthday_4 = new Dictionary<int, Color>();
            birthday_4.Add(1, new Color(0, 1, 1, 1));
            birthday_4.Add(2, new Color(0.06f, 0.96f, 0.33f, 1));
            birthday_4.Add(3, new Color(0.15f, 1, 0.5f, 1));
            birthday_4.Add(4, new Color(0.52f, 1, 0.5f, 1));
            m_BirthdayDecorateColor.Add(4, birthday_4);

            Dictionary<int, Color> birthday_5 = new Dictionary<int, Color>();
            birthday_5.Add(1, new Color(0.17f, 1f, 0.5f, 1f));
            birthday_5.Add(2, new Color(0.25f, 1, 0.5f, 1));
            birthday_5.Add(3, new Color(0.492f, 1, 0.5f, 1));
            birthday_5.Add(4, new Color(0.85f, 1, 0.75f, 1));
            m_BirthdayDecorateColor.Add(5, birthday_5);

            Dictionary<int, Color> birthday_6 = new Dictionary<int, Color>();
            birthday_6.Add(1, new Color(0.16f, 1, 0.5f, 1));
            birthday_6.Add(2, new Color(0.25f, 1f, 0.5f, 1));
            birthday_6.Add(3, new Color(0.5f, 1, 0.5f, 1));
            birthday_6.Add(4, new Color(0.8f, 1, 0.6f, 1));
            m_BirthdayDecorateColor.Add(6, birthday_6);
            #endregion

            #region princess
            // Princess has the same shape as birthday: six indices with four slots each.
            m_PrincessDecorateColor = new Dictionary<int, Dictionary<int, Color>>();

            Dictionary<int, Color> princess_1 = new Dictionary<int, Color>();
            princess_1.Add(1, new Color(0f, 1, 0.95f, 1));
            princess_1.Add(2, new Color(0.2f, 1, 0.8f, 1));
            princess_1.Add(3, new Color(0.54f, 1, 0.8f, 1));
            princess_1.Add(4, new Color(0.8f, 1, 0.8f, 1));
            m_PrincessDecorateColor.Add(1, princess_1);

            Dictionary<int, Color> princess_2 = new Dictionary<int, Color>();
            princess_2.Add(1, new Color(0f, 1, 1, 1));
            princess_2.Add(2, new Color(0.18f, 1, 0.6f, 1));
            princess_2.Add(3, new Color(0.5f, 1, 0.5f, 1));
            princess_2.Add(4, new Color(0.37f, 1, 0.55f, 1));
            m_PrincessDecorateColor.Add(2, princess_2);

            Dictionary<int, Color> princess_3 = new Dictionary<int, Color>();
            princess_3.Add(1, new Color(0, 1, 1, 1));
            princess_3.Add(2, new Color(0.15f, 1f, 0.7f, 1));
            princess_3.Add(3, new Color(0.5f, 1f, 0.6f, 1));
            princess_3.Add(4, new Color(0.35f, 1f, 0.75f, 1));
            m_PrincessDecorateColor.Add(3, princess_3);

            Dictionary<int, Color> princess_4 = new Dictionary<int, Color>();
            princess_4.Add(1, new Color(0, 1, 1, 1));
            princess_4.Add(2, new Color(0.16f, 1, 0.5f, 1));
            princess_4.Add(3, new Color(0.25f, 1, 0.5f, 1));
            princess_4.Add(4, new Color(0.53f, 1, 0.5f, 1));
            m_PrincessDecorateColor.Add(4, princess_4);

            Dictionary<int, Color> princess_5 = new Dictionary<int, Color>();
            princess_5.Add(1, new Color(0.15f, 1, 0.8f, 1));
            princess_5.Add(2, new Color(0.3f, 1, 0.8f, 1));
            princess_5.Add(3, new Color(0.5f, 1, 0.8f, 1));
            princess_5.Add(4, new Color(0f, 1f, 1f, 1));
            m_PrincessDecorateColor.Add(5, princess_5);

            Dictionary<int, Color> princess_6 = new Dictionary<int, Color>();
            princess_6.Add(1, new Color(0f, 0, 1, 1));
            princess_6.Add(2, new Color(0.16f, 1, 0.5f, 1));
            princess_6.Add(3, new Color(0.5f, 1, 0.5f, 1));
            princess_6.Add(4, new Color(0.35f, 1, 0.7f, 1));
            m_PrincessDecorateColor.Add(6, princess_6);
            #endregion

            #region wedding
            // Wedding holds eight indices, two more than the other tables, and each again has
            // slots 1 to 4.
            m_WeddingDecorateColor = new Dictionary<int, Dictionary<int, Color>>();

            Dictionary<int, Color> wedding_1 = new Dictionary<int, Color>();
            wedding_1.Add(1, new Color(0.61f,0.57f,0.58f,2.35f));
            wedding_1.Add(2, new Color(0.72f, 0.63f, 0.63f, 2.45f));
            wedding_1.Add(3, new Color(0.21f, 0.3f, 0.58f, 1.91f));
            wedding_1.Add(4, new Color(0.0f, 0.55f, 0.61f, 2.45f));
            m_WeddingDecorateColor.Add(1, wedding_1);

            Dictionary<int, Color> wedding_2 = new Dictionary<int, Color>();
            wedding_2.Add(1, new Color(0.61f, 0.57f, 0.58f, 2f));
            wedding_2.Add(2, new Color(0.72f, 0.63f, 0.63f, 2.35f));
            wedding_2.Add(3, new Color(0.21f, 0.3f, 0.58f, 1.65f));
            wedding_2.Add(4, new Color(0.0f, 0.55f, 0.61f, 2.45f));
            m_WeddingDecorateColor.Add(2, wedding_2);

            Dictionary<int, Color> wedding_3 = new Dictionary<int, Color>();
            wedding_3.Add(1, new Color(0.136f, 0.545f, 0.588f, 2f));
            wedding_3.Add(2, new Color(0.517f, 0.619f, 0.531f, 2f));
            wedding_3.Add(3, new Color(0.356f, 0.603f, 0.554f, 2f));
            wedding_3.Add(4, new Color(0.807f, 0.663f, 0.727f, 2f));
            m_WeddingDecorateColor.Add(3, wedding_3);

            Dictionary<int, Color> wedding_4 = new Dictionary<int, Color>();
            wedding_4.Add(1, new Color(0f, 0.66f, 0.67f, 2f));
            wedding_4.Add(2, new Color(0.61f, 0.57f, 0.514f, 2.1f));
            wedding_4.Add(3, new Color(0.72f, 0.63f, 0.605f, 2.45f));
            wedding_4.Add(4, new Color(0.21f, 0.30f, 0.555f, 1.91f));
            m_WeddingDecorateColor.Add(4, wedding_4);

            Dictionary<int, Color> wedding_5 = new Dictionary<int, Color>();
            wedding_5.Add(1, new Color(0.008f, 0.644f, 0.691f, 2f));
            wedding_5.Add(2, new Color(0.074f, 0.554f, 0.576f, 1.9f));
            wedding_5.Add(3, new Color(0.611f, 0.672f, 0.633f, 1.9f));
            wedding_5.Add(4, new Color(0.705f, 0.709f, 0.695f, 2f));
            m_WeddingDecorateColor.Add(5, wedding_5);

            Dictionary<int, Color> wedding_6 = new Dictionary<int, Color>();
            wedding_6.Add(1, new Color(0f, 0.677f, 0.687f, 2.03f));
            wedding_6.Add(2, new Color(0.19f, 0.305f, 0.49f, 1.69f));
            wedding_6.Add(3, new Color(0.491f, 0.246f, 0.471f, 1.77f));
            wedding_6.Add(4, new Color(0.701f, 0.46f, 0.638f, 2f));
            m_WeddingDecorateColor.Add(6, wedding_6);

            Dictionary<int, Color> wedding_7 = new Dictionary<int, Color>();
            wedding_7.Add(1, new Color(0.050f, 0.399f, 0.613f, 1.75f));
            wedding_7.Add(2, new Color(0.209f, 0.513f, 0.646f, 1.16f));
            wedding_7.Add(3, new Color(0.618f, 0.681f, 0.586f, 1.96f));
            wedding_7.Add(4, new Color(0.839f, 0.677f, 0.790f, 1.36f));
            m_WeddingDecorateColor.Add(7, wedding_7);

            Dictionary<int, Color> wedding_8 = new Dictionary<int, Color>();
            wedding_8.Add(1, new Color(0.214f, 0.775f, 0.476f, 1.17f));
            wedding_8.Add(2, new Color(0.509f, 0.572f, 0.586f, 1.20f));
            wedding_8.Add(3, new Color(0.63f, 1.00f, 0.713f, 1.13f));
            wedding_8.Add(4, new Color(0.82f, 0.943f, 0.725f, 1.99f));
            m_WeddingDecorateColor.Add(8, wedding_8);
            #endregion
        }

        /// <summary>
        /// Only birthday has top cream names: a cake_topcream folder plus a three-digit index, so 2
        /// gives cake_topcream/birthday_topcream_002. Princess, wedding and other types return the
        /// empty string.
        /// </summary>
        public string GetTopCreamName(CakeFrostingType frostingType, int index)
        {
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    return string.Format("cake_topcream/birthday_topcream_{0:D3}", index);
                case CakeFrostingType.FrostingType_Princess:
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Topper names sit under cake_top with the type's prefix and a three-digit index. Unlisted
        /// types return the empty string.
        /// </summary>
        public string GetTopperName(CakeFrostingType frostingType, int index)
        {
            string fileName = string.Empty;
            switch (frostingType)
            {
                case CakeFrostingType.FrostingType_Birthday:
                    fileName = string.Format("cake_top/birthday_decoration_topper_{0:D3}", index);
                    break;
                case CakeFrostingType.FrostingType_Princess:
                    fileName = string.Format("cake_top/princesscake_decoration_topper_{0:D3}", index);
                    break;
                case CakeFrostingType.FrostingType_Wedding:
                    fileName = string.Format("cake_top/wedding_decoration_topper_{0:D3}", index);
                    break;
            }
            return fileName;
        }

        /// <summary>
        /// Princess gets its own 3D decoration names. Every other type, wedding included, falls to
        /// the birthday names, so this method never returns an empty string.
        /// </summary>
        public string GetDecorationName(CakeFrostingType frostingType, int index)
        {
            if (frostingType == CakeFrostingType.FrostingType_Princess)
            {
                return string.Format("cake_3d/princesscake_decoration_3d_{0:D3}", index);
            }
            return string.Format("cake_3d/birthday_decoration_3d_{0:D3}", index);
        }
        #endregion

        #region Bakery Data
        /// <summary>
        /// Public index tables. The cookie table has six entries with 1 at both ends, and the
        /// cupcake and drink tables run 1 to 4. Because they are public arrays, a caller writing an
        /// element changes it for every reader of this instance.
        /// </summary>
        public int[] m_CookieSelectIndex = new int[] {1,2,3,4,5,1};
        public int[] m_CupCakeSelectIndex = new int[] {1,2,3,4};
        public int[] m_DrinkSelectIndex = new int[] {1,2,3,4};
        #endregion
    }
}
