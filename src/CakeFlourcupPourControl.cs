/*
 * Runs a drag-to-pour step for a cup: on Awake the draggable cup is hidden and its flour, liquid
 * and cup materials get textures from the scene's GameCakeColorTextureControl. Start runs Init,
 * which moves the camera, shows the cup at m_DragInit and tweens it to m_DragStart while m_InInit
 * blocks drags. Drag gestures then move the cup on a plane at the depth of the first hit. Once the
 * cup is right of and below m_DragTag, Play stops input, runs the pour animations, dispatches the
 * finished signal and destroys the view.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;

public class CakeFlourcupPourControl : GameView
{
    /// <summary>
    /// Instantiates the named prefab with no parent, using the Local stay option.
    /// </summary>
    public static CakeFlourcupPourControl Create()
    {
        return TallenorLoad.Instantiate<CakeFlourcupPourControl> ("cake_pour_flourcup", null, TallenorLoad.TransStayOption.Local);
    }

	#region Property

	#endregion
	
	#region property injection
	[Inject]
	public DragGestureSignal m_dragGestureSignal{ get; set; }

	[Inject]
	public Game.CakeStepFinishedSingal m_FinishedSingal{ get; set; }

    #endregion

    #region Action

    #endregion

	#region member property

	#endregion
	
	#region SerializeField
	[SerializeField]
	private Animation m_DragAnimation = null;
    [SerializeField]
	private Animation m_PlayAnimation = null;
    [SerializeField]
    private GameObject m_GuideObj = null;

    [SerializeField]
    private Transform m_CameraInit = null;
    [SerializeField]
    private Transform m_CameraPlay = null;

    [SerializeField]
    private Transform m_DragInit = null;
    [SerializeField]
    private Transform m_DragStart = null;
    [SerializeField]
    private Transform m_DragTag = null;
    [SerializeField]
    private MeshRenderer m_FlourRender=null;
    [SerializeField]
    private SkinnedMeshRenderer m_LiquidRender=null;
    [SerializeField]
    private MeshRenderer m_CupRender=null;
    #endregion

	#region member value
	/// <summary>
	/// Only read at the end of Play; when set, the view is reparented under it.
	/// </summary>
	private Transform m_RotateRoot;

	private Collider m_DragCollider;

    private Vector3 offset;
    /// <summary>
    /// True from the start of Init until the intro tween's wait ends; OnDrag ignores every phase
    /// meanwhile.
    /// </summary>
    private bool m_InInit;
    private bool m_InDrag;
    /// <summary>
    /// Set once in Play and never cleared, so after the pour starts all drag events are ignored.
    /// </summary>
    private bool m_InPlay;

    /// <summary>
    /// World point where the press hit the cup; its z fixes the plane the cup is dragged on.
    /// </summary>
    private Vector3 m_HitPoint;
    /// <summary>
    /// Hit point minus cup position, subtracted on each move so the cup keeps the same grip instead
    /// of jumping under the pointer.
    /// </summary>
    private Vector3 m_DragOffset;
    private Vector3 pos_start = new Vector3(0.19f, -0.089f, 0);

    #endregion

    #region Public
    #endregion

    #region Override

    protected override void AddListeners ()
	{
		base.AddListeners ();
        m_dragGestureSignal.AddListener(OnDrag);
    }

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
        m_dragGestureSignal.RemoveListener(OnDrag);
    }

	protected override void Awake ()
	{
		base.Awake ();
        m_DragAnimation.gameObject.SetActive(false);

        // Needs a GameCakeColorTextureControl in the scene; the cup and the flour both use flour
        // texture 5.
        var cakeColorTextureControl = FindObjectOfType<Game.GameCakeColorTextureControl>();
        m_FlourRender.material.SetTexture("_MainTex", cakeColorTextureControl.GetFlourTexture(5));
        m_LiquidRender.material.SetTexture("_MainTex", cakeColorTextureControl.GetLiquidTexture());
        m_CupRender.material.SetTexture("_MainTex", cakeColorTextureControl.GetFlourTexture(5));
    }

	protected override void Start ()
	{
		base.Start ();

        StartCoroutine(Init());
    }

    #endregion

    private IEnumerator Init()
    {
        m_InInit = true;
        yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraInit, 1.0f, LeanTweenType.linear);

        m_DragAnimation.transform.position = m_DragInit.position;
        m_DragAnimation.gameObject.SetActive(true);
        // Read after the cup is activated; OnDragStart raycasts only against this collider.
        m_DragCollider = m_DragAnimation.GetComponentInChildren<Collider>();

        LeanTween.move(m_DragAnimation.gameObject, m_DragStart.position, 0.5f);
        // The wait matches the 0.5 s tween, so drags unlock only once the cup rests at
        // m_DragStart.
        yield return new WaitForSeconds(0.5f);
        m_InInit = false;

        var startPos = CCTool.GetSceneToUIWorldPos(m_DragCollider.transform.position);
        var endPos = CCTool.GetSceneToUIWorldPos(m_GuideObj.transform.position);
    }

    private void OnDrag(DragGesture pDragGesture)
    {
        if (m_InInit)
        {
            return;
        }
        if (m_InPlay)
        {
            return;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                OnDragStart();
                break;
            case ContinuousGesturePhase.Updated:
                // Updates with no movement are dropped before reaching OnDragMove.
                if (pDragGesture.DeltaMove.sqrMagnitude == 0)
                {
                    return;
                }
                OnDragMove();
                break;
            case ContinuousGesturePhase.Finished:
                OnDragEnd();
                break;
        }
    }

    private IEnumerator Play()
    {
        m_InDrag = false;
        m_InPlay = true;
        // Detaching here means no more gestures arrive while the pour sequence runs.
        RemoveListeners();

        // Started as its own coroutine so the camera move runs alongside the cup's local move
        // rather than before it.
        StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraPlay, 0.5f, LeanTweenType.linear));

        CCAction.MoveLocal(m_DragAnimation.gameObject, Vector3.zero, 0.5f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1.0f / 3);

        ZenmeNia.TallenorAudio.PlaySound(Game.TallenorAudioID.Cake_Flour_Pour_PipingBag, false);
        m_DragAnimation.Play();
        yield return m_PlayAnimation.WaitForPlay(null);

        m_DragCollider.gameObject.SetActive(false);
        if (m_RotateRoot != null)
        {
            transform.parent = m_RotateRoot;
        }

        yield return new WaitForSeconds(1.0f);

        m_FinishedSingal.Dispatch(Game.CakeStep.Flour_Pour_PipingBag);
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    private void OnDragStart()
    {
        // A miss leaves m_InDrag false, so the following move and end phases do nothing.
        RaycastHit hit = CCCollider.GetColliderHit(Camera.main, m_DragCollider, Input.mousePosition);
        if (hit.collider != null)
        {
            m_HitPoint = hit.point;
            m_DragOffset = m_HitPoint - m_DragAnimation.transform.position;
            m_InDrag = true;
            // Cancels any return tween from an earlier release so it does not fight the drag.
            LeanTween.cancel(m_DragAnimation.transform.gameObject);
        }
    }

    private void OnDragMove()
    {
        if (!m_InDrag)
        {
            return;
        }

        MoveDragRoot();
    }

    private void OnDragEnd()
    {
        if(m_InDrag)
        {
            // Released before reaching the target: the cup glides back to its start point in 0.3
            // s.
            LeanTween.move(m_DragAnimation.transform.gameObject, m_DragStart.position, 0.3f);
        }
        m_InDrag = false;
    }

    private void MoveDragRoot()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Ray-plane intersection at the hit depth; e.g. origin z -10, direction z 0.5, hit z 0
        // gives distance 20.
        float distanceToPlane = (m_HitPoint.z - ray.origin.z) / ray.direction.z;
        var pos = ray.GetPoint(distanceToPlane) - m_DragOffset;
        var endPos = m_DragTag.position;
        var play = false;
        // The pour triggers only when the cup is both right of and below the target point.
        if (pos.x>endPos.x&&pos.y<endPos.y)
        {
            play = true;
            StartCoroutine(Play());
            m_InDrag = false;
        }
        else
        {
            m_DragAnimation.transform.position = pos;
            // Keeps the cup from being dragged lower than its start height.
            if(pos.y < m_DragStart.position.y)
            {
                CCTransformExtensions.Set_Y(m_DragAnimation.transform, m_DragStart.position.y);
            }
        }
        
    }
	#region private
	#endregion

    #region Interface implementation

    #endregion
}
