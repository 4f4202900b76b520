/*
 * Drives pattern painting on the child CakePattenItem parts. Init runs once and gives every part's
 * two kits a white brush 1024 texels wide and 64 tall. SetPattenIndex loads the pattern and normal
 * textures for an item group and sets the tint. Paint raycasts under the shifted cursor and paints
 * the first hit part's layer in both kits. It also switches the tool animator's "press" state, and
 * PaintEnd closes the stroke. Start must run before Init, because Init reads the part list Start
 * builds.
 */
using UnityEngine;
using TabTale;
using ZenmeNia;
using System.Collections.Generic;
using Game;

namespace Game
{
	public class CakePattenControl : GameView {

		/// <summary>
		/// On a 256 texture a stamp is centered 512 texels to the left: at texel x 128 the origin
		/// is -384 and the width 640, clipped to 0..256. Each stamp therefore fills a full-width
		/// band 64 texels tall.
		/// </summary>
		private const float BRUSH_SIZE = 1024f;

		/// <summary>
		/// Starting at -1 makes the first SetPattenIndex call always load textures and set the
		/// color.
		/// </summary>
		private int m_CurPattenIndex = -1;
		private int m_ItemIndex = -1;

		Texture2D m_OriginTexture = null;
		Color32[] m_TargetPixels = null;
		bool[] m_BrushRecord = null;
		
		int m_TextureWidth = 0;
		int m_TextureHeight = 0;

		private bool m_IsPainting = false;
		private Vector2 m_PaintLastPos;

		private TallenorMakeupBrush CurrentBrush = null;
		// 貼圖的預設名稱
		public static string m_StrTexture_Opacity = "_opacity";		// Alpha 
		public static string m_StrTexture_Base = "_MainTex";
		public static string m_StrTexture_Normal = "_BumpMap";
		public static string m_StrTexture_Mask = "_MaskTex";


		[SerializeField] private Texture2D m_Texture;

		private Animator m_PattenAnimator;
		[HideInInspector] public CakePattenPointTag m_PattenPoint;
		private Vector3 m_PattenOffset;

		private Vector3 screen_offset =  new  Vector3(-80f,-50f,0f);
		private List<CakePattenItem> m_PattenItemList;

		private TallenorMakeupPattern m_MainPatten;
		private TallenorMakeupPattern m_NormalPatten;
		private GameRecipeItemData m_CurRecipeItemData;
		private bool m_Inited = false;

		/// <summary>
		/// Created on first use at the scene root, and destroyed with the control. m_PattenOffset
		/// keeps the CakePattenPointTag tip on the cursor point, shifted 0.01 in x and y.
		/// </summary>
		public Animator PattenAnimator{
			get{
				if (m_PattenAnimator == null){
					m_PattenAnimator = TallenorLoad.Instantiate("caketool_patten", null, TallenorLoad.TransStayOption.Non).GetComponent<Animator>();
					m_PattenAnimator.transform.localScale = Vector3.one * 0.2f;
					m_PattenPoint = m_PattenAnimator.GetComponentInChildren<CakePattenPointTag>();
					m_PattenOffset = m_PattenAnimator.transform.position - m_PattenPoint.transform.position + new Vector3(0.01f,0.01f,0f);
					m_PattenAnimator.speed = 3f;
				}
				return m_PattenAnimator;
			}
		}

		[Inject] public GameBakeryCommonData bakeryCommonData{ get; set;}

		[Inject] public GameGlobalData gameGlobalData{get;set;}

		protected override void Start ()
		{
			base.Start ();
			m_PattenItemList = new List<CakePattenItem>(GetComponentsInChildren<CakePattenItem> ());
			m_CurRecipeItemData = gameGlobalData.GetRecipeItemData (gameGlobalData.m_CurRecipeItemID);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// The tool animator sits at the scene root with no parent, so it has to be destroyed
			// here explicitly.
			m_MainPatten = null;
			m_NormalPatten = null;
			CurrentBrush = null;
			if ( m_PattenAnimator != null ){
				Destroy (m_PattenAnimator.gameObject);
			}
			if ( m_PattenItemList != null ){
				m_PattenItemList.Clear();
			}
		}

		public void Init(){
			// Repeated calls return early, so the brush is created and assigned only once.
			if (m_Inited == true){
				return;
			}
			m_Inited = true;
			CurrentBrush = new TallenorMakeupBrush (Texture2D.whiteTexture);
			CurrentBrush.Size = new Vector2 (BRUSH_SIZE, 64);
			// With a spacing of 1024, any jump under the 64-texel cutoff gives ceil(d / 1024) = 1
			// segment, so only the endpoint is stamped.
			CurrentBrush.PointMaxSpacing = new Vector2 (BRUSH_SIZE, 64);

			if ( m_PattenItemList.Count == 0 ){
				return ;
			}
			foreach ( CakePattenItem item in m_PattenItemList ){
				item.MainPaintKit.SetBrush (CurrentBrush);
				item.NormalPaintKit.SetBrush (CurrentBrush);
			}
			
		}

