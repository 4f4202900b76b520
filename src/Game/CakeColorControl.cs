using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// One frosting layer of a cake. Its three paint kits paint the frosting colour into the
	/// material's main texture, the covered area into its mask texture (the effect kit) and, when
	/// the recipe says so, the frosting's relief into its normal map. It paints where the frosting
	/// brush passes over its layer (CakeColorSingal) and ends the stroke on CakeColorEndSingal.
	/// </summary>
	public class CakeColorControl : GameView
	{
		[SerializeField]
		int m_LayerNumber;

		public TallenorMakeupPaintKit m_PaintKit;
		public TallenorMakeupPaintKit m_EffectPaintKit;
		public TallenorMakeupPaintKit m_NormalPaintKit;

		Collider m_Collider;
		Material m_Material;
		int m_NormalIndex = -1;

		[Inject]
		public CakeColorSingal colorSignal { get; set; }
		[Inject]
		public CakeColorEndSingal colorEndSignal { get; set; }
		[Inject]
		public GameBakeryCommonData bakeryCommonData { get; set; }
		[Inject]
		public GameGlobalData gameGlobalData { get; set; }

		/// <summary>
		/// The cake layer, counted as CakePattenItem.m_layer counts it.
		/// </summary>
		public int LayerNumber
		{
			get { return m_LayerNumber; }
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			colorSignal.AddListener(OnColor);
			colorEndSignal.AddListener(OnColorEnd);
		}

		protected override void RemoveListeners()
		{
			colorSignal.RemoveListener(OnColor);
			colorEndSignal.RemoveListener(OnColorEnd);
			base.RemoveListeners();
		}

		/// <summary>
		/// Makes the kits once, on a material of this layer's own: the frosting starts clear, the
		/// mask empty and the normal map flat.
		/// </summary>
		public void InitPaintKit()
		{
			if (m_PaintKit != null)
			{
				return;
			}
			m_Collider = GetComponent<Collider>();
			Renderer renderer = GetComponent<Renderer>();
			m_Material = new Material(renderer.material);
			renderer.material = m_Material;
			m_PaintKit = new TallenorMakeupPaintKit(m_Material, CakePattenControl.m_StrTexture_Base, new Color32(255, 255, 255, 0));
			m_EffectPaintKit = new TallenorMakeupPaintKit(m_Material, CakePattenControl.m_StrTexture_Mask, new Color32(0, 0, 0, 0));
			m_NormalPaintKit = new TallenorMakeupPaintKit(m_Material, CakePattenControl.m_StrTexture_Normal, new Color32(128, 128, 255, 255));
		}

		public void SetMixColor(Color color)
		{
			m_PaintKit.SetMixColor(color);
		}

		public bool IsTouch(Collider collider)
		{
			return collider != null && collider == GetComponent<Collider>();
		}

		void OnColor(int index, int layer, Vector2 textureCoord)
		{
			if (layer != m_LayerNumber || m_PaintKit == null)
			{
				return;
			}
			if (index != m_NormalIndex && m_NormalPaintKit.CurrentBrush != null)
			{
				// Each frosting has its own relief.
				m_NormalIndex = index;
				CakeFrostingType frostingType = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_CakeFrostingType;
				Texture2D normal = Resources.Load<Texture2D>(bakeryCommonData.GetFrostingNormalPath(frostingType, index));
				m_NormalPaintKit.CurrentPattern = new TallenorMakeupPattern(normal, TallenorMakeupPattern.FillMode.CanvasArea);
				Resources.UnloadAsset(normal);
			}
			m_PaintKit.Paint(textureCoord);
			m_EffectPaintKit.Paint(textureCoord);
			m_NormalPaintKit.Paint(textureCoord);
		}

		void OnColorEnd()
		{
			if (m_PaintKit == null)
			{
				return;
			}
			m_PaintKit.PaintEnd();
			m_EffectPaintKit.PaintEnd();
			m_NormalPaintKit.PaintEnd();
		}
	}
}
