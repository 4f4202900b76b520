/*
 * Gives one cake part its own copy of its renderer's material and two paint kits, so painting this
 * part leaves other users of the shared material unchanged. One kit paints the base texture slot,
 * starting as transparent white. The other paints the normal-map slot, starting at 128 in every
 * channel. Start runs Init. SetPatten and SetMixColor forward to the kits, and teardown frees both
 * kit textures and the copied material.
 */
using UnityEngine;
using Game;
using ZenmeNia;

public class CakePattenItem : MonoBehaviour
{
	private MeshRenderer m_MeshRenderer;
	private Material m_TargetMaterial;
	private Collider m_collider;

	private CakePaintKit m_MainPaintKit;
	private CakePaintKit m_NormalPaintKit;

	public int m_layer;

	public CakePaintKit MainPaintKit {
		get { return m_MainPaintKit; }
	}

	public CakePaintKit NormalPaintKit {
		get { return m_NormalPaintKit; }
	}

	// Use this for initialization
	void Start ()
	{
		this.Init ();
	}

	void OnDestroy ()
	{
		m_MeshRenderer = null;
		m_collider = null;
		// Both kits are created together in Init, so checking the main kit covers the normal kit
		// as well.
		if (m_MainPaintKit != null) {
			m_MainPaintKit.ClearAsset ();
			m_NormalPaintKit.ClearAsset ();
		}
		Destroy (m_TargetMaterial);
	}

	public void Init ()
	{
		m_MeshRenderer = GetComponent<MeshRenderer> ();
		m_collider = m_MeshRenderer.GetComponent<Collider> ();
		// The material is copied and assigned back, so the kit textures are bound only to this
		// part's material.
		m_TargetMaterial = new Material (m_MeshRenderer.material);
		m_MeshRenderer.material = m_TargetMaterial;

		m_MainPaintKit = new CakePaintKit (m_TargetMaterial, CakePattenControl.m_StrTexture_Base, new Color32 (255, 255, 255, 0));
		m_NormalPaintKit = new CakePaintKit (m_TargetMaterial, CakePattenControl.m_StrTexture_Normal, new Color32 (128, 128, 128, 128));
	}

	public void SetPatten(TallenorMakeupPattern main , TallenorMakeupPattern norlmal)
	{
		m_MainPaintKit.SetPattern (main);
		m_NormalPaintKit.SetPattern (norlmal);
	}

	public bool IsTouch(Collider _collider){
		return ( m_collider == _collider);
	}

	public void SetMixColor(Color color)
	{
		m_MainPaintKit.SetMixColor (color);
	}

	public void CleanAsset ()
	{
		// Runs the same teardown as OnDestroy, on demand.
		OnDestroy ();
	}
}
