/*
 * Builds a wheel-style age picker that wraps around, with one "--" row followed by one row per age
 * from minAge to maxAge. Each row relays its clicks and drags as signals, and the manager moves
 * every row by the same amount. Rows that leave the band jump to the other end, and each row is
 * scaled and tinted by its distance from the centre. Clicks, the arrow buttons and drag ends place
 * dragRolerTrans at an offset. Update then eases that offset back to zero and moves all rows by
 * the same world distance, so the chosen row settles at the centre. The row nearest the centre
 * becomes curAge, and OK or skip writes a birth year and an age out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;
using TabTale.Plugins.PSDK;

/// <summary>
/// One row of the picker: it keeps its age and relays the event system's click and drag callbacks
/// as signals so the manager can move the whole column.
/// </summary>
public class GameAgeGateDragView : GameView, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{

	/// <summary>
	/// The age this row stands for, with -1 for the "--" row; the manager copies it into curAge
	/// when this row ends up nearest the centre.
	/// </summary>
	public int targetAge;

	[SerializeField]
	private Text m_AgeText;

	/// <summary>
	/// index is only used in the object name, and the manager passes the age here, so the "--" row
	/// is named "GameAgeGateItem_-1"; the height matches the manager's row spacing.
	/// </summary>
	public static GameAgeGateDragView Create(Transform parent,int index,float height)
	{
		GameAgeGateDragView view = TallenorLoad.Instantiate<GameAgeGateDragView>("GameAgeGateItem", parent, TallenorLoad.TransStayOption.Local);
		view.name = "GameAgeGateItem_" + index;
		view.GetComponent<RectTransform> ().SetHeight (height);
		return view;
	}

	public void SetAge(int age)
	{
		targetAge = age;
		// Ages above 80 show as "80+". Below 0, the "--" row stands for no age chosen.
		if (age > 80) {
			m_AgeText.text = "80+";
		} else if(age < 0){
			m_AgeText.text = "--";
		}
		else {
			m_AgeText.text = age.ToString ();
		}
	}

	/// <summary>
	/// 点击按钮信号　
	/// </summary>
	public Signal<GameObject> onClickSignal = new Signal<GameObject>();
	/// <summary>
	/// 开始拖拽信号
	/// </summary>
	public Signal<PointerEventData> onBeginDragSignal = new Signal<PointerEventData>();
	/// <summary>
	/// 拖拽中信号
	/// </summary>
	public Signal<PointerEventData> onDragSignal = new Signal<PointerEventData>();
	/// <summary>
	/// 拖拽结束信号
	/// </summary>
	public Signal<PointerEventData> onEndDragSignal = new Signal<PointerEventData>();

	protected override void OnRegister ()
	{
		base.OnRegister ();
	}

	protected override void OnUnRegister ()
	{		
		// Clears every listener so the manager's handlers don't stay attached once this view goes
		// away.
		onClickSignal.RemoveAllListeners();
		onBeginDragSignal.RemoveAllListeners();
		onDragSignal.RemoveAllListeners();
		onEndDragSignal.RemoveAllListeners();
		base.OnUnRegister ();
	}

	#region Event

	/// <summary>
	/// Set by OnBeginDrag; the next click after a drag is dropped and clears the flag, so releasing
	/// a drag doesn't also select the row.
	/// </summary>
	private bool haveDraged;
	public bool enableClick = true;
	public void OnPointerClick (PointerEventData eventData)
	{
		if (haveDraged) {
			haveDraged = false;
			return;
		}
		if (!enableClick)
			return;
		
		onClickSignal.Dispatch (this.gameObject);
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		haveDraged = true;
		onBeginDragSignal.Dispatch (eventData);
	}

	public void OnDrag (PointerEventData eventData)
	{
		onDragSignal.Dispatch (eventData);
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		onEndDragSignal.Dispatch (eventData);
	}
	#endregion
}

/// <summary>
/// The popup that hosts the wheel, turns its scroll position into curAge and saves the result.
/// </summary>
public class GameAgeGateManagerView : TallenorGenericPopupBase
{

	/// <summary>
	/// Rows cover minAge to maxAge inclusive after the "--" row; curAge is replaced by SetCurAge as
	/// soon as any scroll moves the wheel.
	/// </summary>
	public int minAge;
	public int maxAge = 99;
	public int curAge = 6;

	public GameObject scrollRect;
	public GameObject itemPrefab;
	public float itemSizeY = 60;
	public Color fromColor = new Color(1,1,1,0.5f);
	public Color toColor = Color.white;

	private Transform itemUIParent;
	private List<GameAgeGateDragView> ageGateItemList = new List<GameAgeGateDragView>();
	
	private Camera uiCamera;

	/// <summary>
	/// limitPosY is half the span of all rows plus one row. With minAge 0, maxAge 99 and itemSizeY
	/// 60 there are 101 rows, so limitPosY = 103*60*0.5 = 3090 and totalLengthY = 101*60+1 = 6061.
	/// </summary>
	private float limitPosY;
	private float totalLengthY;


	/// <summary>
	/// Its local position is the scroll offset still left to apply; Update eases it to zero and
	/// moves every row by the same world distance.
	/// </summary>
	public Transform dragRolerTrans;

	public GameObject disableOkButton;

	public GameAgeGateDragView m_DragView;

	public TallenorUITweenScaleButton m_UIOkButton;

	private bool setDefaultAge = false;
	private bool isDragItems = false;
	private bool clickToScrollItems = false;
	private bool dragToScrollitems = false;
	public float clickScrollSpeed = 15;
	public float dragScrollSpeed = 15;
	private float dragEndSpeed = 0;
	/// <summary>
	/// 拖动拖拽条距离放大比率
	/// </summary>
	public float dragFactor = 10;
	/// <summary>
	/// Screen position of the previous drag event, so each drag step moves the rows only by the
	/// distance since the last one.
	/// </summary>
	private Vector3 recrodPos = Vector2.zero;

	protected override void OnRegister ()
	{
		base.OnRegister ();
		// Falls back to this object so the open and close scale tweens always have a target; rows
		// are built before the open tween starts.
		if (m_ScaleParent == null) {
			m_ScaleParent = gameObject;
		}

		itemUIParent = scrollRect.transform;
		InitAgeItems ();
		AppearView ();
	}

	protected override void OnUnRegister ()
	{		
		// Detaches the manager from every row and from m_DragView, matching the listeners added in
		// AddAgeItem and Start.
		itemPrefab = null;
		scrollRect = null;
		m_ScaleParent = null;
		for (int i = 0; i < ageGateItemList.Count; i++) {
			GameAgeGateDragView view = ageGateItemList [i];
			view.onClickSignal.RemoveListener (onClickEvent);
			view.onBeginDragSignal.RemoveListener (onBeginDragEvent);
			view.onDragSignal.RemoveListener (onDragEvent);
			view.onEndDragSignal.RemoveListener (onEndDragEvent);
		}
		m_DragView.onBeginDragSignal.RemoveListener (onBeginDragEvent);
		m_DragView.onDragSignal.RemoveListener (onDragEvent);
		m_DragView.onEndDragSignal.RemoveListener (onEndDragEvent);
		base.OnUnRegister ();
	}
	protected override void Start ()
	{
		base.Start ();
		// The drag strip's canvas camera turns screen pointer positions into world positions.
		// m_DragView only gets drag listeners, so clicks on it do nothing.
		uiCamera = m_DragView.GetComponent<Image>().canvas.worldCamera;
		m_DragView.onBeginDragSignal.AddListener (onBeginDragEvent);
		m_DragView.onDragSignal.AddListener (onDragEvent);
		m_DragView.onEndDragSignal.AddListener (onEndDragEvent);
	}

	protected override void OnUIButtonClick (TallenorUINormalButton button)
	{
		base.OnUIButtonClick (button);
		switch (button.ButtonKey) {
		// OK saves curAge. Skip saves a fixed age of 11 and logs the extra skipped event only
		// while the first-time flow isn't over. Both close the popup.
		case "AgeGateOK":
			SaveAge ();
			CloseBtnClick ();
			TallenorFlurry.LogEvent ("FirstTimeFlow_2_AgeGate_completed");
			break;
		case "AgeGateUp":
			onClickArrawButton(false);
			break;
		case "AgeGateDown":
			onClickArrawButton(true);
			break;
		case "age_skip":
			SaveSkipAge ();
			CloseBtnClick ();
			TallenorFlurry.LogEvent ("AgeGate_Skipped");
			TallenorGlobalRecordModel globalRecordModel = TallenorRoot.GetInstance<TallenorGlobalRecordModel> ();
			if (!globalRecordModel.FirstTimeFlowOver)
				TallenorFlurry.LogEvent ("FirstTimeFlow_2a_AgeGate_skipped");
			TallenorFlurry.LogEvent ("FirstTimeFlow_2_AgeGate_completed");
			break;
		default:
			break;
		}
	}

	private void AppearView()
	{
		m_ScaleParent.transform.localScale = Vector3.zero;
		// Grows from zero to full size over 0.4 s, ignoring time scale, so the tween still runs
		// while the game is paused.
		LeanTween.scale (m_ScaleParent, Vector3.one, 0.4f).setIgnoreTimeScale (true).setEase (LeanTweenType.easeOutBack);
	}

	public void DisappearView()
	{
		// The modal is closed only in the completion callback, after the shrink has finished.
		LeanTween.scale (m_ScaleParent, Vector3.zero, 0.4f).setIgnoreTimeScale (true).setEase (LeanTweenType.easeInBack).setOnComplete (GetComponent<AppModalView>().Close);
	}

	private void InitAgeItems()
	{
		// The "--" row is added first and sits at local y 0, so the wheel opens with no age chosen
		// and the OK overlay shown.
		AddAgeItem (-1);
		for (int i = minAge; i <= maxAge ; i++) {
			AddAgeItem (i);
		}

		limitPosY = (ageGateItemList.Count+2) * itemSizeY * 0.5f;
		totalLengthY = ageGateItemList.Count * itemSizeY + 1;

		dragRolerTrans.localPosition = Vector3.zero;
		// Rows placed past -limitPosY are wrapped above the "--" row. With the numbers above, rows
		// from local y -3120 down move up by 6061, so the wheel looks continuous in both
		// directions.
		for(int i=0;i<ageGateItemList.Count;i++)
		{
			CheckoutItemPos (ageGateItemList[i].gameObject);
		}

		disableOkButton.SetActive(true);
	}

	private void AddAgeItem(int age)
	{
		GameAgeGateDragView newItem = GameAgeGateDragView.Create(itemUIParent,age,itemSizeY);
		ageGateItemList.Add (newItem);
		// The n-th row added sits at local y -(n-1)*itemSizeY, so ages grow downwards.
		newItem.transform.localPosition = Vector3.up * itemSizeY * (1 - ageGateItemList.Count);
		CheckoutItemPos (newItem.gameObject);
		newItem.SetAge (age);

		newItem.onClickSignal.AddListener (onClickEvent);
		newItem.onBeginDragSignal.AddListener (onBeginDragEvent);
		newItem.onDragSignal.AddListener (onDragEvent);
		newItem.onEndDragSignal.AddListener (onEndDragEvent);
	}

	private void Update()
	{
		// Both branches are alike apart from speed. Each frame the offset moves deltaTime*speed of
		// the way to zero, which is a quarter at speed 15 and 60 fps. It snaps to zero within 0.05
		// units, and the rows follow the offset's world movement, are wrapped, and curAge is
		// updated.
		if (clickToScrollItems) {
			Vector3 lastPos = dragRolerTrans.position;
			dragRolerTrans.localPosition = Vector3.Lerp (dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime * clickScrollSpeed);
			if(Mathf.Abs( dragRolerTrans.localPosition.y) < 0.05f)
			{
				dragRolerTrans.localPosition = Vector3.zero;
				clickToScrollItems = false;
			}
			float deltaY = dragRolerTrans.position.y - lastPos.y;
			for(int i=0;i<ageGateItemList.Count;i++)
			{
				ageGateItemList [i].transform.position += Vector3.up * deltaY;
				CheckoutItemPos (ageGateItemList [i].gameObject);
			}
			SetCurAge ();
		}
		if (dragToScrollitems) {
			Vector3 lastPos = dragRolerTrans.position;
			dragRolerTrans.localPosition = Vector3.Lerp (dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime * dragScrollSpeed);
			if(Mathf.Abs( dragRolerTrans.localPosition.y) < 0.05f)
			{
				dragRolerTrans.localPosition = Vector3.zero;
				dragToScrollitems = false;
			}
			float deltaY = dragRolerTrans.position.y - lastPos.y;
			for(int i=0;i<ageGateItemList.Count;i++)
			{
				ageGateItemList [i].transform.position += Vector3.up * deltaY;
				CheckoutItemPos (ageGateItemList [i].gameObject);
			}
			SetCurAge ();
		}
	}

	private void onClickArrawButton(bool pIsUp)
	{
		// Adds rather than sets, so repeated presses stack. "AgeGateDown" passes true, which
		// offsets downwards, moves the rows up and brings the next older row to the centre;
		// "AgeGateUp" does the opposite.
		Vector3 changePos = pIsUp ? Vector3.down * itemSizeY : Vector3.up * itemSizeY;
		dragRolerTrans.localPosition += changePos;

		dragToScrollitems = false;
		clickToScrollItems = true;
	}
	private void onClickEvent(GameObject pSelectItem)
	{
		dragToScrollitems = false;
		// The offset starts at the clicked row's position, so easing it to zero moves that row to
		// the centre; a row already at local y 0 needs no easing.
		clickToScrollItems = pSelectItem.transform.localPosition.y != 0;
		dragRolerTrans.position = pSelectItem.transform.position;
	}

	private void onBeginDragEvent(PointerEventData eventData)
	{
		// Stops any easing so the pointer alone moves the rows while dragging.
		dragToScrollitems = false;
		isDragItems = true;
		recrodPos = eventData.position;
		clickToScrollItems = false;
	}
	private void onDragEvent(PointerEventData eventData)
	{
		Vector3 prePos = uiCamera.ScreenToWorldPoint (recrodPos);
		Vector3 nowpos = uiCamera.ScreenToWorldPoint (eventData.position);
		// Only vertical movement is kept; curAge isn't updated during the drag, only while easing
		// afterwards.
		Vector3 dragOffset = Vector3.up * (nowpos.y - prePos.y);

		for(int i=0;i<ageGateItemList.Count;i++)
		{
			ageGateItemList [i].transform.position += dragOffset;
			CheckoutItemPos (ageGateItemList [i].gameObject);
			SetItemScaleAndColor (ageGateItemList [i].gameObject);
		}
		recrodPos = eventData.position;
	}

	private void onEndDragEvent(PointerEventData eventData)
	{
		isDragItems = false;
		// The offset is placed against the final frame's delta and then snapped to the nearest
		// row. Easing it to zero then carries that row to the centre and keeps the wheel moving in
		// the drag's direction.
		dragEndSpeed = eventData.delta.y * dragFactor;
		
		Vector3 changePos = Vector3.down * dragEndSpeed;
		dragRolerTrans.localPosition = changePos;

		float minOffsetY = float.MaxValue;
		Transform targetTrans = null;
		for(int i=0;i<ageGateItemList.Count;i++)
		{
			float dis = Mathf.Abs(ageGateItemList[i].transform.position.y - dragRolerTrans.position.y);
			if(dis < minOffsetY)
			{
				minOffsetY = dis;
				targetTrans = ageGateItemList[i].transform;
			}
		}
		dragRolerTrans.position = targetTrans.position;

		dragToScrollitems = true;
	}

	private void CheckoutItemPos(GameObject pItem)
	{
		// Moves one row by the full column length when it passes either limit, so a row that
		// scrolls off one end appears at the other.
		if (pItem.transform.localPosition.y < -limitPosY) {
			pItem.transform.localPosition += Vector3.up * totalLengthY;
		} else if (pItem.transform.localPosition.y > limitPosY) {
			pItem.transform.localPosition -= Vector3.up * totalLengthY;
		}
		SetItemScaleAndColor (pItem);
	}

	private void SetItemScaleAndColor(GameObject pItem)
	{
		Vector3 maxScale = Vector3.one * 1.2f;
		Vector3 minScale = Vector3.one;
		// The factor is the distance from the centre in rows, capped at 1. At y 30 with itemSizeY
		// 60 it is 0.5, giving text scale 1.1 and a colour halfway from toColor to fromColor; one
		// row or more away the text gets scale 1 and fromColor.
		float offsetFactor = Mathf.Clamp (Mathf.Abs (pItem.transform.localPosition.y) / itemSizeY, 0, 1);
		Vector3 curScale = maxScale - (maxScale - minScale) * offsetFactor;
		pItem.GetComponentInChildren<Text> ().transform.localScale = curScale;
		Color curColor = toColor - (toColor - fromColor) * offsetFactor;
		pItem.GetComponentInChildren<Text> ().color = curColor;
	}

	private void SetCurAge()
	{
		float minOffsetY = float.MaxValue;
		GameAgeGateDragView targetDragView = null;
		for(int i=0;i<ageGateItemList.Count;i++)
		{
			// Picks the row closest to local y 0.
			float dis = Mathf.Abs(ageGateItemList[i].transform.localPosition.y);
			if(dis < minOffsetY)
			{
				minOffsetY = dis;
				targetDragView = ageGateItemList[i];
			}
		}
		if (targetDragView == null)
			return;
		curAge = targetDragView.targetAge;
		// With the "--" row centred, the disable overlay is shown and the OK button is hidden; any
		// real age hides the overlay and shows OK with its scale tween.
		bool isLessZero = curAge < 0;
		disableOkButton.SetActive (isLessZero);
		if (isLessZero) {
			m_UIOkButton.StopTweenScale ();
			m_UIOkButton.gameObject.SetActive (false);
		} else {
			m_UIOkButton.gameObject.SetActive (true);
			m_UIOkButton.PlayTweenScale ();
		}
	}

	protected override bool OnBackButtonPress ()
	{
		// With no age chosen, back quits the application; otherwise the age is saved before the
		// base handler runs.
		if (curAge < 0) {
			Application.Quit ();
			return true;
		}
		
		if(curAge < 0) {
			SaveSkipAge ();
		}
		else{
			SaveAge ();
		}
		return base.OnBackButtonPress ();
	}

	private void SaveAge()
	{
		IPsdkAudience audience = PSDKMgr.Instance.GetAudience();
		// The birth year is the current calendar year minus curAge; the same age goes to the
		// play-services service with false, while the skip path passes true.
		audience.SetBirthYear( (DateTime.Now.Year - curAge) );
		
		// save Age in google play services
		TallenorGcGpgsService.Instance.SetAgeGateAge(curAge, false);
	}
	
	private void SaveSkipAge()
	{
		IPsdkAudience audience = PSDKMgr.Instance.GetAudience();
		// Skipping records a fixed age of 11 in both places.
		audience.SetBirthYear( (DateTime.Now.Year - 11));
		
		// save Age in google play services
		TallenorGcGpgsService.Instance.SetAgeGateAge(11, true);
	}
}
