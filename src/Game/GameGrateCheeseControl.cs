/*
 * Runs the cheese grating step in the same pattern as the zest control, but driven by a frame
 * animation. After MoveCamera brings the camera and grater into place, each drag update maps
 * screen x to the moving object's local x. When x changes, m_GrateAnimation advances one frame.
 * The animation's percent sets the progress bar and the object's depth. At 100%, PlayEnd removes
 * the guide and input, plays the completion effects and dispatches CakeStep.Cheese_Grate before
 * destroying itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Game
{
	public class GameGrateCheeseControl : CCDragGameView
	{
		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal { get; set; }

		public static GameGrateCheeseControl Create( )
		{
			// Instantiated with no parent, unlike the zest and weigh controls, which attach to the
			// step control.
			return ZenmeNia.TallenorLoad.Instantiate<GameGrateCheeseControl>( "cake_cheese_grate", null, ZenmeNia.TallenorLoad.TransStayOption.Local );
		}

		private const int m_LoopCount = 20;
		private const float m_MaxCutOffset = -0.015f;
		private const float m_MaxMoveOffset = -0.05f;
		private const float m_MoveStartPos = 0.03f;

		[SerializeField] GameObject m_MoveObj;
		[SerializeField] GameObject m_MoveRoot;
		[SerializeField] CCFrameAniamtion m_GrateAnimation;
		[SerializeField] Transform m_EdgeLeft;
		[SerializeField] Transform m_EdgeRight;
		[SerializeField] Transform m_GuideTrans;
		[SerializeField] ParticleSystem m_Particle;

		CakeStirrerProcess m_Processbar;
		CakeGuide m_Guide;

		bool m_InInit;

		float m_Left;
		float m_Right;

		float m_LastPosition;

		float m_MoveLength = 0.0f;
		Vector3 m_StartPos;
		int m_StopCount;
		[SerializeField] ParticleSystem m_CompleteParticle;

		protected override void Awake()
		{
			base.Awake();
			// Hidden and lifted to Y 0.95 until MoveCamera tweens it back to m_StartPos.
			m_MoveRoot.gameObject.SetActive( false );
			m_StartPos = m_MoveRoot.transform.localPosition;
			m_MoveRoot.transform.Set_Y( 0.95f );
		}

		protected override void Start()
		{
			base.Start();
			m_GrateAnimation.Init( null, 1 );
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

			// Input opens here, and the guide is created before the coroutine yields again, so no
			// drag reaches the guide calls in OnDrag before m_Guide exists.
			m_InInit = false;

			m_Left = Camera.main.WorldToScreenPoint( m_EdgeLeft.position ).x;
			m_Right = Camera.main.WorldToScreenPoint( m_EdgeRight.position ).x;

			m_LastPosition = m_MoveObj.transform.localPosition.x;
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
			// Maps the clamped screen x linearly from m_MoveStartPos (0.03) at the left edge to
			// 0.03 - 0.05 = -0.02 at the right; halfway gives 0.005.
			float x = m_MoveStartPos + m_MaxMoveOffset * ( ( screen_x - m_Left ) / ( m_Right - m_Left ) );
			// More than 10 consecutive unchanged updates during a drag stop the particle and
			// sound.
			if( m_LastPosition == x )
			{
				m_StopCount++;
				if( m_StopCount > 10 && m_Particle.isPlaying )
				{
					m_Particle.Stop();
					ZenmeNia.TallenorAudio.StopOnTarget( gameObject );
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
			m_MoveObj.transform.SetLocal_X( x );
			// Progress comes from the frame animation, one frame per moved update, so its percent
			// sets the bar as an absolute value rather than adding to it.
			m_GrateAnimation.PlayByFrame();
			float percent = m_GrateAnimation.GetPercent();
			m_Processbar.SetPercent( percent );
			m_MoveObj.transform.SetLocal_X( x );
			// Depth goes from -0.015 at 0% to -0.03 at 100%; for example, -0.0225 halfway.
			m_MoveObj.transform.SetLocal_Y( m_MaxCutOffset + percent * m_MaxCutOffset );

			// Ends the step only when GetPercent returns exactly 1.
			if( percent == 1 )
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

			// Dispatched after the tool leaves and the effects play, one second before the object
			// is destroyed.
			m_FinishedSingal.Dispatch( CakeStep.Cheese_Grate );
			yield return new WaitForSeconds( 1f );

			Destroy( gameObject );
		}
	}
}
