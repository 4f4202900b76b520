using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The base of the scene managers. Its Start sets the scene up (scene, characters, UI); the
	/// main controller tells it when loading is over and when the scene is left. It hears the
	/// scene's button clicks, its closed popups and the back key, and reports the scene's analytics.
	/// </summary>
	public class GameGenericSceneBase : GameView, IBackButtonListener
	{
		[Inject]
		public GameGlobalData GlobalData { get; set; }
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }
		[Inject]
		public TallenorGlobalRecordModel globalRecordModel { get; set; }
		[Inject]
		public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
		[Inject]
		public TallenorPopupClosedSignal popupClosedSignal { get; set; }
		[Inject]
		public IBackButtonService backButtonService { get; set; }
		[Inject]
		public TallenorRoleControl roleControl { get; set; }
		[Inject]
		public TallenorDialogManager tallenorDialogManager { get; set; }

		protected TallenorSceneID curSceneId;

		/// <summary>
		/// The player's avatar in this scene.
		/// </summary>
		protected TallenorRoleEntity m_CurRole;
		static CCGuideManager s_Guide;

		/// The hint layer that every scene and step shares, on the UI canvas. A step may destroy
		/// it; the next use makes a new one.
		public static CCGuideManager Guide
		{
			get
			{
				if (s_Guide == null)
				{
					Transform parent = TallenorMainController.Instance != null && TallenorMainController.Canvas_UI != null ? TallenorMainController.Canvas_UI.transform : null;
					s_Guide = CCGuideManager.Create(parent);
				}
				return s_Guide;
			}
		}

		protected override void OnRegister()
		{
			curSceneId = GlobalData.CurSceneID;
			base.OnRegister();
			backButtonService.AddListener(this);
		}

		protected override void OnUnRegister()
		{
			backButtonService.RemoveListener(this);
			base.OnUnRegister();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			uiButtonClickSignal.AddListener(OnUIButtonClick);
			popupClosedSignal.AddListener(OnPopupClose);
		}

		protected override void RemoveListeners()
		{
			uiButtonClickSignal.RemoveListener(OnUIButtonClick);
			popupClosedSignal.RemoveListener(OnPopupClose);
			base.RemoveListeners();
		}

		protected override void Start()
		{
			base.Start();
			initScene();
			initCharacter();
			initUI();
		}

		protected virtual void initScene()
		{
		}

		protected virtual void initCharacter()
		{
			m_CurRole = roleControl.CurRole;
		}

		protected virtual void initUI()
		{
		}

		/// <summary>
		/// Called by the main controller once the scene has started.
		/// </summary>
		public void LoadingFinished()
		{
			OnLoadingFinished();
		}

		/// <summary>
		/// Called by the main controller when the scene is left.
		/// </summary>
		public void LeaveScene()
		{
			PlayEnd();
		}

		protected virtual void OnLoadingFinished()
		{
			SendSceneEntry();
			SceneEntryEvent();
			StartSceneDuration();
		}

		protected virtual void PlayEnd()
		{
			EndSceneDuration();
		}

		protected virtual void OnPopupClose(string key)
		{
		}

		void OnUIButtonClick(TallenorUINormalButton button)
		{
			if (button.ButtonID != TallenorUIButtonID.None)
			{
				OnButtonClickWithButtonId(button, button.ButtonID);
			}
			OnButtonClickWithButtonName(button, button.ButtonKey);
		}

		protected virtual void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonID)
		{
			if (buttonID == TallenorUIButtonID.Common_Back)
			{
				OnBackButtonClick();
			}
		}

		protected virtual void OnButtonClickWithButtonName(TallenorUINormalButton button, string pButtonName)
		{
		}

		/// <summary>
		/// The scene's back button: back to the map, or nothing on the map itself.
		/// </summary>
		protected virtual void OnBackButtonClick()
		{
			if (curSceneId != TallenorSceneID.Map)
			{
				TallenorMainController.EnterScene(TallenorSceneID.Map);
			}
		}

		public bool HandleBackButtonPress()
		{
			return OnBackButtonPress();
		}

		protected virtual bool OnBackButtonPress()
		{
			OnBackButtonClick();
			return true;
		}

		void OnApplicationQuit()
		{
			SendAppClosed();
		}

		protected virtual void StartSceneDuration()
		{
			GameFlurry.Instance.StartEventDuration(GameFlurry.GetSceneFlurryName(curSceneId));
		}

		protected virtual void EndSceneDuration()
		{
			GameFlurry.Instance.EndEventDuration(GameFlurry.GetSceneFlurryName(curSceneId));
		}

		protected virtual void SceneEntryEvent()
		{
			GameFlurry.Instance.SceneEntryEvent(GameFlurry.GetSceneFlurryName(curSceneId));
		}

		protected virtual void SendSceneEntry()
		{
			GameFlurry.Instance.SendSceneEntry(GameFlurry.GetSceneFlurryName(curSceneId));
		}

		protected virtual void SendAppClosed()
		{
			GameFlurry.Instance.SendAppCloseEvent(GameFlurry.GetSceneFlurryName(curSceneId));
		}
	}
}
