using UnityEngine;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The juice swirling in the juicer's jug. The scene's step control holds one (waterControl),
	/// which each juicer moves onto itself and shows while it blends. Its Animation holds the clips
	/// of the electric blender ("rotate_start", "rotate_loop", "rotate_end") and the clip of the hand
	/// crank ("manual"), which is stepped one frame per crank turn.
	/// </summary>
	public class GameCakeJuiceWaterControl : MonoBehaviour
	{
		private const string AnimationClipName_RotateStart = "rotate_start";
		private const string AnimationClipName_RotateLoop = "rotate_loop";
		private const string AnimationClipName_RotateEnd = "rotate_end";
		private const string AnimationClipName_Manual = "manual";

		[SerializeField]
		private Animation m_Animation;
		[SerializeField]
		private Renderer m_WaterRenderer;

		private CCFrameAniamtion m_FrameAnimation;

		private Animation WaterAnimation
		{
			get
			{
				if (m_Animation == null)
				{
					m_Animation = GetComponent<Animation>();
				}
				return m_Animation;
			}
		}

		/// <summary>
		/// The green and yellow recipes tint the juice as the glasses are tinted; any other colour
		/// keeps the jug's own material.
		/// </summary>
		public void InitColor()
		{
			if (m_WaterRenderer == null)
			{
				return;
			}
			GameGlobalData data = TallenorRoot.GetInstance<GameGlobalData>();
			GameRecipeItemData recipe = data.GetRecipeItemData(data.m_CurRecipeItemID);
			switch (recipe.m_CakeColorType)
			{
				case CakeColorType.Greend:
					m_WaterRenderer.material = Instantiate(Resources.Load<Material>("mat_green/juice_water_green"));
					break;
				case CakeColorType.Yellow:
					m_WaterRenderer.material = Instantiate(Resources.Load<Material>("mat_yellow/juice_water_yellow"));
					break;
			}
		}

		/// <summary>
		/// Readies the crank clip from its first frame: the frame stepper lives on the object that
		/// holds the Animation.
		/// </summary>
		public void InitManaual()
		{
			Animation animation = WaterAnimation;
			m_FrameAnimation = animation.GetComponent<CCFrameAniamtion>();
			if (m_FrameAnimation == null)
			{
				m_FrameAnimation = animation.gameObject.AddComponent<CCFrameAniamtion>();
			}
			m_FrameAnimation.Init(AnimationClipName_Manual);
		}

		public void PlayRotate()
		{
			WaterAnimation.Play(AnimationClipName_RotateStart);
			WaterAnimation.PlayQueued(AnimationClipName_RotateLoop);
		}

		public void PlayRotateEnd()
		{
			WaterAnimation.Play(AnimationClipName_RotateEnd);
		}

		/// <summary>
		/// One crank turn: the crank clip moves on one frame.
		/// </summary>
		public void PlayByFrame()
		{
			m_FrameAnimation.PlayByFrame();
		}

		/// <summary>
		/// How far the crank clip has run, from 0 to 1.
		/// </summary>
		public float GetPercent()
		{
			if (m_FrameAnimation == null)
			{
				return 0f;
			}
			return Mathf.Clamp01(m_FrameAnimation.GetPercent());
		}
	}
}
