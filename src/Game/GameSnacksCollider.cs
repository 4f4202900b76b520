/*
 * Sets up one snack on the decorating stage and keeps track of the decorations placed on it. Start
 * reads the current recipe and, by recipe type, either gives a donut copied dough materials for
 * the cake color or spawns the juice cup, cupcake or cookie chosen earlier, picked by m_Index.
 * Each decoration slot keeps a current index (-1 for none) and a spawned object. A Set call that
 * repeats the current index adds nothing. Otherwise the old object is destroyed, its count is
 * returned through ResetItemCount, the new prefab is spawned, and UseItemCount is called. Changing
 * frosting also clears the layers above it, and coroutines rebuild them from their kept indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;
using ZenmeNia;
namespace Game
{
    public class GameSnacksCollider : TabTale.GameView
    {

        /// <summary>
        /// Picks this snack's variant: it fills the three-digit suffix of donut material paths and
        /// indexes the selection arrays in GameBakeryCommonData.
        /// </summary>
        public int m_Index;
        [SerializeField]
        private RecipeType m_RecipeType;
        [SerializeField]
        private bool m_IsDecoration;
        [SerializeField]
        private Transform m_DecorationParent;

        private GameCakeDecorationControl m_CakeControl;

        private GameGlobalData gameGlobalData;
        private GameRecipeItemData m_CurRecipeItemData;
        [SerializeField]
        private Renderer m_DoughRenderer;
        [SerializeField]
        private Renderer m_DoughBakeRenderer;

        /// <summary>
        /// In each slot pair, the index outlives the object when frosting is replaced, so the
        /// dependent layer can be rebuilt from the index alone.
        /// </summary>
        private int m_CurDoughnutFrostingIndex = -1;
        private GameObject m_DoughnutFrosting;
        private int m_CurDoughnutDecoration3dIndex = -1;
        private GameObject m_DoughnutDecoration3d;

        private int m_CurCookiesFrostingIndex = -1;
        private GameObject m_CookiesFrosting;
        private int m_CurCookiesDecoration3dIndex = -1;
        private GameObject m_CookiesDecoration3d;

        private int m_CurCupCakeFrostingIndex = -1;
        private GameObject m_CupCakeFrosting;
        
        private GameRecordStateModel recordStateModel;

        private GameCakeDecorationUIControl m_CakeUIControl;
            
        private int m_CurCupCakeDecoration3dIndex = -1;
        private GameObject m_CupCakeDecoration3d;
        private int m_CurCupCakeTopperIndex = -1;
        private GameObject m_CupCakeTopper;

        private int m_CurDrinkStrawIndex = -1;
        private GameObject m_DrinkStraw;

        protected override void Start()
        {
            base.Start();

            m_CakeControl = GameObject.FindObjectOfType<GameCakeDecorationControl>();
            m_CakeUIControl = GameObject.FindObjectOfType<GameCakeDecorationUIControl>();
            
            recordStateModel = ZenmeNia.TallenorRoot.GetInstance<GameRecordStateModel>();
            gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
            // The recipe's cake color decides which donut materials are loaded below.
            m_CurRecipeItemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            switch(m_RecipeType)
            {
                case RecipeType.RecipeType_Donuts:
                {
                    switch(m_CurRecipeItemData.m_CakeColorType)
                    {
                        case CakeColorType.Brown:
                        {
                            // Resources.Load returns the shared asset, and Instantiate copies it,
                            // so the alpha change below affects only this renderer.
                            if (m_DoughRenderer != null) { m_DoughRenderer.material = GameObject.Instantiate<Material>(Resources.Load<Material>("chocolate_mat/dough_chocolate")); }
                            // Example: with m_Index 2 the path becomes
                            // "chocolate_mat/doughnut_chocolate_bake_002".
                            if (m_DoughBakeRenderer != null) { m_DoughBakeRenderer.material = GameObject.Instantiate<Material>(Resources.Load<Material>(string.Format("chocolate_mat/doughnut_chocolate_bake_{0:D3}", m_Index))); }
                            if (m_DoughBakeRenderer != null) { CCTool.SetMaterialAlpha(m_DoughBakeRenderer.material, 1); }
                        }
                        break;
                        case CakeColorType.Rainbow:
                        {
                            if (m_DoughRenderer != null) { m_DoughRenderer.material = GameObject.Instantiate<Material>(Resources.Load<Material>("rainbow_mat/dough_rainbow_002")); }
                            if (m_DoughBakeRenderer != null) { m_DoughBakeRenderer.material = GameObject.Instantiate<Material>(Resources.Load<Material>(string.Format("rainbow_mat/doughnut_rainbow_bake_{0:D3}", m_Index))); }
                            if (m_DoughBakeRenderer != null) { CCTool.SetMaterialAlpha(m_DoughBakeRenderer.material, 1); }
                        }
                        break;
                        case CakeColorType.Funfetti:
                        {
                            if (m_DoughRenderer != null) { m_DoughRenderer.material = GameObject.Instantiate<Material>(Resources.Load<Material>("funfetti_mat/dough_funfetti_002")); }
                            if (m_DoughBakeRenderer != null) { m_DoughBakeRenderer.material = GameObject.Instantiate<Material>(Resources.Load<Material>(string.Format("funfetti_mat/doughnut_funfetti_bake_{0:D3}", m_Index))); }
                            if (m_DoughBakeRenderer != null) { CCTool.SetMaterialAlpha(m_DoughBakeRenderer.material, 1); }
                        }
                        break;
                        // For other colors only the baked renderer is replaced, and the plain
                        // dough keeps its material.
                        default:
                        {
                            if (m_DoughBakeRenderer != null) { m_DoughBakeRenderer.material = GameObject.Instantiate<Material>(Resources.Load<Material>(string.Format("doughnut_bake_{0:D3}", m_Index))); }
                            if (m_DoughBakeRenderer != null) { CCTool.SetMaterialAlpha(m_DoughBakeRenderer.material, 1); }
                        }
                        break;
                    }
                }
                break;
                case RecipeType.RecipeType_Juice:
                {
                    // Juice cups use a two-digit suffix and Local stay option. A stored selection
                    // of 3 gives "cake@juice_cup_03".
                    TallenorLoad.Instantiate(string.Format("cake@juice_cup_{0:D2}", ZenmeNia.TallenorRoot.GetInstance<GameBakeryCommonData>().m_DrinkSelectIndex[m_Index]), transform, TallenorLoad.TransStayOption.Local);
                    if(m_IsDecoration)GetComponentInChildren<GameButterPourItem>().SetBakingEnd();
                }
                break;
                case RecipeType.RecipeType_CupCake:
                {
                    TallenorLoad.Instantiate(string.Format("cake@baking_cupcake_cake_{0:D2}", ZenmeNia.TallenorRoot.GetInstance<GameBakeryCommonData>().m_CupCakeSelectIndex[m_Index]), transform, TallenorLoad.TransStayOption.Non);
                    if(m_IsDecoration)GetComponentInChildren<GameCakeBakingItem>().SetBakingEnd();
                }
                break;
                case RecipeType.RecipeType_Cookie:
                {
                    // Cookies use a three-digit suffix, so selection 5 gives
                    // "cake@bake_cookie_005".
                    TallenorLoad.Instantiate(string.Format("cake@bake_cookie_{0:D3}", ZenmeNia.TallenorRoot.GetInstance<GameBakeryCommonData>().m_CookieSelectIndex[m_Index]), transform, TallenorLoad.TransStayOption.Non);
                    if(m_IsDecoration)GetComponentInChildren<GameCookieBakingItem>().SetBakingEnd();
                }
                break;
            }
        }

        /// <summary>
        /// Unlike the other setters, this one receives an already-built frosting object and takes
        /// ownership of it. On a repeated index that object is destroyed at once and the current
        /// frosting stays.
        /// </summary>
        public void SetDoughnutFrosting(GameObject doughnutFrosting, int index)
        {
            if(m_CurDoughnutFrostingIndex == index)
            {
                GameObject.Destroy(doughnutFrosting);
                doughnutFrosting = null;
                return;
            }
            if(m_DoughnutFrosting != null)
            {
                GameObject.Destroy(m_DoughnutFrosting);
                m_DoughnutFrosting = null;

                // The old frosting's count is returned before the new index is charged through
                // UseItemCount.
                m_CakeControl.ResetItemCount(m_CurDoughnutFrostingIndex);
            }

            // The decoration object is destroyed without ResetItemCount because its index is kept
            // and ShowDoughFrosting rebuilds it, so its item stays counted as used.
            if(m_DoughnutDecoration3d != null)
            {
                GameObject.Destroy(m_DoughnutDecoration3d);
                m_DoughnutDecoration3d = null;
            }

            m_CurDoughnutFrostingIndex = index;
            m_DoughnutFrosting = doughnutFrosting;
            TallenorLoad.SetParent(m_DoughnutFrosting, transform, TallenorLoad.TransStayOption.Non);

            StartCoroutine(ShowDoughFrosting());

            m_CakeControl.UseItemCount(m_CurDoughnutFrostingIndex);
        }

        IEnumerator ShowDoughFrosting()
        {
            // Waits for the frosting's own Show coroutine to finish before laying the decoration
            // on top.
            yield return StartCoroutine(m_DoughnutFrosting.GetComponent<GameDoughnutFrostingControl>().Show());

            // The null check avoids a second copy when SetDoughnutDecoration3d has already spawned
            // one while the frosting was showing.
            if(m_CurDoughnutDecoration3dIndex != -1 && m_DoughnutDecoration3d == null)
            {
                // The rebuild always uses the "donuts_particles" prefix. Index 4 gives
                // "donuts_particles_004", whatever path was first passed to
                // SetDoughnutDecoration3d.
                m_DoughnutDecoration3d = TallenorLoad.Instantiate("donuts_particles" + string.Format("_{0:D3}", m_CurDoughnutDecoration3dIndex), transform, TallenorLoad.TransStayOption.Local);
                StartCoroutine(ShowDrainAni(m_DoughnutDecoration3d));
            }
        }

        public void SetDoughnutDecoration3d(string path, int index)
        {
            if(m_CurDoughnutDecoration3dIndex == index) { return; }

            if(m_DoughnutDecoration3d != null)
            {
                GameObject.Destroy(m_DoughnutDecoration3d);
                m_DoughnutDecoration3d = null;

                m_CakeControl.ResetItemCount(m_CurDoughnutDecoration3dIndex);
            }
            m_CurDoughnutDecoration3dIndex = index;
            // The prefab name is the given path plus a three-digit index, so path "x" with index 7
            // loads "x_007".
            m_DoughnutDecoration3d = TallenorLoad.Instantiate(path + string.Format("_{0:D3}", m_CurDoughnutDecoration3dIndex), transform, TallenorLoad.TransStayOption.Local);
            StartCoroutine(ShowDrainAni(m_DoughnutDecoration3d));

            m_CakeControl.UseItemCount(m_CurDoughnutDecoration3dIndex);
        }

        public void SetCookiesFrosting(string path, int index)
        {
            if(m_CurCookiesFrostingIndex == index) { return; }

            if(m_CookiesFrosting != null)
            {
                GameObject.Destroy(m_CookiesFrosting);
                m_CookiesFrosting = null;

                m_CakeControl.ResetItemCount(m_CurCookiesFrostingIndex);
            }

            if(m_CookiesDecoration3d != null)
            {
                GameObject.Destroy(m_CookiesDecoration3d);
                m_CookiesDecoration3d = null;
            }

            m_CurCookiesFrostingIndex = index;
            m_CookiesFrosting = TallenorLoad.Instantiate(path + string.Format("_{0:D3}", m_CurCookiesFrostingIndex), transform, TallenorLoad.TransStayOption.Local);
            // The frosting control's show step runs right after spawning. The coroutine below
            // waits separately before rebuilding the decoration.
            m_CookiesFrosting.GetComponent<GameCookieFrostingControl>().ShowCookieFrosting();

            StartCoroutine(ShowCookieFrosting());

            m_CakeControl.UseItemCount(m_CurCookiesFrostingIndex);
        }

        IEnumerator ShowCookieFrosting()
        {
            // A fixed half-second delay, not tied to the frosting animation, before the cookie
            // decoration is put back.
            yield return new WaitForSeconds(0.5f);

            if(m_CurCookiesDecoration3dIndex != -1 && m_CookiesDecoration3d == null)
            {
                m_CookiesDecoration3d = TallenorLoad.Instantiate("biscuit_particles" + string.Format("_{0:D3}", m_CurCookiesDecoration3dIndex), transform, TallenorLoad.TransStayOption.Local);
                StartCoroutine(ShowDrainAni(m_CookiesDecoration3d));
            }
        }
        
        public void SetCookiesDecoration3d(string path, int index)
        {
            if(m_CurCookiesDecoration3dIndex == index) { return; }

            if(m_CookiesDecoration3d != null)
            {
                GameObject.Destroy(m_CookiesDecoration3d);
                m_CookiesDecoration3d = null;

                m_CakeControl.ResetItemCount(m_CurCookiesDecoration3dIndex);
            }

            m_CurCookiesDecoration3dIndex = index;
            m_CookiesDecoration3d = TallenorLoad.Instantiate(path + string.Format("_{0:D3}", m_CurCookiesDecoration3dIndex), transform, TallenorLoad.TransStayOption.Local);
            StartCoroutine(ShowDrainAni(m_CookiesDecoration3d));

            m_CakeControl.UseItemCount(m_CurCookiesDecoration3dIndex);
        }

        /// <summary>
        /// Blocks input on both the cake control and the main controller while the drain objects
        /// play, then re-enables both after a fixed 0.5 seconds.
        /// </summary>
        IEnumerator ShowDrainAni(GameObject decoration)
        {
            m_CakeControl.EnableTouch = false;
            TallenorMainController.Instance.TouchEnable = false;
            // Includes drain objects anywhere under the decoration, and ShowDecoration3d is called
            // on each one.
            GameDrainObject[] drainObjs = decoration.GetComponentsInChildren<GameDrainObject>();
            for(int i = 0; i < drainObjs.Length; ++i)
            {
                drainObjs[i].ShowDecoration3d();
            }
            yield return new WaitForSeconds(0.5f);
            m_CakeControl.EnableTouch = true;
            TallenorMainController.Instance.TouchEnable = true;
        }

        /// <summary>
        /// Cupcake frosting carries both the 3D decoration and the topper, so both are destroyed
        /// here and recreated by ShowCupCakeFrosting from their kept indices.
        /// </summary>
        public void SetCupCakeFrosting(string path, int index)
        {
            if(m_CurCupCakeFrostingIndex == index) { return; }

            if(m_CupCakeFrosting != null)
            {
                GameObject.Destroy(m_CupCakeFrosting);
                m_CupCakeFrosting = null;

                m_CakeControl.ResetItemCount(m_CurCupCakeFrostingIndex);
            }

            if(m_CupCakeDecoration3d != null)
            {
                GameObject.Destroy(m_CupCakeDecoration3d);
                m_CupCakeDecoration3d = null;
            }

            if(m_CupCakeTopper != null)
            {
                GameObject.Destroy(m_CupCakeTopper);
                m_CupCakeTopper = null;
            }

            TallenorAudio.PlaySound (TallenorAudioID.Cake_Decorate_Top);

            m_CurCupCakeFrostingIndex = index;
            // Splits the 1-based index into groups of six. Index 8 gives (7/6+1, 7%6+1) =
            // "_002_002", index 6 gives "_001_006", and index 1 gives "_001_001". The group number
            // also picks the topper offset.
            m_CupCakeFrosting = TallenorLoad.Instantiate(path + string.Format("_{0:D3}_{1:D3}", (m_CurCupCakeFrostingIndex - 1) / 6 + 1, (m_CurCupCakeFrostingIndex - 1) % 6 + 1),
                m_DecorationParent, TallenorLoad.TransStayOption.Local);
            
            m_CakeControl.UseItemCount(m_CurCupCakeFrostingIndex);

            StartCoroutine(ShowCupCakeFrosting());
			
			// Frees assets left unreferenced now that the old layers are destroyed.
			Resources.UnloadUnusedAssets();
        }

        IEnumerator ShowCupCakeFrosting()
        {
            // Destroy is deferred until after the current update, so waiting for end of frame lets
            // the old layers go before the new ones are spawned and the topper is cast down.
            yield return new WaitForEndOfFrame();
            if(m_CurCupCakeDecoration3dIndex != -1)
            {
                // Rebuilt layers use fixed prefixes, "papercup_grain" and "Papercup_decoration",
                // rather than the path last given to their setters.
                m_CupCakeDecoration3d = TallenorLoad.Instantiate("papercup_grain" + string.Format("_{0:D3}", m_CurCupCakeDecoration3dIndex), m_DecorationParent, TallenorLoad.TransStayOption.Local);
                StartCoroutine(ShowDrainAni(m_CupCakeDecoration3d));
            }
            if(m_CurCupCakeTopperIndex != -1)
            {
                m_CupCakeTopper = TallenorLoad.Instantiate("Papercup_decoration" + string.Format("_{0:D3}", m_CurCupCakeTopperIndex), m_DecorationParent, TallenorLoad.TransStayOption.Local);
                // The starting position comes from the frosting group table, then the linecast
                // below snaps the topper onto the surface.
                m_CupCakeTopper.transform.localPosition = getTopLocalPos (((m_CurCupCakeFrostingIndex - 1) / 6 + 1), m_CurCupCakeTopperIndex );
                RaycastHit rayHit;
                // Casts 10 units straight down, hitting only colliders on the "SnackCollider"
                // layer. On a hit the topper moves to the hit point; on a miss it keeps the table
                // position.
                if (Physics.Linecast (m_CupCakeTopper.transform.position, 
                    m_CupCakeTopper.transform.position + Vector3.down * 10, out rayHit, 
                    1 << LayerMask.NameToLayer ("SnackCollider"))) {
                    m_CupCakeTopper.transform.position = rayHit.point;
                }
            }
        }
        public void SetCupCakeDecoration3d(string path, int index)
        {
            if(m_CurCupCakeDecoration3dIndex == index) { return; }

            if(m_CupCakeDecoration3d != null)
            {
                GameObject.Destroy(m_CupCakeDecoration3d);
                m_CupCakeDecoration3d = null;

                m_CakeControl.ResetItemCount(m_CurCupCakeDecoration3dIndex);
            }

            TallenorAudio.PlaySound (TallenorAudioID.Cake_Decorate_Top);

            m_CurCupCakeDecoration3dIndex = index;

            // Spawned under m_DecorationParent, so it sits with the frosting rather than on this
            // object's root.
            m_CupCakeDecoration3d = TallenorLoad.Instantiate(path + string.Format("_{0:D3}", index), m_DecorationParent, TallenorLoad.TransStayOption.Local);
            StartCoroutine(ShowDrainAni(m_CupCakeDecoration3d));

            m_CakeControl.UseItemCount(m_CurCupCakeDecoration3dIndex);
			
			Resources.UnloadUnusedAssets();
        }

        public void SetCupCakeTopper(string path, int index)
        {
            if(m_CurCupCakeTopperIndex == index) { return; }

            if(m_CupCakeTopper != null)
            {
                GameObject.Destroy(m_CupCakeTopper);
                m_CupCakeTopper = null;

                m_CakeControl.ResetItemCount(m_CurCupCakeTopperIndex);
            }

            TallenorAudio.PlaySound (TallenorAudioID.Cake_Decorate_Top);

            m_CurCupCakeTopperIndex = index;
            m_CupCakeTopper = TallenorLoad.Instantiate(path + string.Format("_{0:D3}", index), m_DecorationParent, TallenorLoad.TransStayOption.Local);
            // With no frosting placed (index -1), (-2)/6 truncates to 0 in C#, so group 1's offset
            // is used.
            m_CupCakeTopper.transform.localPosition = getTopLocalPos (((m_CurCupCakeFrostingIndex - 1) / 6 + 1), index);
            RaycastHit rayHit;
            if (Physics.Linecast (m_CupCakeTopper.transform.position, 
                m_CupCakeTopper.transform.position + Vector3.down * 10, out rayHit, 
                1 << LayerMask.NameToLayer ("SnackCollider"))) {
                m_CupCakeTopper.transform.position = rayHit.point;
            }
            // The count is charged only after the topper is placed, matching the other setters
            // that spawn before UseItemCount.
            m_CakeControl.UseItemCount(m_CurCupCakeTopperIndex);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Local offsets for a topper on frosting groups 1–8. Any other group, including 0 or above
        /// 8, gets (0, 0.1, 0).
        /// </summary>
        public static Vector3 getTopLocalPos(int pIndex, int pTopperIndex) {
            switch (pIndex) {
            case 1 :
                return new Vector3 (0.0033f, 0.0873f, -0.009f);
            case 2 :
                return new Vector3 (0.0021f, 0.0857f, -0.0028f);
            case 3 :
                return new Vector3 (-0.0031f, 0.0816f, -0.0032f);
            case 4 :
                return new Vector3 (0.0033f, 0.0806f, -0.0121f);
            case 5 :
                return new Vector3 (0.0039f, 0.0484f, -0.0065f);
            case 6 :
                return new Vector3 (0.005f, 0.0753f, -0.0103f);
            case 7 :
                return new Vector3 (0.0006f, 0.0517f, -0.01f);
            case 8 :
                return new Vector3 (0.005f, 0.0588f, -0.0084f);
            default :
                return new Vector3 (0, 0.1f, 0);
            }
        }

        /// <summary>
        /// Euler angles per frosting group: groups 2, 3, 6 and 7 have their own, and every other
        /// group gets (-90, 0, 0).
        /// </summary>
        public static Vector3 getTopLocalRotation(int pIndex) {
            switch (pIndex) {
            case 2 :
                return new Vector3 (-44.88928f, 13.04814f, -28.77954f);
            case 3 :
                return new Vector3 (-140.934f, 36.73747f, -2.281006f);
            case 6 :
                return new Vector3 (-83.08536f, 0.0f, 0.0f);
            case 7 :
                return new Vector3 (-84.51189f, 0.0f, 0.0f);
            default :
                return new Vector3 (-90, 0, 0);
            }
        }

        /// <summary>
        /// Straws do not depend on frosting, so nothing else is cleared and no layer is rebuilt.
        /// </summary>
        public void SetDrinkStraw(string path, int index)
        {
            if(m_CurDrinkStrawIndex == index) { return; }

            if(m_DrinkStraw != null)
            {
                GameObject.Destroy(m_DrinkStraw);
                m_DrinkStraw = null;

                m_CakeControl.ResetItemCount(m_CurDrinkStrawIndex);
            }

            m_CurDrinkStrawIndex = index;

            TallenorAudio.PlaySound (TallenorAudioID.Cake_Decorate_Top);

            m_DrinkStraw = TallenorLoad.Instantiate(path + string.Format("_{0:D3}", m_CurDrinkStrawIndex), m_DecorationParent, TallenorLoad.TransStayOption.Local);
            
            m_CakeControl.UseItemCount(m_CurDrinkStrawIndex);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// The juice recipe reads the same cupcake frosting slot that SetCupCakeFrosting fills.
        /// Recipe types not listed return false.
        /// </summary>
        public bool IsFrosting()
        {
            switch(m_RecipeType)
            {
                case RecipeType.RecipeType_Donuts: return m_DoughnutFrosting != null;
                case RecipeType.RecipeType_Cookie: return m_CookiesFrosting != null;
                case RecipeType.RecipeType_CupCake: return m_CupCakeFrosting != null;
                case RecipeType.RecipeType_Juice: return m_CupCakeFrosting != null;
            }
            return false;
        }

    }
}
