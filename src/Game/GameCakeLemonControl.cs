/*
 * Runs the lemon or carrot zest step. Create picks the prefab for the step, and Start launches
 * MoveCamera, which moves the camera, slides the tool in, builds the progress bar and drag guide,
 * then lets drags through. Each drag update goes to MoveLemon, which maps screen x to the item's
 * local x. MoveLemon also scrubs the animation clip, lowers the item and fills the progress bar in
 * equal steps. When progress reaches 1, PlayEnd hides the tool, plays the completion effects,
 * dispatches the finished signal with the step and destroys the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Game
{
	public class GameCakeLemonControl : CCDragGameView
	{
		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal { get; set; }

		/// <summary>
		/// Returns null for any step other than Lemon_Zest or Carrot_Zest. m_CakeStep is assigned
		/// after Instantiate but before Start runs, so Start sees it when choosing the carrot
		/// offset.
		/// </summary>
		public static GameCakeLemonControl Create( CakeStep step, GameCakeStepControl cakeStepControl )
		{
			GameCakeLemonControl control = null;
			if( step == CakeStep.Lemon_Zest )
			{
				control = ZenmeNia.TallenorLoad.Instantiate<GameCakeLemonControl>( "lemon_zest", cakeStepControl.transform, ZenmeNia.TallenorLoad.TransStayOption.Local );
			}
			else if( step == CakeStep.Carrot_Zest )
			{
				control = ZenmeNia.TallenorLoad.Instantiate<GameCakeLemonControl>( "Carrot_zest", cakeStepControl.transform, ZenmeNia.TallenorLoad.TransStayOption.Local );
			}
			if( control != null )
			{
				control.m_CakeStep = step;
			}
			return control;
		}

		private const int m_LoopCount = 20;
		private const float m_MaxCutOffset = -0.01f;
		/// <summary>
		/// Not const because Start narrows it to -0.03 for Carrot_Zest; it is the local x the item
		/// reaches at the right edge of the drag range.
		/// </summary>
		private float m_MaxMoveOffset = -0.05f;
		private const float m_MoveStartPos = 0f;
		private const int m_MaxFrame = 200;

		[SerializeField] GameObject m_Lemon;
		[SerializeField] GameObject m_MoveRoot;

		[SerializeField] Transform m_EdgeLeft;
		[SerializeField] Transform m_EdgeRight;
		[SerializeField] Transform m_GuideTrans;

		[SerializeField] Animation mLemonAni;
		[SerializeField] ParticleSystem m_Particle;

		CakeStirrerProcess m_Processbar;
		CakeGuide m_Guide;

		bool m_InInit;

		float m_Left;
		float m_Right;

		float m_LastPosition;

		float m_MoveLength = 0.0f;
		Vector3 m_StartPos;

		[HideInInspector]
		public CakeStep m_CakeStep;

		float m_Anilength;

		int m_StopCount;

		bool m_InPlaySound;

		[SerializeField] ParticleSystem m_CompleteParticle;

		protected override void Awake()
		{
			base.Awake();
			// Hidden and lifted to Y 0.95 so MoveCamera can later show it and tween it down to the
			// saved m_StartPos.
			m_MoveRoot.gameObject.SetActive( false );
			m_StartPos = m_MoveRoot.transform.localPosition;
			m_MoveRoot.transform.Set_Y( 0.95f );
		}

		protected override void Start()
		{
			base.Start();

			m_Anilength = mLemonAni.clip.length;

			if( m_CakeStep == CakeStep.Carrot_Zest )
			{
				m_MaxMoveOffset = -0.03f;
			}
			StartCoroutine( MoveCamera() );
		}

		IEnumerator MoveCamera()
		{
			m_InInit = true;
			yield return CCAction.MoveGameobject( Camera.main.gameObject, new Vector3( -1.649f, 0.902f, -1.381f ), new Vector3( 31.5123f, 180f, 0 ), 1, LeanTweenType.linear );
			m_MoveRoot.SetActive( true );
			LeanTween.moveLocal( m_MoveRoot.gameObject, m_StartPos, 0.5f ).setEase( LeanTweenType.easeInQuad );
			yield return new WaitForSeconds( 0.5f );

			m_Processbar = CakeStirrerProcess.Create();

			// No yield follows before the coroutine ends, so m_Guide exists before the first drag
			// that OnDrag lets through.
			m_InInit = false;

			// Screen-space x of the two edge markers bounds the drag; it is read after the camera
			// move so it matches the final view.
			m_Left = Camera.main.WorldToScreenPoint( m_EdgeLeft.position ).x;
			m_Right = Camera.main.WorldToScreenPoint( m_EdgeRight.position ).x;

			m_LastPosition = m_Lemon.transform.localPosition.x;

			m_Guide = CakeGuide.Create( null );
			m_Guide.ShowShakeDragGuide( m_GuideTrans.position.GetSceneToUIWorldPos(), m_EdgeRight.position.GetSceneToUIWorldPos(), m_EdgeLeft.position.GetSceneToUIWorldPos() );
		}

		protected override void OnDrag( DragGesture pDragGesture )
		{
			if( m_InInit )
			{
				return;
			}
			switch( pDragGesture.Phase )
			{
			case ContinuousGesturePhase.Started :
				m_StopCount = 0;
				m_Guide.SetDragPress( true );
				m_Guide.SetLoopEnable( false );
				break;
			case ContinuousGesturePhase.Updated :
				{
					MoveLemon( pDragGesture.Position.x );
				}
				break;
			case ContinuousGesturePhase.Finished :
				ZenmeNia.TallenorAudio.StopOnTarget( gameObject );
				m_Particle.Stop();
				m_Guide.SetDragPress( false );
				m_Guide.SetLoopEnable( true );
				break;
			}
		}

		void MoveLemon( float screen_x )
		{
			screen_x = Mathf.Clamp( screen_x, m_Left, m_Right );
			// Linear map of the clamped screen x: at m_Left x is 0, at m_Right x is
			// m_MaxMoveOffset; halfway gives -0.025 for lemon or -0.015 for carrot.
			float x = m_MoveStartPos + m_MaxMoveOffset * ( ( screen_x - m_Left ) / ( m_Right - m_Left ) );
			// An update that leaves x unchanged counts as a pause; more than 10 in a row stop the
			// particle and sound, which restart on the next real move.
			if( m_LastPosition == x )
			{
				m_StopCount++;
				if( m_StopCount > 10 && m_Particle.isPlaying )
				{
					ZenmeNia.TallenorAudio.StopOnTarget( gameObject );
					m_Particle.Stop();
				}
				return;
			}
			m_Guide.AddGuideFrame();
			m_StopCount = 0;
			if( !m_Particle.isPlaying )
			{
				m_Particle.Play();
				ZenmeNia.TallenorAudio.PlayOnTarget( gameObject, TallenorAudioID.Cake_Mongo_Zest, true );
			}

			m_LastPosition = x;
			m_Lemon.transform.SetLocal_X( x );

			// Each moved update adds 0.005, so about 200 moves finish the step; Clamp01 pins the
			// value at exactly 1, which the equality test below depends on.
			m_MoveLength = Mathf.Clamp01( m_MoveLength + 0.005f );
			// The m_MaxFrame terms cancel, so this is m_MoveLength times the clip length; for
			// example, 0.5 of a 2 s clip samples at 1 s.
			float frame = m_MaxFrame * m_MoveLength / m_MaxFrame * m_Anilength;

			mLemonAni.clip.SampleAnimation( mLemonAni.gameObject, frame );

			m_Lemon.transform.SetLocal_X( x );
			// Lowers the item toward m_MaxCutOffset (-0.01) as progress grows.
			m_Lemon.transform.SetLocal_Y( m_MoveLength * m_MaxCutOffset );
			m_Processbar.AddPersent( 0.005f );

			if( m_MoveLength == 1 )
			{
				StartCoroutine( PlayEnd() );
			}
		}

		IEnumerator PlayEnd()
		{
			Destroy( m_Guide.gameObject );
			ZenmeNia.TallenorAudio.StopOnTarget( gameObject );
			m_Particle.Stop();

			RemoveListeners();

			CCAction.MoveLocal( m_MoveRoot, new Vector3( -0.27f, 0.27f, 0 ), 0.3f, LeanTweenType.linear );
			yield return new WaitForSeconds( 0.3f );
			m_MoveRoot.gameObject.SetActive( false );

			yield return new WaitForSeconds( 1f );

			m_Processbar.Hide();

			m_CompleteParticle.Play();
			ZenmeNia.TallenorAudio.PlaySound( TallenorAudioID.Cake_Item_Complete, false );
			yield return new WaitForSeconds( 1f );
			// The signal goes out only after the tool has left and the effects have played, and
			// the object is destroyed one second later.
			m_FinishedSingal.Dispatch( m_CakeStep );

			yield return new WaitForSeconds( 1f );
			Destroy( gameObject );
		}
	}
}
