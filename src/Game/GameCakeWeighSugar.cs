/*
 * Runs a weighing step for sugar, cocoa or baking powder. Holding a finger on the collider tilts
 * m_RotateRoot toward m_MaxAngel; once fully tilted, each frame pours, advancing the frame
 * animation and the 0–40 readout. Lifting any finger stops pouring, and Update tilts the root back
 * toward 0. Input signals are subscribed only after InitScene's intro. When the animation reaches
 * 100%, PlayEnd unsubscribes, plays the completion effects, dispatches the step and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TabTale;
using ZenmeNia;

namespace Game
{
	public class GameCakeWeighSugar : GameView
	{
		float m_CurAngel;
		bool m_InDown;
		bool m_InUp;

		bool m_InInit;

		[SerializeField] GameObject m_MoveRoot;
		[SerializeField] GameObject m_RotateRoot;
		[SerializeField] CCFrameAniamtion m_FrameAnimation;
		[SerializeField] Text m_Text;

		[SerializeField] Collider m_Collider;

		[SerializeField] ParticleSystem m_Particle;
		[SerializeField] Transform m_GuideTrans;

		[SerializeField] float m_MaxAngel = -100;
		[HideInInspector]
		public CakeStep m_CakeStep;

		Vector3 m_StartPos;
		private float speed = -3f;

		[Inject]
		public DownEventSignal m_DownSingal { get; set; }

		[Inject]
		public UpEventSignal m_UpSingal { get; set; }

		[Inject]
		public CakeStepFinishedSingal m_FinishedSinal { get; set; }

		/// <summary>
		/// Returns null for any other step; m_CakeStep is set before Start runs.
		/// </summary>
		public static GameCakeWeighSugar Create( CakeStep step, GameCakeStepControl cakeStepControl )
		{
			GameCakeWeighSugar control = null;
			if( step == CakeStep.Sugar_Weight )
			{
				control = ZenmeNia.TallenorLoad.Instantiate<GameCakeWeighSugar>( "sugar_weigh", cakeStepControl.transform, ZenmeNia.TallenorLoad.TransStayOption.Local );
			}
			else if( step == CakeStep.Cocoa_Weight )
			{
				control = ZenmeNia.TallenorLoad.Instantiate<GameCakeWeighSugar>( "cocoa_weigh", cakeStepControl.transform, ZenmeNia.TallenorLoad.TransStayOption.Local );
			}
			else if( step == CakeStep.BakingPowder_Weight )
			{
				control = ZenmeNia.TallenorLoad.Instantiate<GameCakeWeighSugar>( "bakery_weigh", cakeStepControl.transform, ZenmeNia.TallenorLoad.TransStayOption.Local );
			}
			if( control != null )
			{
				control.m_CakeStep = step;
			}
			return control;
		}

		protected override void AddListeners()
		{
			base.AddListeners();
		}

		/// <summary>
		/// The down and up handlers are added in InitScene rather than AddListeners, so they are
		/// removed here alongside the base listeners.
		/// </summary>
		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			m_DownSingal.RemoveListener( OnDownEvent );
			m_UpSingal.RemoveListener( OnUpEvent );
		}

		protected override void Awake()
		{
			base.Awake();
			// Both roots are hidden and pushed off their rest positions so InitScene can tween
			// them in; m_StartPos keeps the rotate root's rest position.
			m_StartPos = m_RotateRoot.transform.localPosition;
			m_RotateRoot.gameObject.SetActive( false );
			m_RotateRoot.transform.SetLocal_Y( 0.4f );

			m_MoveRoot.SetActive( false );
			m_MoveRoot.transform.SetLocal_Z( 0.3f );

			m_InInit = true;
		}

		protected override void Start()
		{
			base.Start();
			m_FrameAnimation.Init( null, 3 );
			StartCoroutine( InitScene() );
		}

		IEnumerator InitScene()
		{
			yield return CCAction.MoveGameobject( Camera.main.gameObject, new Vector3( -1.65f, 1.005f, -1.216f ), new Vector3( 28.43f, 180f, 0 ), 1, LeanTweenType.linear );
			m_MoveRoot.SetActive( true );
			LeanTween.moveLocal( m_MoveRoot, Vector3.zero, 0.8f );
			yield return new WaitForSeconds( 1f );
			m_RotateRoot.SetActive( true );
			LeanTween.moveLocal( m_RotateRoot, m_StartPos, 0.8f ).setEase( LeanTweenType.easeInQuad );
			yield return new WaitForSeconds( 0.8f );

			m_DownSingal.AddListener( OnDownEvent );
			m_UpSingal.AddListener( OnUpEvent );

			GameGenericSceneBase.Guide.ShowHandClick( m_GuideTrans.position.GetSceneToUIWorldPos() );
			m_InInit = false;
		}


		protected void OnDownEvent( FingerDownEvent down )
		{
			// Tilting starts only when IsTouchCollider reports a hit on m_Collider; a press
			// elsewhere leaves the state unchanged.
			if( m_Collider.IsTouchCollider( Camera.main ) )
			{
				m_InDown = true;
				m_InUp = false;
				GameGenericSceneBase.Guide.Hide();
			}
		}

		/// <summary>
		/// Reacts to any finger up, even one that never hit the collider, and PlayEnd also calls it
		/// with null.
		/// </summary>
		protected void OnUpEvent( FingerUpEvent up )
		{
			m_InDown = false;
			m_InUp = true;
			m_Particle.Stop();
			ZenmeNia.TallenorAudio.StopOnTarget( gameObject );
		}

		void Update()
		{
			if( m_InDown )
			{
				if( m_CurAngel > m_MaxAngel )
				{
					// Tilts -6 degrees per frame, shortening the last step to land exactly on
					// m_MaxAngel; for example, from -96 the step becomes -4.
					float angel = -6f;
					if( m_CurAngel + angel < m_MaxAngel )
					{
						angel = m_MaxAngel - m_CurAngel;
					}
					m_CurAngel += angel;
					m_RotateRoot.transform.Rotate( Vector3.forward, angel );
				}
				else
				{
					if( !m_Particle.isPlaying )
					{
						ZenmeNia.TallenorAudio.PlayOnTarget( gameObject, TallenorAudioID.Cake_Weight_Pour, true );
						m_Particle.Play();
					}
					// Pouring advances one animation frame per Update while held; the percent
					// times 40, truncated to an int, is shown as the weight.
					m_FrameAnimation.PlayByFrame();
					float percent = m_FrameAnimation.GetPercent();
					m_Text.text = ( ( int )( percent * 40 ) ).ToString();

					// Reached only while m_InDown is set; PlayEnd's OnUpEvent call clears it, so
					// the coroutine starts once.
					if( percent == 1 )
					{
						StartCoroutine( PlayEnd() );
					}
				}
			}
			else if( m_InUp )
			{
				if( m_CurAngel < 0 )
				{
					// Returns at 8 degrees per frame, with the last step trimmed to reach 0: from
					// -100, twelve steps reach -4 and a thirteenth step of 4 ends it.
					float angel = 8f;
					if( m_CurAngel + angel > 0 )
					{
						angel = 0 - m_CurAngel;
					}
					m_CurAngel += angel;
					m_RotateRoot.transform.Rotate( Vector3.forward, angel );
				}
				else
				{
					m_InUp = false;
				}
			}
		}

		private IEnumerator PlayEnd()
		{
			// Switches Update into the tilt-back branch and stops the pour effects before
			// unsubscribing, so the container returns upright during the closing waits.
			OnUpEvent( null );
			RemoveListeners();
			m_CompleteParticle.Play();
			ZenmeNia.TallenorAudio.PlaySound( TallenorAudioID.Cake_Item_Complete, false );
			yield return new WaitForSeconds( 1f );

			m_FinishedSinal.Dispatch( m_CakeStep );
			yield return new WaitForSeconds( 1f );
			Destroy( gameObject );
		}

		[SerializeField] ParticleSystem m_CompleteParticle;
	}
}
