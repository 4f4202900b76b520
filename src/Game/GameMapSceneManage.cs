/*
 * Runs the world-map scene. On start it moves the building strip into place and waits for loading.
 * It then either plays one step of the first-time tutorial, picked by recordStateModel.guideIndex,
 * or runs the normal flow: task generation, unlock checks, a rate-us prompt and a later story
 * invitation. Popups are loaded from Resources into uiParentPanel and given the shared
 * glodControl, expService and taskManager. When they close, OnPopupClose starts the next tutorial
 * step or the unlock effect. The map scrolls by moving mapBuildingParent, with LeanTween or a
 * per-frame Lerp, while curEventSystem is switched off so input cannot break the motion.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;
namespace Game
{
	public class GameMapSceneManage : GameGenericSceneBase {
		/// <summary>
		/// Captured from EventSystem.current in Start. Every coroutine here that switches it off
		/// turns it back on when it runs to its end, so a stopped coroutine leaves input disabled.
		/// </summary>
		private EventSystem curEventSystem;

		public Camera roleCamera;

		/// <summary>
		/// Taken from m_CurRole in initCharacter. ShowPlayerForDialog plays the states "standby"
		/// and "Blend Tree" on it by name, so both must exist in animatorController.
		/// </summary>
		private Animator roleAnim;
		public RuntimeAnimatorController animatorController;

		/// <summary>
		/// Scales the entry pan in StartEnterMap. A full 2780-unit pan takes enterAnimTime * 0.4,
		/// which is 1.6 s at the default 4.
		/// </summary>
		public float enterAnimTime = 4.0f;

		public GameTasksManager taskManager;

		public GameObject uiRootParent;
		public GameObject mapBuildingParent;
		/// <summary>
		/// Its local position is the strip's start position when the player is not returning from a
		/// shop scene. Its x + 2780 is the pan target used for duBuildingBtn.
		/// </summary>
		public GameObject tempPosTrans;

		/// <summary>
		/// Set by OnLoadingFinished. StartEnterMap polls it every frame and holds the entry pan
		/// until it is true.
		/// </summary>
		private bool isLoadingFinished;

		public GameObject uiParentPanel;

		[Header ("外卖弹窗相关")]
		public GameGlodControl glodControl;
		public GameExpService expService;

		[Header ("解锁建筑相关")]
		public ParticleSystem unlockBuildingParticle;
		public ParticleSystem changeColorParticle;
		public MapBuildingDetailPanel uiBuildingPanel;
		/// <summary>
		/// Stops CheckLockedBuildings from running twice. That coroutine sets it once it finds a
		/// target, and every caller sets it to false before starting it.
		/// </summary>
		private bool isBuildingChecked;

		[Header ("FTUE相关")]
		public GameObject maskImage;
		public Image grayImage;
		public GameObject handTip;
		public ScrollRect buildingScroll;
		public GameEnterSceneButton firstStoreBuildingBtn;
		public GameEnterSceneButton duBuildingBtn;
		public GameEnterSceneButton secondStoreBuildingBtn;
		public ParticleSystem expTipParticle;
		public GameObject contestBtn;

		/// <summary>
		/// Filled only at the end of the normal entry flow. OnMapScroll removes each building after
		/// logging it, so each shop is logged at most once per visit.
		/// </summary>
		List<GameEnterSceneButton> allBuildingsList = new List<GameEnterSceneButton> ();

		/// <summary>
		/// Shared map state. Its static members (needCheckUnlockBuilding, storyTimeCount) keep
		/// their values across scene loads.
		/// </summary>
		[Inject]
		public GameMapData mapData { get; set;}

		/// <summary>
		/// Used only for the rate-us decision at the end of StartEnterMap.
		/// </summary>
		[Inject]
		public IRateUsService rateUsService { get; set;}

		/// <summary>
		/// The base listeners are added first and this subscription second; RemoveListeners undoes
		/// them in the reverse order.
		/// </summary>
		protected override void AddListeners()
		{
			base.AddListeners ();

			mapData.createMapUiPopupSignal.AddListener (OnCreateMapPopupEvent);
		}

		protected override void RemoveListeners()
		{
			mapData.createMapUiPopupSignal.RemoveListener (OnCreateMapPopupEvent);

			base.RemoveListeners ();
		}

		protected override void initScene()
		{
			base.initScene ();
		}

		/// <summary>
		/// Swaps in this scene's animator controller and cancels any tween on the role so leftover
		/// motion cannot move it. It then puts the role at the same left-hand pose
		/// ShowPlayerForDialog(true) uses: (2, 98.06, -0.87) with yaw -19.
		/// </summary>
		protected override void initCharacter()
		{
			base.initCharacter ();
			roleAnim = m_CurRole.Animation.animator;
			roleAnim.runtimeAnimatorController = animatorController;

			m_CurRole.gameObject.SetActive (true);
			LeanTween.cancel (m_CurRole.gameObject);
			m_CurRole.transform.position = new Vector3 (2f, 98.06f, -0.87f);
			roleAnim.transform.localEulerAngles = new Vector3(-5f, -19f);
			roleAnim.transform.localPosition = Vector3.zero;
		}

		protected override void initUI()
		{
			base.initUI ();
		}

		/// <summary>
		/// Maps each popup key to the next step; unknown keys go to the base class. For the task
		/// popup, the unlock check hangs on the guideIndex == 6 test. At index 5, StartStorySix
		/// starts and then, if needCheckUnlockBuilding is set, CheckLockedBuildings starts too.
		/// </summary>
		protected override void OnPopupClose(string key)
		{
			switch (key) {
			case GameMapData.taskPopup:
				if (recordStateModel.guideIndex == 5 && TallenorMainController.sceneSwitchControl == null) {
					StartCoroutine (StartStorySix ());
				}
				if (recordStateModel.guideIndex == 6) {
					if (TallenorMainController.sceneSwitchControl == null) {
						StartCoroutine (StartStorySeven ());
					}
				}
				else if (GameMapData.needCheckUnlockBuilding) {
					// Cleared so a finished earlier check does not make CheckLockedBuildings exit
					// at once.
					isBuildingChecked = false;
					StartCoroutine (CheckLockedBuildings ());
				}
				break;
			case GameMapData.buildingLockPopup:
				if (mapData.hasNewBuilding) {
					// Cleared before the effect starts so a second close of the same popup does
					// not replay it.
					mapData.hasNewBuilding = false;
					StartCoroutine (ShowUnlockBuildingEffect ());
				}
				break;
			case GameMapData.buildingDetailPanel:
				// Stops the hint particle that StartStoryThird starts and hides the hand pointer
				// once the player closes the detail panel.
				expTipParticle.Stop ();
				handTip.SetActive (false);
				break;
			default:
				base.OnPopupClose (key);
				break;
			}
		}

		// Use this for initialization
		protected override void Start () {
			// The base Start runs first. Then unused assets from the previous scene are freed and
			// this manager is registered on mapData so other code can reach it. Tutorial overlays
			// start hidden, and the steps turn them on as needed.
			base.Start ();
			Resources.UnloadUnusedAssets ();
			mapData.mapSceneManager = this;

			grayImage.gameObject.SetActive (false);
			maskImage.SetActive (false);
			handTip.SetActive (false);

			curEventSystem = EventSystem.current;
			StartCoroutine (StartEnterMap ());
		}

		protected override void PlayEnd()
		{
			// Puts the role back at its local origin with no rotation, undoing the dialog offsets
			// set by initCharacter and ShowPlayerForDialog.
			base.PlayEnd ();

			tallenorDialogManager.InitDialogUIs ();

			m_CurRole.transform.localPosition = Vector3.zero;
			roleAnim.transform.localEulerAngles = Vector3.zero;
		}

		protected override void OnLoadingFinished()
		{
			base.OnLoadingFinished ();
			isLoadingFinished = true;
		}

		protected override void OnButtonClickWithButtonName (ZenmeNia.TallenorUINormalButton button, string pButtonName)
		{
			// The base handler runs first; names not listed here are left to it. MapExpButton
			// clears isBuildingChecked so the manual unlock check is not blocked by an earlier
			// run.
			base.OnButtonClickWithButtonName(button, pButtonName);
			switch (pButtonName) {
			case "MapStore":
				GameFlurry.isButtonStore = true;
				TallenorMainController.Instance.ShowMainStorePopup(button.transform.position);
				break;
			case "MapTrophy":
				GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Map_Click;
				TallenorMainController.EnterScene (TallenorSceneID.Contest);
				break;
			case "MapPhone":
				ShowTaskPopup ();
				break;
            case "MapExpButton":
                isBuildingChecked = false;
                StartCoroutine(CheckLockedBuildings());
                break;
            }
		}

		/// <summary>
		/// Entry sequence in three stages. First it places the strip and keeps input off. Then it
		/// waits for loading and pans or hides the detail panel. Last it turns input on and
		/// branches on guideIndex into a tutorial step or the normal flow.
		/// </summary>
		private IEnumerator StartEnterMap()
		{
			if (Application.platform == RuntimePlatform.Android) {
				// Sets the Android drag threshold to 0.6 cm in pixels, since dpi / 2.54 is pixels
				// per cm. At 320 dpi this is 0.6 * 320 / 2.54 ≈ 75.6, stored as 75.
				curEventSystem.pixelDragThreshold = (int)( 0.6f * Screen.dpi / 2.54f );
			}
			curEventSystem.enabled = false;
			roleCamera.gameObject.SetActive (true);

			// When returning from a bakery or dressup scene, the strip is centred on the building
			// for GlobalData.m_CurBakeryStore. This waits one frame before reading child
			// positions.
			if (GlobalData.FrontSceneID == TallenorSceneID.Bakery_Common || GlobalData.FrontSceneID == TallenorSceneID.Dressup) {
				yield return new WaitForEndOfFrame ();
				GameEnterSceneButton[] pAllBuildings = mapBuildingParent.GetComponentsInChildren<GameEnterSceneButton> ();
				GameEnterSceneButton pTargetBuilding = null;
				for (int i=0; i<pAllBuildings.Length; i++) {
					if (pAllBuildings [i].bakeryStore == GlobalData.m_CurBakeryStore) {
						pTargetBuilding = pAllBuildings [i];
						break;
					}
				}
				// Moves the parent by the world offset from the building to uiRootParent, which
				// puts the building at uiRootParent's position.
				Vector3 pPos = uiRootParent.transform.position - pTargetBuilding.transform.position;
				mapBuildingParent.transform.position += pPos;

				pPos = mapBuildingParent.transform.localPosition;
				// Keeps local x within [-2600, 2580] and sets y to 0 in case centring overshoots.
				// For example, -3000 becomes -2600.
				pPos.x = Mathf.Clamp (pPos.x, -2600f, 2580f);
				pPos.y = 0f;
				mapBuildingParent.transform.localPosition = pPos;

				// Fills the detail panel with the returning building's data and shows its enter
				// effect; the panel is hidden again after loading.
				uiBuildingPanel.curBuilding = pTargetBuilding.gameObject;
				uiBuildingPanel.enterSceneId = GlobalData.FrontSceneID;
				uiBuildingPanel.curBakeryStore = GlobalData.m_CurBakeryStore;
				uiBuildingPanel.curRecipeType = pTargetBuilding.buildingRecipeType;
				uiBuildingPanel.scaleFactor = pTargetBuilding.scaleFactor;
				uiBuildingPanel.SetEnterEffect ();

				yield return new WaitForEndOfFrame ();
			}
			else {
				mapBuildingParent.transform.localPosition = tempPosTrans.transform.localPosition + Vector3.left * 0f;	
			}

			// Holds here every frame until OnLoadingFinished has run.
			while (!isLoadingFinished) {
				yield return new WaitForEndOfFrame ();
			}
            Debug.LogError(GlobalData.FrontSceneID + " --- " + GlobalData.m_CurBakeryStore);
			switch (GlobalData.FrontSceneID) {
			case TallenorSceneID.Dressup:
			case TallenorSceneID.Bakery_Common:
				yield return new WaitForEndOfFrame ();
				uiBuildingPanel.HideUiPanel ();
				yield return new WaitForSeconds (0.7f);
				break;

			default:
				// The default target is tempPosTrans.x + 2780. If a building is ready to unlock,
				// the target is instead the x that centres it, converted into the parent's space
				// because moveLocalX works in local coordinates.
				GameEnterSceneButton pTargetBuilding = GetTipUnlockBuilding;
				float pPosX = tempPosTrans.transform.localPosition.x + 2780f;
				float pOldPosX = mapBuildingParent.transform.localPosition.x;
				if (pTargetBuilding != null) {
					Vector3 pPos = uiRootParent.transform.position - pTargetBuilding.transform.position;
					pPos = mapBuildingParent.transform.position + pPos;
					pPos = mapBuildingParent.transform.parent.InverseTransformPoint (pPos);
					pPosX = pPos.x;
				}
				// The duration grows with distance. A 1390-unit move at enterAnimTime 4 takes 4 *
				// 1390 / 2780 * 0.4 = 0.8 s; no distance means 0 s.
				float pAnimTime = enterAnimTime * Mathf.Abs (pPosX - pOldPosX) / 2780f * 0.4f;
				LeanTween.moveLocalX (mapBuildingParent, pPosX, pAnimTime).setEase (LeanTweenType.easeOutQuad);
				yield return new WaitForSeconds (pAnimTime);
				break;
			}

			curEventSystem.enabled = true;
			GameFlurry.Instance.SendFTUETimeDurationStart ();

			// Indices 0, 1, 2, 5 and 6 run a tutorial step, 3 and 4 do nothing here, and any other
			// value runs the normal flow.
			switch (recordStateModel.guideIndex) {
			case 0:
				yield return StartCoroutine (StartStoryFirst ());
				break;
			case 1:
				yield return StartCoroutine (StartStorySecond ());
				break;
			case 2:
				yield return StartCoroutine (StartStoryThird ());
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				yield return StartCoroutine (StartStorySix ());
				break;
			case 6:
				// If a task is in progress, the task popup is shown instead of the story.
				// StartStorySeven then runs later from OnPopupClose when that popup closes.
				if (recordStateModel.isProcessingTask) {
					ShowTaskPopup ();
					yield break;
				}
				yield return StartCoroutine (StartStorySeven ());
				break;
			default:
				taskManager.StartTaskGenerate ();

				if (recordStateModel.isProcessingTask) {
					ShowTaskPopup ();
					yield break;
				}

				// Started without waiting; the loop below waits until neither the map nor the main
				// controller reports a popup showing.
				if (GameMapData.needCheckUnlockBuilding) {
					StartCoroutine (CheckLockedBuildings ());
				}

				yield return new WaitForEndOfFrame ();
				while (mapData.isMapPopupShowing || TallenorMainController.isPopupShowing) {
					yield return new WaitForEndOfFrame ();
				}

				// Shows rate-us only when more than one cake was completed, it has not been shown
				// yet, and the service agrees. The counter is reset and the flag set before the
				// popup opens, so it will not reappear until the count builds up again.
				if (GlobalData.curCakeCompleteCount > 1 && GlobalData.rateUsShowed == false && rateUsService.ShouldShowRateUs()) {
					Dictionary<string, object> pDic = new Dictionary<string, object> ();
					pDic.Add ("Scene", GameFlurry.GetSceneFlurryName (TallenorSceneID.Map));
					pDic.Add ("Session_Number", globalRecordModel.SessionNumber);
					TallenorFlurry.LogEvent ("RateUs_Impression", pDic);

					GlobalData.curCakeCompleteCount = 0;
					GlobalData.rateUsShowed = true;
					TallenorMainController.ShowPopup ("Panel_RateUSPop");
					yield return new WaitForEndOfFrame ();
				}

				// Waits for the rate-us popup, if any, to close before registering notifications
				// and trying the post-tutorial story.
				while (mapData.isMapPopupShowing || TallenorMainController.isPopupShowing) {
					yield return new WaitForEndOfFrame ();
				}
				yield return new WaitForEndOfFrame ();

				TallenorMainController.PluginManager.RegisterNotifications ();
				StartCoroutine (CheckPostStory ());

				// Only real shops are tracked for impression logging; entries with
				// BakeryStore.None are skipped.
				GameEnterSceneButton[] pAllBuidlingArray = buildingScroll.GetComponentsInChildren<GameEnterSceneButton>();
				for (int i = 0; i < pAllBuidlingArray.Length; i++) {
					if (pAllBuidlingArray [i].bakeryStore != BakeryStore.None) {
						allBuildingsList.Add (pAllBuidlingArray [i]);
					}
				}
				// The scroll listener is added only after the list is filled. This happens only in
				// the normal flow, so tutorial visits log no impressions.
				buildingScroll.onValueChanged.AddListener (OnMapScroll);
				break;
			}

		}

		/// <summary>
		/// Called through mapData.createMapUiPopupSignal; keys other than the two listed are
		/// ignored.
		/// </summary>
		private void OnCreateMapPopupEvent(string pPopup)
		{
			switch (pPopup) {
			case GameMapData.taskPopup:
				ShowTaskPopup ();
				break;
			case GameMapData.buildingLockPopup:
				ShowBuildingLockPopup ();
				break;
			}
		}

		/// <summary>
		/// On each scroll event, every pending building within 350 units horizontally of
		/// uiRootParent's centre is logged as "Shop_Impression_{store}_{locked|unlocked}" and
		/// removed. The i-- re-checks the slot after a removal: from [A, B, C], removing B moves C
		/// to index 1, and i goes back to 0 and then 1.
		/// </summary>
		private void OnMapScroll(Vector2 pScroll)
		{
			for (int i=0; i<allBuildingsList.Count; i++) {
				Vector3 pPos = uiRootParent.transform.InverseTransformPoint (allBuildingsList [i].transform.position);
				if (Mathf.Abs(pPos.x) < 350f) {
					string pState = mapData.isBuildingLockedByStore (allBuildingsList [i].bakeryStore) ? "locked" : "unlocked";
					string pEventName = string.Format ("Shop_Impression_{0}_{1}", allBuildingsList [i].bakeryStore, pState);
					TallenorFlurry.LogEvent (pEventName);

					allBuildingsList.RemoveAt (i);
					i--;
				}
			}
		}

		/// <summary>
		/// Each call loads and creates a new popup under uiParentPanel and resets its local
		/// position and scale to fit there. It stores the popup in taskManager.taskPopup and hands
		/// it the shared gold, task and exp services.
		/// </summary>
		private void ShowTaskPopup ()
		{
			GameObject pPopup = Resources.Load<GameObject> ("Tasks_popup");
			pPopup = Object.Instantiate (pPopup);
			pPopup.transform.SetParent (uiParentPanel.transform);
			pPopup.transform.localPosition = Vector3.zero;
			pPopup.transform.localScale = Vector3.one;

			taskManager.taskPopup = pPopup;
			GameTasksPopup pTaskCom = pPopup.GetComponent<GameTasksPopup> ();
			pTaskCom.glodControl = glodControl;
			pTaskCom.taskManager = taskManager;
			pTaskCom.expService = expService;
		}

		/// <summary>
		/// Builds the building-lock popup the same way as ShowTaskPopup and gives it the shared
		/// gold and exp services; its closing is handled under buildingLockPopup in OnPopupClose.
		/// </summary>
		private void ShowBuildingLockPopup ()
		{
			GameObject pPopup = Resources.Load<GameObject> ("MapBuildingLockPopup");
			pPopup = Object.Instantiate (pPopup);
			pPopup.transform.SetParent (uiParentPanel.transform);
			pPopup.transform.localPosition = Vector3.zero;
			pPopup.transform.localScale = Vector3.one;

			MapBuildingLockPopup pBuildLockCom = pPopup.GetComponent<MapBuildingLockPopup> ();
			pBuildLockCom.goldControl = glodControl;
			pBuildLockCom.expService = expService;
		}

		/// <summary>
		/// At user level 12 or above, GetTipUnlockBuilding returns null, so no unlock pan or check
		/// happens.
		/// </summary>
		private bool isAllBuildingUnlocked {
			get { return recordStateModel.curUserLevel >= 12; }
		}

		/// <summary>
		/// Slides the strip until the next-level building is centred, then triggers that building's
		/// click handling. Each frame, Lerp with deltaTime * 5 covers about 8.3% of the gap at 60
		/// fps. A 1000-unit gap falls below the 5-unit stop in about 61 frames, roughly 1 s.
		/// </summary>
		private IEnumerator CheckLockedBuildings()
		{
			if (isBuildingChecked)
				yield break;
			GameEnterSceneButton pTargetBuilding = GetTipUnlockBuilding;
			if (pTargetBuilding == null) {
				yield break;	
			}

			// Both flags are set before moving so a second start exits early and later popup
			// closes do not repeat the check.
			isBuildingChecked = true;
			GameMapData.needCheckUnlockBuilding = false;
			
			curEventSystem.enabled = false;
			Vector3 pPos = uiRootParent.transform.position - pTargetBuilding.transform.position;
			pPos = mapBuildingParent.transform.position + pPos;
			pPos = mapBuildingParent.transform.parent.InverseTransformPoint (pPos);
			while (true) {
				yield return new WaitForEndOfFrame ();

				Vector3 pParentPos = mapBuildingParent.transform.localPosition;
				mapBuildingParent.transform.localPosition = new Vector3 (Mathf.Lerp (pParentPos.x, pPos.x, Time.deltaTime * 5f), pParentPos.y, pParentPos.z);
				float pDis = Mathf.Abs (mapBuildingParent.transform.localPosition.x - pPos.x);
				if (pDis < 5f)
					break;
			}
			pTargetBuilding.ClickBuildingUi ();

			// Input stays off 0.4 s after the click so the opened panel's entry is not
			// interrupted.
			yield return new WaitForSeconds (0.4f);
			curEventSystem.enabled = true;
		}

		/// <summary>
		/// Plays the purchase effect for mapData.curUnlockBuilding with panel buttons and input
		/// off. Five rounds of stars, plus coins above level 2, each fly 0.4 s from the HUD icons
		/// to the building and are destroyed on arrival, about 2 s in all. The building's own
		/// unlock effect and the particles follow. At guideIndex 3 it runs the post-purchase story
		/// and StartStorySix, returning before EnableBtns.
		/// </summary>
		private IEnumerator ShowUnlockBuildingEffect ()
		{
			uiBuildingPanel.InitLockBgUis ();
			uiBuildingPanel.DisableBtns ();
			curEventSystem.enabled = false;

			StartCoroutine (expService.ClearCurExpEffect ());
			StartCoroutine (glodControl.StartSyncGoldText (2f));

			Vector3 pBuidlingPos = mapData.curUnlockBuilding.allImage.transform.position;
			bool pNeedCoin = recordStateModel.curUserLevel > 2; //大于2级开始拥有金币
			for (int i=0; i<5; ++i) {
				GameObject pPrefab = Resources.Load<GameObject> ("Star_Prefab");
				pPrefab = Object.Instantiate (pPrefab);
				pPrefab.transform.SetParent (uiParentPanel.transform);
				pPrefab.transform.position = expService.iconUi.transform.position;
				pPrefab.transform.localScale = Vector3.one;
				LeanTween.move (pPrefab, pBuidlingPos, 0.4f);
				Object.Destroy (pPrefab, 0.4f);

				if (pNeedCoin) {
					GameObject pGoldPrefab = Resources.Load<GameObject> ("Gold_Prefab");
					pGoldPrefab = Object.Instantiate (pGoldPrefab);
					pGoldPrefab.transform.SetParent (uiParentPanel.transform);
					pGoldPrefab.transform.position = glodControl.goldUiIcon.transform.position;
					pGoldPrefab.transform.localScale = Vector3.one;
					LeanTween.move (pGoldPrefab, pBuidlingPos, 0.4f);
					Object.Destroy (pGoldPrefab, 0.4f);
				}

				yield return new WaitForSeconds (0.4f);
				TallenorAudio.PlaySound (TallenorAudioID.Coins_Drop);
			}

			yield return new WaitForSeconds (0.2f);
			changeColorParticle.transform.position = mapData.curUnlockBuilding.transform.position;
			yield return StartCoroutine (mapData.curUnlockBuilding.ShowUnlockEffect ());
			changeColorParticle.Play ();
			TallenorAudio.PlaySound (TallenorAudioID.Gift_Fireworks);
			unlockBuildingParticle.Play ();

			if (recordStateModel.guideIndex == 3) {
				yield return StartCoroutine (StartStoryThirdAfterPurchase ());
				uiBuildingPanel.HideUiPanel ();
				yield return new WaitForSeconds (0.6f);
				StartCoroutine (StartStorySix ());
				curEventSystem.enabled = true;
				yield break;
			}

			curEventSystem.enabled = true;
			uiBuildingPanel.EnableBtns ();
		}

		/// <summary>
		/// Returns the first child building whose data has userLevel == curUserLevel + 1. It does
		/// so only if data exists for that level, the level is below 12 and curExpValue has reached
		/// totalExpValue. At level 4 with exp 100/100, it finds the level-5 building; with 90/100
		/// it returns null. Each read searches the children again.
		/// </summary>
		private GameEnterSceneButton GetTipUnlockBuilding 
		{
			get {
				MapBuildingData pNextMapBuidling = mapData.GetBuildingDataByLevel (recordStateModel.curUserLevel + 1);
				if (pNextMapBuidling == null) {
					return null;
				}

				if (isAllBuildingUnlocked || recordStateModel.curExpValue < recordStateModel.totalExpValue) {
					return null;
				}
				else {
					GameEnterSceneButton[] pAllBuildings = mapBuildingParent.GetComponentsInChildren<GameEnterSceneButton> ();
					GameEnterSceneButton pTargetBuilding = null;
					for (int i=0; i<pAllBuildings.Length; i++) {
						MapBuildingData pMapData = mapData.GetBuildingDataByStore (pAllBuildings [i].bakeryStore);
						if (pMapData.userLevel == recordStateModel.curUserLevel + 1) {
							pTargetBuilding = pAllBuildings [i];
							break;
						}
					}
					return pTargetBuilding;
				}
			}
		}

		/// <summary>
		/// Left or right dialog pose: the role starts at x = ±2 with yaw ∓19 and tweens 0.3 s to x
		/// = ±1. On arrival it sets Blend to a random integer 0–2, since the int Range excludes 3,
		/// and plays the blend tree. Callers wait 0.3 s to match.
		/// </summary>
		public void ShowPlayerForDialog(bool pIsLeft)
		{
			LeanTween.cancel (m_CurRole.gameObject);

			roleAnim.Play ("standby", 0, 0f);

			m_CurRole.transform.position = pIsLeft ? new Vector3 (2f, 98.06f, -0.87f) : new Vector3 (-2f, 98.06f, -0.87f);
			roleAnim.transform.localEulerAngles = pIsLeft ? new Vector3(-5f, -19f, 0f) : new Vector3(-5f, 19f, 0f);
			float pEnd = pIsLeft ? 1 : -1;
			LeanTween.moveX (m_CurRole.gameObject, pEnd, 0.3f).setOnComplete (() =>{
				roleAnim.SetFloat ("Blend", Random.Range (0, 3));
				roleAnim.Play ("Blend Tree", 0, 0f);
			});
		}

		/// <summary>
		/// Tweens the role back to x = ±2, the start spot of ShowPlayerForDialog, over the same 0.3
		/// s.
		/// </summary>
		public void HidePlayerForDialog(bool pIsLeft)
		{
			float pEnd = pIsLeft ? 2 : -2;
			LeanTween.moveX (m_CurRole.gameObject, pEnd, 0.3f);
		}

		/// <summary>
		/// Tutorial step 0. It shows a transparent grayImage and locks scrolling, says one line,
		/// then pans so firstStoreBuildingBtn sits under uiRootParent. The mask and hand are placed
		/// 120 units above the button, and its Canvas sortingOrder becomes 21 to sort above lower
		/// canvases. The coroutine ends without waiting for the tap.
		/// </summary>
		private IEnumerator StartStoryFirst() {
			grayImage.color = new Color (0f, 0f, 0f, 0f);
			grayImage.gameObject.SetActive (true);
			buildingScroll.enabled = false;

			ShowPlayerForDialog (true);
			yield return new WaitForSeconds (0.3f);

			TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, true);
			pTailDialog.transform.localPosition = new Vector3 (-330f, -270f, 0f);
			pTailDialog.showTip = true;
			pTailDialog.SetTextContent (GameLocalization.Get ("txt_tutorial_1_1_player"));
			yield return StartCoroutine (pTailDialog.ShowAutioCloseDialog ());

			HidePlayerForDialog (true);
			pTailDialog.DestoryUis ();

			yield return new WaitForSeconds (0.3f);
			float pPosX = uiRootParent.transform.position.x - firstStoreBuildingBtn.transform.position.x + mapBuildingParent.transform.position.x;
			LeanTween.moveX (mapBuildingParent, pPosX, 1f).setEase (LeanTweenType.easeOutQuad);
			yield return new WaitForSeconds (1f);

			grayImage.gameObject.SetActive (false);

			maskImage.SetActive (true);
			maskImage.transform.position = firstStoreBuildingBtn.transform.position;
			maskImage.transform.localPosition += new Vector3 (0f, 120f, 0f);
			maskImage.transform.localScale = Vector3.one * 1.4f;
			Canvas pCanvas = firstStoreBuildingBtn.GetComponent<Canvas> ();
			pCanvas.sortingOrder = 21;

			handTip.SetActive (true);
			handTip.transform.position = maskImage.transform.position;

			// The button's own click handling is switched off, so the lambda alone decides what
			// happens. It sets shop_1 with its recipe and enters the bakery scene.
			firstStoreBuildingBtn.handleClickEvent = false;
			firstStoreBuildingBtn.buildingClickEvent = (BakeryStore f) => {
				maskImage.SetActive (false);
				handTip.SetActive (false);
				GlobalData.m_CurBakeryStore = BakeryStore.shop_1;
				GlobalData.m_CurRecipeItemID = RecipeItemID.ChocolateBirthdayCake;
				GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Invite_Click;
				TallenorMainController.EnterScene (TallenorSceneID.Bakery_Common);
			};
		}

		/// <summary>
		/// Tutorial step 1: a right-side line, then a 1.5 s pan to tempPosTrans.x + 2780 with
		/// duBuildingBtn highlighted. handleClickEvent is not changed here, unlike StartStoryFirst,
		/// and the callback only hides overlays and logs.
		/// </summary>
		private IEnumerator StartStorySecond()
		{
            grayImage.color = new Color(0f, 0f, 0f, 0f);
			grayImage.gameObject.SetActive (true);
			buildingScroll.enabled = false;

			ShowPlayerForDialog (false);
			yield return new WaitForSeconds (0.3f);

			TallenorFlurry.LogEvent ("FirstTimeFlow_16_Invite_for_DU");

			TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, false);
			pTailDialog.transform.localPosition = new Vector3 (330f, -270f, 0f);
			pTailDialog.showTip = true;
			pTailDialog.SetTextContent (GameLocalization.Get ("txt_story_1_1_player"));
			yield return StartCoroutine (pTailDialog.ShowAutioCloseDialog ());

			HidePlayerForDialog (false);
			pTailDialog.DestoryUis ();

			yield return new WaitForSeconds (0.3f);
			LeanTween.moveLocalX (mapBuildingParent, tempPosTrans.transform.localPosition.x + 2780f, 1.5f).setEase (LeanTweenType.easeOutQuad);
			yield return new WaitForSeconds (1.5f);

			grayImage.gameObject.SetActive (false);
			maskImage.SetActive (true);
			maskImage.transform.position = duBuildingBtn.transform.position;
			maskImage.transform.localPosition += new Vector3 (30f, 120f, 0f);
			maskImage.transform.localScale = Vector3.one * 1.8f;

			handTip.SetActive (true);
			handTip.transform.position = maskImage.transform.position;

			Canvas pCanvas = duBuildingBtn.GetComponent<Canvas> ();
			pCanvas.sortingOrder = 21;

			duBuildingBtn.buildingClickEvent = (BakeryStore f) => {
				maskImage.SetActive (false);
				handTip.SetActive (false);
				TallenorFlurry.LogEvent ("FirstTimeFlow_17_Enter_DU");
			};
		}

		/// <summary>
		/// Tutorial step 2. It plays expTipParticle, highlights secondStoreBuildingBtn and polls a
		/// local flag each frame until it is tapped. After 1 s it sets guideIndex 3 and opens the
		/// lock popup, whose purchase leads to ShowUnlockBuildingEffect and then the guideIndex 3
		/// branch.
		/// </summary>
		private IEnumerator StartStoryThird()
		{
			grayImage.color = new Color(0f, 0f, 0f, 0f);
			grayImage.gameObject.SetActive (true);
			buildingScroll.enabled = false;

			ShowPlayerForDialog (true);
			yield return new WaitForSeconds (0.3f);

			TallenorFlurry.LogEvent ("FirstTimeFlow_20_Invite_for_New_Shop");

			TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, true);
			pTailDialog.transform.localPosition = new Vector3 (-330f, -270f, 0f);
			pTailDialog.showTip = true;
			pTailDialog.SetTextContent (GameLocalization.Get ("txt_story_2_1_player"));
			expTipParticle.Play ();
			yield return StartCoroutine (pTailDialog.ShowAutioCloseDialog ());

			HidePlayerForDialog (true);
			pTailDialog.DestoryUis ();

			yield return new WaitForSeconds (0.3f);
			float pPosX = uiRootParent.transform.position.x - secondStoreBuildingBtn.transform.position.x + mapBuildingParent.transform.position.x;
			LeanTween.moveX (mapBuildingParent, pPosX, 1f).setEase (LeanTweenType.easeOutQuad);
			yield return new WaitForSeconds (1f);

			grayImage.gameObject.SetActive (false);

			maskImage.SetActive (true);
			maskImage.transform.position = secondStoreBuildingBtn.transform.position;
			maskImage.transform.localPosition += new Vector3 (0f, 170f, 0f);
			maskImage.transform.localScale = Vector3.one * 1.8f;

			handTip.SetActive (true);
			handTip.transform.position = maskImage.transform.position;

			Canvas pCanvas = secondStoreBuildingBtn.GetComponent<Canvas> ();
			pCanvas.sortingOrder = 21;

			bool pIsBuildingClicked = false;
			secondStoreBuildingBtn.buildingClickEvent = (BakeryStore f) => { 
				maskImage.SetActive (false);
				handTip.SetActive (false);
				pIsBuildingClicked = true;
			};

			while (!pIsBuildingClicked) {
				yield return new WaitForEndOfFrame ();
			}
				
			yield return new WaitForSeconds (1f);
            buildingScroll.enabled = true;
            recordStateModel.guideIndex = 3;
			ShowBuildingLockPopup ();
			TallenorFlurry.LogEvent ("FirstTimeFlow_21_Open_New_Shop_PopUp");
		}

		/// <summary>
		/// guideIndex is set to 5 before the dialog, so the StartStorySix that follows, and later
		/// task-popup closes, see step 5.
		/// </summary>
		private IEnumerator StartStoryThirdAfterPurchase()
		{
			recordStateModel.guideIndex = 5;

			TallenorFlurry.LogEvent ("FirstTimeFlow_22_New_Shop_Purchased");

			ShowPlayerForDialog (true);
			yield return new WaitForSeconds (0.3f);

			TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, true);
			pTailDialog.transform.localPosition = new Vector3 (-330f, -270f, 0f);
			pTailDialog.showTip = true;
			pTailDialog.SetTextContent (GameLocalization.Get ("txt_story_2_4_player"));
			yield return StartCoroutine (pTailDialog.ShowAutioCloseDialog ());

			HidePlayerForDialog (true);
			pTailDialog.DestoryUis ();

			yield return new WaitForSeconds (0.3f);
		}

		/// <summary>
		/// Tutorial step 5. If there are no tasks it starts AddNewTask and waits a fixed 2 s rather
		/// than for completion. The dialog is started without waiting and closes itself through
		/// buttonClickedSignal. The task button is raised to sortingOrder 21, and its added click
		/// listener hides the overlays and restores order 8.
		/// </summary>
		private IEnumerator StartStorySix()
		{
			grayImage.color = new Color(0f, 0f, 0f, 0f);
			grayImage.gameObject.SetActive (true);

			curEventSystem.enabled = false;

			if (recordStateModel.GetRecordTaskDataList.Count < 1) {
				StartCoroutine (taskManager.AddNewTask ());
				yield return new WaitForSeconds (2f);
			}

			TallenorFlurry.LogEvent ("FirstTimeFlow_27_Tasks_Invite");

			ShowPlayerForDialog (false);
			yield return new WaitForSeconds (0.3f);

			TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, false);
			pTailDialog.transform.localPosition = new Vector3 (330f, -270f, 0f);
			pTailDialog.showTip = false;
			pTailDialog.SetTextContent (GameLocalization.Get ("txt_story_3_1_player"));
			pTailDialog.buttonClickedSignal.AddOnce ((f) => { 
				HidePlayerForDialog (false);
				pTailDialog.DestoryUis ();
			});
			yield return new WaitForEndOfFrame ();
			StartCoroutine (pTailDialog.ShowAutioCloseDialog ());

			yield return new WaitForSeconds (0.3f);
			Canvas pCanvas = taskManager.GetComponent<Canvas> ();
			pCanvas.sortingOrder = 21;
			Button pButton = taskManager.GetComponent<Button> ();
			maskImage.SetActive (true);
			maskImage.transform.position = taskManager.transform.position;
			maskImage.transform.localScale = Vector3.one;
			yield return new WaitForSeconds (0.1f);

			grayImage.gameObject.SetActive (false);
			handTip.SetActive (true);
			handTip.transform.position = maskImage.transform.position;
			UnityAction pAction = () => {
				handTip.SetActive (false);
				maskImage.SetActive (false);
				pCanvas.sortingOrder = 8;
				TallenorFlurry.LogEvent ("FirstTimeFlow_28_Open_Tasks_List");
			};
			pButton.onClick.AddListener (pAction);
			yield return new WaitForSeconds (0.3f);
			curEventSystem.enabled = true;
		}

		/// <summary>
		/// Tutorial step 6, like StartStorySix but for contestBtn. The dialog runs alongside, so
		/// the mask and hand appear while it is still open.
		/// </summary>
		private IEnumerator StartStorySeven()
		{
			grayImage.color = new Color(0f, 0f, 0f, 0f);
			grayImage.gameObject.SetActive (true);
			yield return new WaitForSeconds (0.1f);

			curEventSystem.enabled = false;

			TallenorFlurry.LogEvent ("FirstTimeFlow_32_Invite_for_Contest");

			ShowPlayerForDialog (false);
			yield return new WaitForSeconds (0.3f);

			TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, false);
			pTailDialog.transform.localPosition = new Vector3 (330f, -270f, 0f);
			pTailDialog.showTip = true;
			pTailDialog.SetTextContent (GameLocalization.Get ("txt_story_4_1_player"));
			pTailDialog.buttonClickedSignal.AddOnce ((f) => { 
				HidePlayerForDialog (false);
				pTailDialog.DestoryUis ();
			});
			StartCoroutine (pTailDialog.ShowAutioCloseDialog ());

			Canvas pCanvas = contestBtn.GetComponent<Canvas> ();
			pCanvas.sortingOrder = 21;
			Button pButton = contestBtn.GetComponent<Button> ();
			maskImage.SetActive (true);
			maskImage.transform.position = contestBtn.transform.position;
			maskImage.transform.localScale = Vector3.one;
			yield return new WaitForSeconds (0.1f);

			grayImage.gameObject.SetActive (false);
			handTip.SetActive (true);
			handTip.transform.position = maskImage.transform.position;
			UnityAction pAction = () => {
				handTip.SetActive (false);
				maskImage.SetActive (false);
				pCanvas.sortingOrder = 8;
				TallenorFlurry.LogEvent ("FirstTimeFlow_33_Enter_Contest");
			};
			pButton.onClick.AddListener (pAction);
			yield return new WaitForSeconds (0.3f);
			curEventSystem.enabled = true;
		}

		/// <summary>
		/// Runs after the tutorial and only once the cooldown in the static
		/// GameMapData.storyTimeCount has passed; Time.time keeps counting across scene loads.
		/// Arriving from Dressup or Contest restarts the 300 s cooldown and skips. Otherwise there
		/// is a coin flip between a story and contest line, and if the dialog button passes true,
		/// the game goes there.
		/// </summary>
		private IEnumerator CheckPostStory()
		{
			if (recordStateModel.isGuideOver == false || GameMapData.storyTimeCount > Time.time) {
				yield break;
			}

			if (recordStateModel.isGuideOver) {
				if (GlobalData.FrontSceneID == TallenorSceneID.Dressup || GlobalData.FrontSceneID == TallenorSceneID.Contest) {
					GameMapData.storyTimeCount = Time.time + 5 * 60f;
					yield break;
				}
			}

			GameMapData.storyTimeCount = Time.time + 5 * 60f;
			// Random.value lies in [0, 1], so this is true about half the time; Random.Range with
			// ints picks any index below Length.
			bool pGoDu = Random.value > 0.5f;
			string pContent = string.Empty;
			if (pGoDu) {
				string[] pAllText = {"txt_story_end_du_1", "txt_story_end_du_2"};
				pContent = GameLocalization.Get (pAllText[Random.Range(0, pAllText.Length)]);
			}
			else {
				string[] pAllText = {"txt_story_end_contest_1", "txt_story_end_contest_2", "txt_story_end_maker_1"};
				pContent = GameLocalization.Get (pAllText[Random.Range(0, pAllText.Length)]);
			}

			ShowPlayerForDialog (true);
			yield return new WaitForSeconds (0.3f);

			TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, true);
			pTailDialog.transform.localPosition = new Vector3 (-330f, -260f, 0f);
			pTailDialog.showTip = true;
			pTailDialog.SetTextContent (pContent);
			pTailDialog.EnableBtn ();

			bool pGoScene = false;
			// The signal's bool becomes the decision; if the dialog closes without a click,
			// pGoScene stays false and nothing happens.
			pTailDialog.buttonClickedSignal.AddOnce ((f) => { 
				pGoScene = f;
			});

			yield return StartCoroutine (pTailDialog.ShowAutioCloseDialog ());
			HidePlayerForDialog (true);
			pTailDialog.DestoryUis ();

			if (pGoScene) {
				if (pGoDu) {
					// Pans to the same spot as StartStorySecond, marks the invite in mapData, and
					// triggers duBuildingBtn's click with input off during the move.
					curEventSystem.enabled = false;
					LeanTween.moveLocalX (mapBuildingParent, tempPosTrans.transform.localPosition.x + 2780f, 1.5f).setEase (LeanTweenType.easeOutQuad);
					yield return new WaitForSeconds (1.5f);
					mapData.inveteButtonClicked = true;
					GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Invite_Click;
					duBuildingBtn.ClickBuildingUi ();
					curEventSystem.enabled = true;
				}
				else {
					GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Invite_Click;
					TallenorMainController.EnterScene (TallenorSceneID.Contest);
				}
			}
		}
	}
}
