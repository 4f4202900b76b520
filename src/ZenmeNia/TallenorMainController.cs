using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The object of scene 1 that runs the game: it sets up the game's context, holds the cameras
	/// and the UI canvas, switches scenes with their modules, and shows popups.
	/// </summary>
	public class TallenorMainController : MonoBehaviour
	{
		public static TallenorMainController Instance { get; private set; }

		[SerializeField]
		Camera m_MainCamera;
		[SerializeField]
		Camera m_UICamera;
		[SerializeField]
		Canvas m_CanvasUI;
		[SerializeField]
		TallenorSceneID m_FirstScene = TallenorSceneID.Map;

		public static Camera MainCamera { get { return Instance.m_MainCamera; } }
		public static Camera UICamera { get { return Instance.m_UICamera; } }
		public static Canvas Canvas_UI { get { return Instance.m_CanvasUI; } }
		public static TallenorPluginManager PluginManager { get; private set; }
		public static TallenorAdsControl AdsControl { get; private set; }

		/// <summary>
		/// Hands the finger events on to the game as the down, drag and up signals.
		/// </summary>
		public static TallenorFingerControl FingerControl { get; private set; }

		/// <summary>
		/// The running scene switch; null when no switch is under way.
		/// </summary>
		public static Coroutine sceneSwitchControl { get; private set; }

		public static bool isPopupShowing
		{
			get { return Instance != null && Instance.m_OpenPopups.Count > 0; }
		}

		/// <summary>
		/// Whether the player's touches reach the game.
		/// </summary>
		public bool TouchEnable { get; set; }

		readonly List<string> m_OpenPopups = new List<string>();
		readonly List<AppModalView> m_OpenPopupViews = new List<AppModalView>();
		TallenorSceneModuleBase m_CurModule;
		GameGenericSceneBase m_CurScene;
		float m_PlaySeconds;

		void Awake()
		{
			Instance = this;
			TouchEnable = true;
			DontDestroyOnLoad(gameObject);
			if (GetComponent<TallenorRoot>() == null)
			{
				gameObject.AddComponent<TallenorRoot>();
			}
			PluginManager = gameObject.AddComponent<TallenorPluginManager>();
			AdsControl = gameObject.AddComponent<TallenorAdsControl>();
			FingerControl = gameObject.AddComponent<TallenorFingerControl>();
		}

		void Start()
		{
			// Each start of the game is one session.
			TallenorRoot.GetInstance<TallenorGlobalRecordModel>().SessionNumber++;
			EnterScene(m_FirstScene);
		}

		/// <summary>
		/// Adds the play time to the record in whole seconds, the unit the analytics events report.
		/// </summary>
		void Update()
		{
			m_PlaySeconds += Time.unscaledDeltaTime;
			if (m_PlaySeconds >= 1f)
			{
				m_PlaySeconds -= 1f;
				TallenorRoot.GetInstance<TallenorGlobalRecordModel>().GameDuration++;
			}
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
				sceneSwitchControl = null;
			}
		}

		/// <summary>
		/// Leaves the current scene and its module and enters the given one. The switch finishes
		/// on a later frame, when the new scene has started; its OnLoadingFinished runs then.
		/// </summary>
		public static void EnterScene(TallenorSceneID sceneId)
		{
			if (sceneSwitchControl != null)
			{
				return;
			}
			sceneSwitchControl = Instance.StartCoroutine(Instance.SwitchScene(sceneId));
		}

		IEnumerator SwitchScene(TallenorSceneID sceneId)
		{
			TouchEnable = false;
			if (m_CurScene != null)
			{
				m_CurScene.LeaveScene();
			}
			if (m_CurModule != null)
			{
				m_CurModule.Leave();
			}
			// The popups of the scene left go with it.
			foreach (AppModalView view in m_OpenPopupViews)
			{
				if (view != null)
				{
					Destroy(view.gameObject);
				}
			}
			m_OpenPopupViews.Clear();
			m_OpenPopups.Clear();

			GameGlobalData globalData = TallenorRoot.GetInstance<GameGlobalData>();
			globalData.FrontSceneID = globalData.CurSceneID;
			globalData.CurSceneID = sceneId;
			Debug.Log("enter scene " + sceneId);

			m_CurModule = CreateModule(sceneId);
			m_CurModule.Enter();
			SceneManager.LoadScene(sceneId.ToString());
			yield return null;

			m_CurScene = FindObjectOfType<GameGenericSceneBase>();
			sceneSwitchControl = null;
			TouchEnable = true;
			if (m_CurScene != null)
			{
				m_CurScene.LoadingFinished();
			}
		}

		static TallenorSceneModuleBase CreateModule(TallenorSceneID sceneId)
		{
			switch (sceneId)
			{
				case TallenorSceneID.Contest:
					return new ContestSceneModule();
				case TallenorSceneID.Map:
					return new MapSceneModule();
				case TallenorSceneID.Bakery_Common:
					return new BakerySceneModule();
				default:
					return new TallenorSceneModuleBase();
			}
		}

		public const string MainStorePopupName = "MainStorePopup";
		public const string MiniStorePopupName = "MiniStorePopup";

		/// <summary>
		/// Opens the main store, its content growing out of the given world position (the store
		/// button). Only one store is open at a time.
		/// </summary>
		public void ShowMainStorePopup(Vector3 fromPos)
		{
			if (m_CanvasUI.GetComponentInChildren<TallenorStorePopupBase>() != null)
			{
				return;
			}
			ShowPopup(MainStorePopupName);
			TallenorMainStorePopManager store = m_CanvasUI.GetComponentInChildren<TallenorMainStorePopManager>();
			if (store != null)
			{
				store.ShowFrom(fromPos);
			}
		}

		/// <summary>
		/// Opens the mini store offering one product. Only one store is open at a time.
		/// </summary>
		public void ShowMiniStorePopup(TallenorStoreID storeId, TallenorMiniStoreOpenType openType)
		{
			if (m_CanvasUI.GetComponentInChildren<TallenorStorePopupBase>() != null)
			{
				return;
			}
			ShowPopup(MiniStorePopupName);
			MiniStoreManager store = m_CanvasUI.GetComponentInChildren<MiniStoreManager>();
			if (store != null)
			{
				store.Init(storeId, openType);
			}
		}

		public static void ShowPopup(string popupName)
		{
			ShowPopup(popupName, IModalMaskType.Masked, TallenorAudioID.None);
		}

		/// <summary>
		/// Opens the popup prefab of this name under the UI canvas. When it closes, its name reaches
		/// the scene as the popup's key.
		/// </summary>
		public static void ShowPopup(string popupName, IModalMaskType maskType, TallenorAudioID audioId)
		{
			GameObject popup = TallenorLoad.Instantiate(popupName, Canvas_UI.transform, TallenorLoad.TransStayOption.Local);
			if (popup == null)
			{
				return;
			}
			TallenorAudio.PlaySound(audioId);
			AppModalView modalView = popup.GetComponent<AppModalView>();
			if (modalView == null)
			{
				modalView = popup.AddComponent<AppModalView>();
			}
			Instance.m_OpenPopups.Add(popupName);
			Instance.m_OpenPopupViews.Add(modalView);
			modalView.Closed += () =>
			{
				Instance.m_OpenPopups.Remove(popupName);
				Instance.m_OpenPopupViews.Remove(modalView);
				TallenorRoot.GetInstance<TallenorPopupClosedSignal>().Dispatch(popupName);
			};
		}
	}
}