		public void PaintEnd(){
			foreach ( CakePattenItem item in m_PattenItemList ){
				item.MainPaintKit.PaintEnd ();
				item.NormalPaintKit.PaintEnd();
			}
		}

		public bool IsTouch(Collider collider){
			foreach ( CakePattenItem item in m_PattenItemList ){
				if ( item.IsTouch (collider)){
					return true;
				}
			}
			return false;
		}

		public bool Paint(Vector3 screenPos){

			// The tool follows the cursor on every call, even when nothing is hit.
			SetDisablState ();
			Vector3 ray_pos = screenPos + screen_offset;
			List<RaycastHit> hit_list = CCCollider.GetHitList (ray_pos);
			// The first hit, in list order, that belongs to any part is painted, and the search
			// stops there.
			foreach ( RaycastHit hit in hit_list){
				foreach ( CakePattenItem item in m_PattenItemList ){
					if ( item.IsTouch (hit.collider)){
						PaintByLayer(item.m_layer , hit);
						// IsPress tracks the last state so SetBool runs only when the state
						// changes.
						if ( IsPress == false){
							IsPress = true;
							PattenAnimator.SetBool("press",true);
						}
						return true;
					}
				}
			}
			if ( IsPress == true){
				IsPress = false;
				PattenAnimator.SetBool("press",false);
			}
			return false;
		}
		private bool IsPress = false;

		private void SetDisablState(){
			Vector3 pos = Input.mousePosition + screen_offset;
			// A z of 0.5 places the tool 0.5 units in front of the main camera.
			pos.z = 0.5f;
			Vector3 wpos = Camera.main.ScreenToWorldPoint (pos);
			PattenAnimator.transform.position = wpos + m_PattenOffset;
		}

		public void SetPattenIndex(int index){
			if (m_CurPattenIndex == index) {
				return;
			}
			m_CurPattenIndex = index ;
			SetColorIndex (index);
			// The index encodes the item group in the hundreds and the color in the rest: 203 is
			// group 2, color 3. Moving from 203 to 205 only changes the color.
			int new_item_index = index / 100;
			// 每次奶油和種類不同 就選不同的花紋貼圖
			if (new_item_index != m_ItemIndex) {
				m_ItemIndex = new_item_index;
				string tex_name = bakeryCommonData.GetPattenTextureName(m_CurRecipeItemData.m_CakeFrostingType,m_ItemIndex);
				Texture2D tex = Resources.Load<Texture2D>(tex_name);

				string tex_normal = bakeryCommonData.GetPattenNormalName(m_CurRecipeItemData.m_CakeFrostingType,m_ItemIndex);		
				Texture2D normal_tex = Resources.Load<Texture2D>(tex_normal);

			
				m_MainPatten = new TallenorMakeupPattern (tex,TallenorMakeupPattern.FillMode.BrushArea);
				m_NormalPatten = new TallenorMakeupPattern (normal_tex,TallenorMakeupPattern.FillMode.BrushArea);
				foreach ( CakePattenItem item in m_PattenItemList ){
					item.SetPatten (m_MainPatten, m_NormalPatten);
				}
				Resources.UnloadAsset(tex);
				Resources.UnloadAsset(normal_tex);

			}

		}

		public void PaintByLayer(int layer, RaycastHit hit){
			foreach ( CakePattenItem item in m_PattenItemList ){
				if ( item.m_layer == layer){
					// Both kits get the same UV, so the base and normal strokes stay aligned.
					item.MainPaintKit.PaintProcess(hit.textureCoord);
					item.NormalPaintKit.PaintProcess(hit.textureCoord);
				}
			}
		}


		public void SetColorIndex(int index){
			int item_index = index / 100;
			int color_index = index % 100;

			Color color = bakeryCommonData.GetDecorateColor ( m_CurRecipeItemData.m_CakeFrostingType ,item_index,color_index);

			
			// The stored color's r, g and b are passed as HSL values. The RGB result is scaled by
			// the stored alpha while the converted alpha is kept: (1, 0.5, 0, 1) with a stored
			// alpha of 0.5 becomes (0.5, 0.25, 0, 1).
			Color mix_color = TallenorColorConvert.Hsl2Rgb (color.r, color.g, color.b);

			float alpha = mix_color.a;
			mix_color = mix_color * color.a;
			mix_color.a = alpha;
			
			
			foreach(  CakePattenItem item in m_PattenItemList ){
				item.SetMixColor(mix_color);
			}
		}

		public void SetEraseEnable(bool enable){
			foreach(  CakePattenItem item in m_PattenItemList ){
				// Erasing both kits returns the normal texture to its starting fill as well as the
				// base texture.
				item.MainPaintKit.EraseMode = enable;
				item.NormalPaintKit.EraseMode = enable;
			}
		}
	}
}
