/*
 * Runs the salt step. After a camera move and the "in" animation, each drag update that actually
 * moves advances the "play" clip by one sampled frame. A guide coroutine shows the rotate hint
 * again after three idle seconds, and the hint is dismissed after 20 shaking updates. When the
 * frame count passes the clip's frame total, DragEnd detaches input, plays "out", dispatches
 * CakeStep.Salt and destroys the object.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
	public class GameCakeSaltControl : CCDragGameView
	{
		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal { get; set; }

		public static GameCakeSaltControl Create( Transform parent )
		{
			return ZenmeNia.TallenorLoad.Instantiate<GameCakeSaltControl>( "cake_salt", parent, ZenmeNia.TallenorLoad.TransStayOption.Non );
		}

		Animation m_Animation;
		AnimationClip m_ShakeClip;

		bool m_InInit;

		CakeGuide m_Guide;

		int m_Frame;
		int m_MaxFrame;

		float m_Anilength;

		protected override void Start()
		{
			base.Start();
			m_Animation = GetComponentInChildren<Animation>();
			m_ShakeClip = m_Animation.GetClip( "play" );

			m_Anilength = m_ShakeClip.length;
			// Frame total at 30 per second; for example, a 2 s clip gives 60.
			m_MaxFrame = ( int )( m_Anilength * 30f );
			StartCoroutine( InitSiece() );
		}

		IEnumerator InitSiece()
		{
			m_InInit = true;
			yield return CCAction.MoveGameobject( Camera.main.gameObject, new Vector3( -0.96f, 1.1f, -1.264f ), new Vector3( 40, 180, 0 ), 0.5f, LeanTweenType.linear );
			yield return m_Animation.WaitForPlay( "in" );
			m_InInit = false;
			AddRotateGuide();
		}

		private void AddRotateGuide()
		{
			m_Guide = CakeGuide.Create( null );
			m_Guide.ShowRotateGuide();
			m_InGuide = true;
			m_GuideFrame = 0;
			m_GuideCoroutine = StartCoroutine( GuideLoop() );
		}

		bool onDrag;
		bool m_InWait;
		float m_StartTime;

		bool m_InGuide;
		int m_GuideFrame;
		Coroutine m_GuideCoroutine;
		/// <summary>
		/// Polls every frame. While the guide shows or a drag is active, the idle timer is off;
		/// otherwise the timer starts, and after more than 3 s the guide is shown again and
		/// m_InGuide is set, which resets the timer on the next frame.
		/// </summary>
		IEnumerator GuideLoop()
		{
			while( true )
			{
				if( m_InGuide || onDrag )
				{
					m_InWait = false;
				}
				else
				{
					if( !m_InWait )
					{
						m_StartTime = Time.time;
						m_InWait = true;
					}
					if( Time.time - m_StartTime > 3 )
					{
						m_Guide.ShowRotateGuide();
						m_GuideFrame = 0;
						m_InGuide = true;
					}
				}
				yield return new WaitForEndOfFrame();
			}
		}

		public void StopGuide()
		{
			// AddRotateGuide must have run first, since it sets m_GuideCoroutine.
			StopCoroutine( m_GuideCoroutine );
			m_Guide.Stop();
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
				onDrag = true;
				if( m_InGuide )
				{
					m_Guide.SetDragPress( true );
				}
				break;
			case ContinuousGesturePhase.Updated :
				{
					// Stationary updates neither advance the shake nor count toward dismissing the
					// guide.
					if( pDragGesture.DeltaMove.sqrMagnitude == 0 )
					{
						return;
					}
					PlayShake();
					if( m_InGuide )
					{
						m_GuideFrame++;
						if( m_GuideFrame == 20 )
						{
							m_Guide.Stop();
							m_InGuide = false;
						}
					}

					// PlayShake increments after sampling, so this fires after m_MaxFrame + 1
					// moving updates, the last of which sampled the clip's end; for example, 61
					// updates for a total of 60.
					if( m_Frame > m_MaxFrame )
					{
						StartCoroutine( DragEnd() );
					}
				}
				break;
			case ContinuousGesturePhase.Finished :
				onDrag = false;
				if( m_InGuide )
				{
					m_Guide.SetDragPress( false );
				}
				break;
			}
		}

		private IEnumerator DragEnd()
		{
			onDrag = false;
			m_InGuide = false;
			// Destroy takes effect at the end of the frame, so StopGuide can still call
			// m_Guide.Stop just below.
			Destroy( m_Guide.gameObject );
			m_dragGestureSignal.RemoveListener( OnDrag );
			StopGuide();

			yield return m_Animation.WaitForPlay( "out" );
			m_FinishedSingal.Dispatch( CakeStep.Salt );
			Destroy( gameObject );
		}

		void PlayShake()
		{
			float frame = ( float )m_Frame / m_MaxFrame * m_Anilength;
			m_ShakeClip.SampleAnimation( m_Animation.gameObject, frame );
			m_Frame++;
		}
	}
}
