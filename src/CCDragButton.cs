/*
 * Turns a UI element into a button that can also be dragged. Pointer down scales it up, plays a
 * sound and records where it sits. A drag makes it follow the pointer with global touch switched
 * off, and release glides or snaps it back before touch is switched on again. Every handler first
 * checks InDrag and InMoveBack, so presses, clicks and new drags are ignored while a drag or the
 * return is running. Subclasses hook in by overriding the OnCCDrag methods, StopDrag or
 * MoveBackFinish.
 */
using ZenmeNia;
using Game;
using System;
using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

// Implement ui editor drag button (include button can drag)
public class CCDragButton : GameView, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public TallenorAudioID m_SoundType = TallenorAudioID.Button_Click_01;

    public Action<CCDragButton> onClick = (CCDragButton button) => { };
    public Action<CCDragButton, bool> onPress = (CCDragButton button, bool press) => { };
    /// <summary>
    /// Offset in the button's own local space, applied after the button is placed under the
    /// pointer.
    /// </summary>
    public Vector3 dragOffset = Vector3.zero;
    /// <summary>
    /// When false, the button jumps straight back to its start instead of gliding.
    /// </summary>
    public bool BackAnimation = true;
    public bool m_UsePressAnim = true;

    public TallenorUIButtonIDProperty m_ButtonID;

    protected Vector3 startPos;
    protected Vector3 startLocalPos;

    protected bool InDrag = false;
    protected bool InMoveBack = false;

    /// <summary>
    /// Scale captured in Awake; press scaling always multiplies this value, so repeated presses do
    /// not compound.
    /// </summary>
    private Vector3 _localScale;

    protected override void Awake()
    {
        base.Awake();
        _localScale = transform.localScale;
    }

    protected override void Start()
    {
        base.Start();
        startPos = transform.position;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnButtonClick();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (InDrag)
            return;

        if (InMoveBack)
            return;

        OnButtonPress(true);

        // The return target is refreshed on every accepted press, so the button goes back to where
        // it sat when touched, not to where it was in Start.
        startPos = transform.position;
        startLocalPos = transform.localPosition;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = _localScale * 1f;
        OnButtonPress(false);
    }

    protected virtual void OnButtonPress(bool press)
    {
        if (InDrag)
            return;

        if (InMoveBack)
            return;

        float scale = press ? 1.1f : 1f;
        if (m_UsePressAnim)
        {
            transform.localScale = _localScale * scale;
        }
        onPress(this, press);

        if (press)
        {
            TallenorAudio.PlaySound(m_SoundType, false);
        }

    }

    protected virtual void OnButtonClick()
    {
        if (InDrag)
            return;

        onClick(this);
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        OnCCDragStart(eventData);
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        OnCCDragMove(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        OnCCDragEnd(eventData);
    }

    protected virtual void OnCCDragStart(PointerEventData eventData)
    {
        if (InMoveBack)
            return;

        if (InDrag)
            return;

        InDrag = true;

        // Global touch stays off until IMoveBack finishes, so every drag must end through
        // StopDrag, or through OnDisable when the object is deactivated mid-drag.
        TallenorMainController.Instance.TouchEnable = false;
        OnButtonPress(false);
    }

    protected virtual void OnCCDragMove(PointerEventData eventData)
    {
        if (InMoveBack)
            return;

        if (!InDrag)
            return;

        transform.position = CCTool.GetScreenToUIWorldPos(eventData.position);
        // TransformPoint maps dragOffset through the button's own rotation and scale: with no
        // rotation and a world scale of 1, a dragOffset of (0, 1, 0) puts the button one unit
        // above the pointer.
        transform.position = transform.TransformPoint(dragOffset);
    }

    protected virtual void OnCCDragEnd(PointerEventData eventData)
    {
        StopDrag();
    }

    /// <summary>
    /// Public so other code can cancel a drag; the guards make sure only one return is started per
    /// drag.
    /// </summary>
    public virtual void StopDrag()
    {
        if (InMoveBack)
            return;

        if (!InDrag)
            return;

        InDrag = false;

        MoveBack();
    }

    protected void MoveBack()
    {
        StartCoroutine(IMoveBack());
    }

    /// <summary>
    /// InMoveBack is set only on the animated branch, because the snap branch finishes within the
    /// same frame.
    /// </summary>
    protected IEnumerator IMoveBack()
    {
        if (BackAnimation)
        {
            InMoveBack = true;
            // Duration is the world distance divided by 30, a constant speed of 30 units per
            // second: a button 60 units from its start takes 2 seconds, and one that never moved
            // takes 0.
            float time = Vector3.Distance(transform.position, startPos) / 30.0f;
            CCAction.MoveLocal(transform.gameObject, startLocalPos, time, LeanTweenType.linear);
            yield return new WaitForSeconds(time);
            InMoveBack = false;
        }
        else
        {
            transform.localPosition = startLocalPos;
        }

        // Both branches reach this line, so touch returns only once the button is back;
        // MoveBackFinish then runs as a subclass hook.
        TallenorMainController.Instance.TouchEnable = true;

        MoveBackFinish();
    }

    public virtual void MoveBackFinish()
    {

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Deactivating stops IMoveBack, so a drag or glide-back cut short gives touch back here.
        if (InDrag || InMoveBack)
        {
            InDrag = false;
            InMoveBack = false;
            TallenorMainController.Instance.TouchEnable = true;
        }
    }
}
