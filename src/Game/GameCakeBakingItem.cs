using UnityEngine;

namespace Game
{
	/// <summary>
	/// The batter in a cake tin or a cupcake cup on an oven pan. It shows the recipe's raw batter,
	/// low in the tin; baking raises it and turns it to the recipe's baked colour.
	/// </summary>
	public class GameCakeBakingItem : MonoBehaviour
	{
		[SerializeField]
		private Renderer m_Render;
		[SerializeField]
		private bool m_IsCup;
		[SerializeField]
		private float m_BakingTime = 3f;
		[SerializeField]
		private float m_RawHeight = 0.6f;
		[SerializeField]
		private ParticleSystem m_EndEffect;

		private Texture m_BakedTexture;
		private bool m_Baked;

		void Awake()
		{
			// The recipe's textures come from the step control's texture control, when the scene
			// has one.
			GameCakeColorTextureControl textures = FindObjectOfType<GameCakeColorTextureControl>();
			if (textures != null)
			{
				m_Render.material.SetTexture("_MainTex", m_IsCup ? textures.GetCupTexture() : textures.GetLiquidTexture());
				m_BakedTexture = m_IsCup ? textures.GetCupBakingTexture() : textures.GetBakingTexture();
			}
			SetHeight(m_RawHeight);
		}

		/// <summary>
		/// Bakes over m_BakingTime: the batter rises, then takes the baked colour.
		/// </summary>
		public void Play()
		{
			if (m_Baked)
			{
				return;
			}
			LeanTween.value(gameObject, (float height) =>
			{
				SetHeight(height);
			}, m_RawHeight, 1f, m_BakingTime).setOnComplete(() =>
			{
				SetBakingEnd();
			});
		}

		/// <summary>
		/// Shows the item baked at once (a finished cake set out for decoration).
		/// </summary>
		public void SetBakingEnd()
		{
			m_Baked = true;
			LeanTween.cancel(gameObject);
			SetHeight(1f);
			if (m_BakedTexture != null)
			{
				m_Render.material.SetTexture("_MainTex", m_BakedTexture);
			}
		}

		/// <summary>
		/// Shows the item baked, with its finishing sparkle.
		/// </summary>
		public void SetEndEffect()
		{
			SetBakingEnd();
			if (m_EndEffect != null)
			{
				m_EndEffect.Play();
			}
		}

		void SetHeight(float height)
		{
			Vector3 scale = m_Render.transform.localScale;
			scale.y = height;
			m_Render.transform.localScale = scale;
		}
	}
}
