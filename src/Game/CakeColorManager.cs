/*
 * Shares one brush, pattern and frosting color across every CakeColorControl under this object.
 * Init must run first: it builds a shared white mask and gives it, with the decoration control's
 * current pattern, to each control's paint kits. SetBrush, SetCurrentPattern and SetColorIndex
 * then push their value to all controls. The normal paint kit is set only when the current
 * recipe's frosting uses a paint kit.
 */
using UnityEngine;
using TabTale;
using ZenmeNia;

using System.Collections.Generic;

namespace Game
{
	public class CakeColorManager : GameView
	{
		private TallenorMakeupBrush m_Brush;
		
		private TallenorMakeupMask m_MainMask;
	
		private TallenorMakeupPattern m_MainPatten;

		/// <summary>
		/// -1 means no brush is loaded yet, so the first SetBrush call with any other index loads
		/// one.
		/// </summary>
		private int m_BrushIndex = -1;
	
		private GameCakeDecorationControl m_CakeDecorationControl;

		private List<CakeColorControl> m_ColorControlList;
		
		private bool m_Inited = false;

		private GameRecipeItemData m_CurRecipeItemData;

		public CakeColorManager()
		{
			
		}
			
		public void Init( GameCakeDecorationControl cakeDecorationControl )
		{
			m_Inited = true;

			m_CakeDecorationControl = cakeDecorationControl;
			
			
			// Recipe data is read once here, and later calls use this snapshot.
			m_CurRecipeItemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);


			//init all PaintKit
			m_ColorControlList = new List<CakeColorControl>( GetComponentsInChildren<CakeColorControl>() );

			m_MainMask = new TallenorMakeupMask(Texture2D.whiteTexture);

			foreach( CakeColorControl colorControl in m_ColorControlList )
			{
				colorControl.InitPaintKit();
				colorControl.m_PaintKit.CurrentPaintMask = m_MainMask;
				colorControl.m_PaintKit.CurrentPattern = m_CakeDecorationControl.CurMakeupPattern;
				colorControl.m_EffectPaintKit.CurrentPaintMask = m_MainMask;
				if( m_CurRecipeItemData.m_FrostingUsePaintKit )
				{
					colorControl.m_NormalPaintKit.CurrentPaintMask = m_MainMask;
				}
			}
		}

		public void UnLoad()
		{
			m_MainMask = null;
			
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Drops the brush reference before the base cleanup runs.
		/// </summary>
		protected override void OnDestroy()
		{
			CleanAsset();
			
			base.OnDestroy();
		}
		/// <summary>
		/// The index is ignored, so every index gives the same brush texture path.
		/// </summary>
		private string GetBurshName( int index )
		{
			return "brush/brush_cream_001_1";
		}
		
		public void SetBrush( int index )
		{
			// Selecting the same index again returns early and keeps the existing brush.
			if( index == m_BrushIndex) return;
			m_BrushIndex = index;
			
			Texture2D texture = Resources.Load<Texture2D>( GetBurshName(index) );
			m_Brush = new TallenorMakeupBrush(texture);
			m_Brush.Size = new Vector2(128f, 128f);
			m_Brush.PointMaxSpacing = new Vector2(64f, 64f);

			foreach( CakeColorControl colorControl in m_ColorControlList )
			{
				colorControl.m_PaintKit.CurrentBrush = m_Brush ;
				colorControl.m_EffectPaintKit.CurrentBrush = m_Brush ;
				if( m_CurRecipeItemData.m_FrostingUsePaintKit )
				{
					colorControl.m_NormalPaintKit.CurrentBrush = m_Brush;
				}
			}
			

			Resources.UnloadAsset( texture );
		}
		
		public void SetCurrentPattern( int index )
		{
			// The decoration control is updated first so CurMakeupPattern holds the new pattern
			// before it is copied. Only the main paint kit receives it.
			m_CakeDecorationControl.SetMakeupPattern( index );
			
			foreach( CakeColorControl colorControl in m_ColorControlList )
			{
				colorControl.m_PaintKit.CurrentPattern = m_CakeDecorationControl.CurMakeupPattern;
			}
		}


		
		[Inject]
		public GameBakeryCommonData bakeryCommonData { get; set; }
		
		[Inject]
		public GameGlobalData gameGlobalData { get; set; }


		public void SetColorIndex( int index )
		{
			// The frosting color's channels go in as HSL and come out as RGB. The RGB part is
			// scaled by the stored color's alpha while the converted alpha is kept, so an alpha of
			// 0.5 halves each RGB channel.
			Color color = bakeryCommonData.GetFrostingColor( m_CurRecipeItemData.m_CakeFrostingType, index );
			Color mixColor = TallenorColorConvert.Hsl2Rgb( color.r,  color.g,  color.b );
			float alpha = mixColor.a;
			mixColor *= color.a;
			mixColor.a = alpha;
			foreach( CakeColorControl colorControl in m_ColorControlList )
			{
				colorControl.SetMixColor( mixColor );
			}
		}

		public void CleanAsset()
		{
			m_Brush = null;
		}
	}
}
