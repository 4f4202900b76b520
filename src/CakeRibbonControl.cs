/*
 * Keeps at most one ribbon per cake layer, in two dictionaries keyed by layer that are added to
 * and removed from together. GetTouchLayer raycasts at the cursor plus an offset. It returns a
 * layer only when the first patten part hit and the first color part hit report the same layer.
 * AddRibbon swaps the ribbon on a layer: it first removes the previous ribbon and returns that
 * ribbon's item count. For a nonzero index it then places the new prefab, takes an item count and
 * spawns a particle effect.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;
using Game;
using ZenmeNia;

public class CakeRibbonControl : GameView {

	private List<CakePattenItem> m_PattenList;
	private List<CakeColorControl> m_ColorList;

	private Dictionary<int,CakeRibbonTag> m_ObjectDict;
	private Dictionary<int,int> m_InfoDict;
	private GameCakeDecorationControl m_CakeDecorationConrol;

	protected override void Start ()
	{
		base.Start ();
		m_PattenList = new List<CakePattenItem>(GetComponentsInChildren<CakePattenItem> ());
		m_ColorList = new List<CakeColorControl>(GetComponentsInChildren<CakeColorControl>());
		m_ObjectDict = new Dictionary<int, CakeRibbonTag> ();
		m_InfoDict = new Dictionary<int, int> ();
		m_CakeDecorationConrol = GetComponentInParent<GameCakeDecorationControl>();
	}

	public int GetTouchLayer(Vector3 pOffset){
		List<RaycastHit> hits = CCCollider.GetHitList (Input.mousePosition + pOffset);
		// -1 means no layer; it is returned when either search finds nothing or the two layers
		// differ.
		int pattenLayer = GetHitPattenLayer (hits);
		if (pattenLayer == -1) {
			return -1;
		}
		int colorLayer = GetHitColorLayer (hits);
		if (pattenLayer == colorLayer) {
			return pattenLayer;
		}
		return -1;
	}
	private int GetHitPattenLayer(List<RaycastHit> hits ){
		// Hits are searched in list order, so the first hit that belongs to any part decides the
		// layer.
		foreach ( RaycastHit hit in hits ){
			foreach ( CakePattenItem item in m_PattenList){
				if ( item.IsTouch (hit.collider)){
					return item.m_layer;
				}
			}
		}
		return -1;
	}

	private int GetHitColorLayer(List<RaycastHit> hits ){
		foreach ( RaycastHit hit in hits ){
			foreach ( CakeColorControl item in m_ColorList){
				if ( item.IsTouch (hit.collider)){
					return item.LayerNumber;
				}
			}
		}
		return -1;
	}

	public void AddRibbon(int layer , int ribbonIndex){

		// The same ribbon already on this layer is only shown again, and the item count is left
		// unchanged.
		if (m_InfoDict.ContainsKey (layer) && m_InfoDict [layer] == ribbonIndex) {
			m_ObjectDict[layer].gameObject.SetActive(true);
			return;
		}
		// 拔掉之前的東西
		if (m_InfoDict.ContainsKey (layer)) {
			m_CakeDecorationConrol.ResetItemCount (m_InfoDict [layer]);
			GameObject prev_ribbon = m_ObjectDict [layer].gameObject;
			Destroy (prev_ribbon);
			m_ObjectDict.Remove (layer);
			m_InfoDict.Remove (layer);
		}
		// Index 0 only clears the layer.
		if (ribbonIndex != 0) {
			string prefab = GetPrefabeName (layer, ribbonIndex);
			// An empty name comes from a negative shape index. The previous ribbon is already
			// removed at this point, so the layer is left empty.
			if ( string.IsNullOrEmpty(prefab)){
				return ;
			}
			TallenorAudio.PlaySound(TallenorAudioID.Cake_Decorate_Ribbon);
			CakeRibbonTag tag = TallenorLoad.Instantiate<CakeRibbonTag>(prefab,transform,TallenorLoad.TransStayOption.Local);
			m_ObjectDict.Add (layer, tag);
			m_InfoDict.Add (layer, ribbonIndex);
			m_CakeDecorationConrol.UseItemCount (m_InfoDict [layer]);

			// Layer 2 gives "cakeparticle_ribbon_02".
			string effect = string.Format ("cakeparticle_ribbon_{0:D2}" , layer);
			TallenorLoad.Instantiate(effect , transform, TallenorLoad.TransStayOption.Local);
		}
		
	}

	[Inject] public GameGlobalData gameGlobalData { get; set;}

	private string GetPrefabeName(int layer , int index){
		int shapeindex = gameGlobalData.GetRecipeItemData (gameGlobalData.m_CurRecipeItemID).m_WeddingShapeIndex;
		if (shapeindex < 0) {
			return string.Empty;
		}
		// Shape 1, index 5 and layer 2 give "ribbon_001_005_002", the pattern that CakeRibbonTag
		// parses back.
		return string.Format ("ribbon_{0:D3}_{1:D3}_{2:D3}" , shapeindex, index, layer);
	}

	public void SetColliderEnable(bool enable){
		// Only ribbons currently placed are affected.
		foreach ( var item in m_ObjectDict){
			item.Value.SetColliderEnable (enable);
		}
	}
}
