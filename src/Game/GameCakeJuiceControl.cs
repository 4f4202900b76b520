/*
 * Runs the fruit-juice mixing step of a cake recipe, in an electric or a manual variant. A factory
 * loads the variant's prefab and attaches the scene's shared water effect. Awake raises the
 * juicer, and Start lowers it and then runs the chosen variant. Both variants open the lid, pour
 * the recipe's ingredients, move the camera, close the lid and create the progress bar. The
 * electric variant then runs on two switch taps and fixed timers. The manual variant advances the
 * water animation one frame per handle rotation until the progress bar reports finished. Both end
 * by showing the drink UI and destroying this object.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Game
{
	public class GameCakeJuiceControl : CCDragGameView
	{
		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal { get; set;}

		[SerializeField]
		private Animation m_Juicer;
		[SerializeField]
		private GameObject m_RotateFruitRoot;

		[SerializeField]
		private Transform m_SwitchTrans;
		[SerializeField]
		private GameCakeSwitchControl m_SwitchControl;
		private GameCakeJuiceWaterControl m_WaterControl;

		/// <summary>
		/// Loads the electric prefab and attaches the water effect. Unlike CreateManual, it calls
		/// neither SetType nor InitManaual.
		/// </summary>
		public static GameCakeJuiceControl CreateElectric()
		{
			GameCakeJuiceControl control = ZenmeNia.TallenorLoad.Instantiate<GameCakeJuiceControl> (
				         "cake_juice_electric",
				         null,
				         ZenmeNia.TallenorLoad.TransStayOption.Local);
			control.InitWater ();

			return control;
		}

		public static GameCakeJuiceControl CreateManual()
		{
			GameCakeJuiceControl control = ZenmeNia.TallenorLoad.Instantiate<GameCakeJuiceControl> (
				                               "cake_juice_manual",
				                               null,
				                               ZenmeNia.TallenorLoad.TransStayOption.Local);
			// The type must be set here, right after instantiation, because Start reads m_MakeType
			// later when the lowering tween completes. InitManaual already calls InitWater.
			control.SetType (CakeMakeType.Manual);
			control.InitManaual ();

			return control;
		}


		private CakeMakeType m_MakeType;

		private GameJuiceManaualControl m_ManaualRotate;

		private CCFrameAniamtion m_RotateAnimation;
		private List<GameObject> m_RotateList;
		private CakeStirrerProcess m_ProcessBar;

		private bool m_ManaualHideFruit;
		[SerializeField]
		private ParticleSystem m_CompleteParticle;

		protected override void AddListeners ()
		{
			base.AddListeners ();
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
		}

		protected override void Awake ()
		{
			base.Awake ();

			ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_FruitMix_In, false);
			// Starts the juicer 0.5 above its rest height, so that Start can tween it down to 0.
			this.m_Juicer.transform.SetLocal_Y (0.5f);
		}

		public void InitWater()
		{
			// Needs a GameCakeStepControl in the scene. The water effect belongs to that object
			// and is moved to this juicer's position.
			this.m_WaterControl = GameObject.FindObjectOfType<GameCakeStepControl> ().waterControl;
			this.m_WaterControl.transform.position = this.transform.position;
			this.m_WaterControl.InitColor ();
		}

		public void InitManaual()
		{
			this.InitWater ();
			this.m_ManaualRotate = this.GetComponentInChildren<GameJuiceManaualControl> ();
			this.m_ManaualRotate.onRotate = this.OnManaualRotate;
			this.m_WaterControl.InitManaual ();
		}

		public void SetType(CakeMakeType type)
		{
			this.m_MakeType = type;
		}

		protected override void Start ()
		{
			base.Start ();
			// The variant starts only after the 0.8-second drop has finished.
			LeanTween.moveLocalY (this.m_Juicer.gameObject, 0f, 0.8f).setOnComplete (()=>{
				this.Play(this.m_MakeType);
			});
		}
			

		public void Play(CakeMakeType type)
		{
			// Any type other than Electric runs the manual sequence.
			if (type == CakeMakeType.Electric) {
				this.StartCoroutine (this.PlayElectric ());
			} else {
				this.StartCoroutine (this.PlayManual ());
			}
		}

		private IEnumerator PlayElectric()
		{
			yield return this.InitPutFruit ();
			CCGuideManager guide = GameGenericSceneBase.Guide;
			// The first tap on the switch turns the juicer on. The rotation starts only after the
			// switch's on animation completes.
			guide.ShowTouch (
				CCTool.GetSceneToUIWorldPos (this.m_SwitchTrans.position),
				()=> {
					GameGenericSceneBase.Guide.Hide();
					ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_FlourMix_TurnOn, false);
					this.m_SwitchControl.PlayOn(()=>{
						this.StartCoroutine(this.PlayElectricRotate());
					});
				});
		}

		private IEnumerator PlayElectricRotate()
		{
			this.PlayRotateFruit ();
			this.m_WaterControl.transform.position = this.transform.position;
			this.m_WaterControl.gameObject.SetActive (true);
			ZenmeNia.TallenorAudio.PlayOnTarget (this.gameObject, TallenorAudioID.Cake_Juicer_002, true);
			this.m_Juicer.Play ("rotate_start");
			this.m_Juicer.PlayQueued ("rotate_loop");
			this.m_WaterControl.PlayRotate ();
			// Fills the progress bar from 0 to 1 over 4 seconds, matching the wait below.
			// m_ProcessBar exists at this point because InitPutFruit created it.
			LeanTween.value (this.gameObject, (float percent)=>m_ProcessBar.SetPercent(percent), 0f, 1f, 4f);
			yield return new WaitForSeconds (4f);
			this.m_CompleteParticle.Play ();
			ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_Item_Complete, false);
			yield return new WaitForSeconds (1f);
			CCGuideManager guide = GameGenericSceneBase.Guide;
			// The second tap turns the juicer off. It stops the looping juicer sound on this
			// object, then plays the end sequence once the switch's off animation has finished.
			guide.ShowTouch (
				CCTool.GetSceneToUIWorldPos (this.m_SwitchTrans.position),
				()=> {
					guide.Hide();
					ZenmeNia.TallenorAudio.StopOnTarget(this.gameObject);
					ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_FlourMix_TurnOff, false);
					this.m_SwitchControl.PlayOff(()=>{
						this.StartCoroutine(this.PlayRotateEnd());
					});
				});
		}

		private IEnumerator PlayRotateEnd()
		{
			this.m_Juicer.Play ("rotate_end");
			this.m_WaterControl.PlayRotateEnd ();
			ZenmeNia.TallenorAudio.PlayOnTarget (this.gameObject, TallenorAudioID.Cake_Juicer_003, false);
			// Allows 3 seconds for the rotate_end animation before the bar is hidden and the drink
			// UI appears.
			yield return new WaitForSeconds (3f);
			this.m_ProcessBar.Hide ();
			this.ShowGlassUI ();
		}

		private IEnumerator InitPutFruit()
		{
			yield return new WaitForSeconds (0.5f);
			ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_FruitMix_Open, false);
			// Each lid animation is waited on in turn, so the ingredients are poured only once the
			// lid is fully open.
			yield return this.m_Juicer.WaitForPlay ("open_01");
			yield return new WaitForSeconds (0.5f);

			yield return this.PlayBowl ();
			yield return CCAction.MoveGameobject (Camera.main.gameObject, new Vector3(-0.955f, 0.835f, -0.988f), new Vector3(5.51f, 180f, 0f), 0.3f);
			ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_FruitMix_Close, false);
			yield return this.m_Juicer.WaitForPlay ("close");
			// The progress bar is created only here. Both variants must therefore wait for
			// InitPutFruit before they touch m_ProcessBar.
			this.m_ProcessBar = CakeStirrerProcess.Create ();
			yield return new WaitForSeconds (0.2f);
		}

		private void PlayEnd()
		{
			this.m_FinishedSingal.Dispatch (CakeStep.Mix_Fruit);
			this.m_WaterControl.gameObject.SetActive (false);
		}


		private IEnumerator PlayManual()
		{
			yield return this.InitPutFruit ();
			// In manual mode the bar's own onFinished ends the step, and handle rotations feed it
			// through OnManaualRotate.
			this.m_ProcessBar.onFinished = this.OnManaualFinished;
			this.m_ManaualRotate.PlayInit ();
		}

		private void OnManaualRotate()
		{
			// Only on the first rotation: shows the water and spins the fruit away. The flag stops
			// this from repeating on later rotations.
			if (!this.m_ManaualHideFruit) {
				this.m_WaterControl.transform.position = this.transform.position;
				this.m_WaterControl.gameObject.SetActive (true);
				this.PlayRotateFruit ();
				this.m_ManaualHideFruit = true;
			}

			ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_FruitMix_Manual, false);
			// Each rotation advances the water animation by one frame, and the bar mirrors its
			// fraction. For example, frame 30 of 60 shows 0.5.
			this.m_WaterControl.PlayByFrame ();
			this.m_ProcessBar.SetPercent (this.m_WaterControl.GetPercent ());
		}

		private void OnManaualFinished()
		{
			this.m_WaterControl.PlayRotateEnd ();
			this.m_ManaualRotate.PlayEnd ();
			this.StartCoroutine (this.ManaualFinished ());
		}

		private IEnumerator ManaualFinished()
		{
			this.m_CompleteParticle.Play ();
			ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Cake_Item_Complete, false);
			// Together with the next line this waits 4 seconds before the bar hides and the drink
			// UI appears.
			yield return new WaitForSeconds (1f);
			yield return new WaitForSeconds (3f);
			this.m_ProcessBar.Hide ();
			this.m_ManaualRotate.PlayEnd ();
			this.ShowGlassUI ();
		}

		private void ShowGlassUI()
		{
			GameDrinkOverControl.Create ();

			// Scaling to the current scale changes nothing visible and serves as a 1-second delay.
			// After it, this object is destroyed and the shared water is hidden.
			LeanTween.scale(this.gameObject, this.transform.localScale, 1f).setOnComplete(()=>{
				GameObject.Destroy(this.gameObject);
				this.m_WaterControl.gameObject.SetActive(false);
			});
		}


		private IEnumerator PlayBowl()
		{
			GameGlobalData data = TallenorRoot.GetInstance<GameGlobalData> ();
			this.m_RotateList = new List<GameObject> ();
			// The current recipe's juice types decide what is poured. A null list pours nothing
			// and skips straight to the camera move.
			List<CakeJuiceType> juiceTypes = data.GetRecipeItemData (data.m_CurRecipeItemID).m_AddJuiceTypes;
			if (juiceTypes == null)
				yield break;

			// Ingredients are poured one at a time, in list order. Milk uses its own prefab, and
			// every other type uses a bowl created for that type.
			foreach (CakeJuiceType type in juiceTypes) {
				if (type == CakeJuiceType.Milk) {
					GameCakeJuiceMilk milk = GameCakeJuiceMilk.Create (this.transform);
					yield return milk.Play (this.m_RotateFruitRoot.transform);
				} else {
					GameCakeJuiceBowl bowl = GameCakeJuiceBowl.Create (type, this.transform);
					yield return bowl.Play (this.m_RotateFruitRoot.transform);
				}
			}
		}


		private void PlayRotateFruit()
		{
			// The fruit makes one turn and shrinks to half size over 0.5 seconds, and is hidden
			// when the shrink ends.
			LeanTween.rotateAround (this.m_RotateFruitRoot, Vector3.up, -360f, 0.5f);
			LeanTween.scale (this.m_RotateFruitRoot, Vector3.one * 0.5f, 0.5f).setOnComplete (() => {
				this.m_RotateFruitRoot.SetActive(false);
			});
		}

	}

}
