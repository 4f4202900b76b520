/*
 * Shows tutorial hints on a UI canvas by animating one of four guide images. The drag image slides
 * in a set direction, while the rotate, lay-rotate and shake images blink by fading their alpha.
 * Each Show method points m_GuideImage at its image, positions it, sets m_InGuide and restarts the
 * matching coroutine. The coroutine's handle is kept in a field so a later call or Stop can end
 * it. Callers steer the active hint with SetDragPress while a touch is held, AddGuideFrame to
 * close it after enough calls, and SetLoopEnable to bring it back after five idle seconds.
 */
using System.Collections;
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

public class CakeGuide : MonoBehaviour
{
    [SerializeField]
    Image m_DragGuide;
    [SerializeField]
    Image m_RotateGuide;
    [SerializeField]
    Image m_LayRotateGuide;
    [SerializeField]
    Image m_ShakeGuide;

    Coroutine m_FadeCoroutine;
    Coroutine m_MoveCoroutine;

    [HideInInspector]
    public Image m_GuideImage;

    /// <summary>
    /// Anchor the slide loop returns to on each cycle; only the drag-guide overloads set it.
    /// </summary>
    Vector3 m_DragGuidePos;
    /// <summary>
    /// These flags stay set once the slide or blink loop has run; SetDragPress reads them to choose
    /// which loop to pause.
    /// </summary>
    bool m_IsMove;
    bool m_IsFade;
    int m_FrameCount;
    bool m_LoopEnable;
    Coroutine m_LoopCoroutine;
    /// <summary>
    /// Idle-timer state for GuideLoop: m_InWait marks that m_StartTime holds the moment the guide
    /// was first seen hidden.
    /// </summary>
    bool m_InWait;
    float m_StartTime;
    bool m_InGuide;

    /// <summary>
    /// Without a parent, the first object tagged Canvas_UI is used, falling back to the first
    /// Canvas under the UI camera; the cake_guide prefab is then instantiated under it.
    /// </summary>
    public static CakeGuide Create(Transform parent = null)
    {
        if (parent == null)
        {
            GameObject canvasObject = GameObject.FindGameObjectWithTag("Canvas_UI");
            if (canvasObject != null)
            {
                parent = canvasObject.transform;
            }
            if (parent == null)
            {
                parent = TallenorMainController.UICamera.GetComponentInChildren<Canvas>().transform;
            }
        }
        return TallenorLoad.Instantiate<CakeGuide>("cake_guide", parent, TallenorLoad.TransStayOption.Non);
    }

    public void ShowDragGuide(Vector3 position, GuideArrowType type)
    {
        m_InGuide = true;
        m_FrameCount = 0;
        m_GuideImage = m_DragGuide;
        m_GuideImage.transform.position = position;
        m_DragGuidePos = m_GuideImage.transform.position;

        // The slide moves along the image's negative right axis, so each angle turns that axis
        // toward the named direction: 0 slides left, 180 right, 90 down and -90 up, in the
        // parent's space. Any other type keeps the previous rotation.
        switch (type)
        {
            case GuideArrowType.Down:
                m_GuideImage.transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case GuideArrowType.Up:
                m_GuideImage.transform.localEulerAngles = new Vector3(0, 0, -90);
                break;
            case GuideArrowType.Left:
                m_GuideImage.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case GuideArrowType.Right:
                m_GuideImage.transform.localEulerAngles = new Vector3(0, 0, 180);
                break;
        }

        m_GuideImage.gameObject.SetActive(true);
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
        }
        m_MoveCoroutine = StartCoroutine(UpdateDragPos());
    }

    public void ShowDragGuide(Vector3 startPos, Vector3 endPos)
    {
        m_InGuide = true;
        m_FrameCount = 0;

        m_GuideImage = m_DragGuide;
        m_GuideImage.transform.position = startPos;
        m_DragGuidePos = m_GuideImage.transform.position;
        // FromToRotation turns the image's left axis onto endPos - startPos, which becomes the
        // slide direction. For example, start (0,0,0) and end (0,5,0) give -90 degrees about z and
        // a slide of 2 units upward. The slide length does not depend on how far away endPos is.
        m_GuideImage.transform.rotation = Quaternion.FromToRotation(Vector3.left, endPos - startPos);

        m_GuideImage.gameObject.SetActive(true);
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
        }
        m_MoveCoroutine = StartCoroutine(UpdateDragPos());
    }

    public void ShowDragGuide(Vector3 startPos, Vector3 rotate_start, Vector3 rotate_end)
    {
        m_InGuide = true;
        m_FrameCount = 0;

        m_GuideImage = m_DragGuide;
        m_GuideImage.transform.position = startPos;
        m_DragGuidePos = m_GuideImage.transform.position;
        // Same as the previous overload, except the direction runs from rotate_start to rotate_end
        // rather than from startPos.
        m_GuideImage.transform.rotation = Quaternion.FromToRotation(Vector3.left, rotate_end - rotate_start);
        m_GuideImage.gameObject.SetActive(true);
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
        }
        m_MoveCoroutine = StartCoroutine(UpdateDragPos());
    }

    public void ShowShakeDragGuide(Vector3 startPos, Vector3 rotate_start, Vector3 rotate_end)
    {
        m_InGuide = true;
        m_FrameCount = 0;

        // The shake image blinks in place rather than sliding, and only the blink coroutine is
        // restarted.
        m_GuideImage = m_ShakeGuide;
        m_GuideImage.transform.position = startPos;
        m_GuideImage.transform.rotation = Quaternion.FromToRotation(Vector3.left, rotate_end - rotate_start);

        m_GuideImage.gameObject.SetActive(true);
        if (m_FadeCoroutine != null)
        {
            StopCoroutine(m_FadeCoroutine);
        }
        m_FadeCoroutine = StartCoroutine(UpdateDragAlpha());
    }

    /// <summary>
    /// Reshows whichever image the last Show call chose, always with the blink animation; GuideLoop
    /// calls it after an idle spell.
    /// </summary>
    void ShowGuide()
    {
        m_InGuide = true;
        m_FrameCount = 0;
        m_GuideImage.gameObject.SetActive(true);
        if (m_FadeCoroutine != null)
        {
            StopCoroutine(m_FadeCoroutine);
        }
        m_FadeCoroutine = StartCoroutine(UpdateDragAlpha());
    }

    public void ShowRotateGuide()
    {
        m_InGuide = true;
        m_FrameCount = 0;
        m_GuideImage = m_RotateGuide;
        m_GuideImage.gameObject.SetActive(true);
        StopLoops();
        m_FadeCoroutine = StartCoroutine(UpdateDragAlpha());
    }

    public void ShowRotateGuide(Vector3 pos)
    {
        m_InGuide = true;
        m_FrameCount = 0;
        m_GuideImage = m_RotateGuide;
        m_GuideImage.transform.position = pos;
        m_GuideImage = m_RotateGuide;
        m_GuideImage.gameObject.SetActive(true);
        StopLoops();
        m_FadeCoroutine = StartCoroutine(UpdateDragAlpha());
    }

    public void ShowLayRotateGuide(Vector3 pos)
    {
        m_InGuide = true;
        m_FrameCount = 0;
        m_GuideImage = m_LayRotateGuide;
        m_GuideImage.transform.position = pos;
        m_GuideImage = m_LayRotateGuide;
        m_GuideImage.gameObject.SetActive(true);
        StopLoops();
        m_FadeCoroutine = StartCoroutine(UpdateDragAlpha());
    }

    IEnumerator UpdateDragAlpha()
    {
        m_IsFade = true;
        m_GuideImage.SetImageAlpha(1);
        while (true)
        {
            // Holds full alpha for half a second, then yields on CCAction.MoveImageAlpha to fade
            // out and back in, 0.3 seconds each way.
            yield return new WaitForSeconds(0.5f);
            yield return CCAction.MoveImageAlpha(m_GuideImage, 0, 0.3f);
            yield return CCAction.MoveImageAlpha(m_GuideImage, 1, 0.3f);
        }
    }

    public void Stop()
    {
        m_InGuide = false;
        m_FrameCount = 0;
        StopLoops();
        // The image stays assigned, so ShowGuide can bring the same hint back later.
        m_GuideImage.gameObject.SetActive(false);
    }

    /// <summary>Stops the slide and blink loops.</summary>
    void StopLoops()
    {
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
        }
        if (m_FadeCoroutine != null)
        {
            StopCoroutine(m_FadeCoroutine);
        }
    }

    public void SetDragPress(bool inPress)
    {
        if (!m_InGuide)
            return;

        // While pressed, the slide freezes where it is, and the blink stops at half alpha.
        if (inPress)
        {
            if (m_IsMove)
            {
                if (m_MoveCoroutine != null)
                {
                    StopCoroutine(m_MoveCoroutine);
                }
            }

            if (m_IsFade)
            {
                if (m_FadeCoroutine != null)
                {
                    StopCoroutine(m_FadeCoroutine);
                }
                m_GuideImage.SetImageAlpha(0.5f);
            }
        }
        else
        {
            // On release the blink restarts from full alpha; the slide loop is not restarted here,
            // so a drag guide stays where it stopped until the next ShowDragGuide.
            if (m_IsMove)
            {
                if (m_MoveCoroutine != null)
                {
                    StopCoroutine(m_MoveCoroutine);
                }
            }

            if (m_IsFade)
            {
                if (m_FadeCoroutine != null)
                {
                    StopCoroutine(m_FadeCoroutine);
                }
                m_FadeCoroutine = StartCoroutine(UpdateDragAlpha());
            }
        }
    }

    IEnumerator UpdateDragPos()
    {
        m_IsMove = true;
        m_GuideImage.transform.position = m_DragGuidePos;
        m_GuideImage.SetImageAlpha(1);
        // Each cycle snaps back to the anchor at full alpha, tweens 2 world units along the
        // image's negative right axis over 0.8 seconds and waits for it. It then fades out over
        // 0.3 seconds and pauses another 0.3 before repeating.
        while (true)
        {
            m_GuideImage.transform.position = m_DragGuidePos;
            m_GuideImage.SetImageAlpha(1);
            LeanTween.move(m_GuideImage.gameObject, m_DragGuidePos + m_GuideImage.transform.right * -2, 0.8f);
            yield return new WaitForSeconds(0.8f);
            yield return CCAction.MoveImageAlpha(m_GuideImage, 0, 0.3f);
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void AddGuideFrame()
    {
        if (!m_InGuide)
            return;

        // Every Show method, Stop and SetLoopEnable reset this counter; the 21st call after that
        // hides the guide.
        m_FrameCount++;
        if (m_FrameCount > 20)
        {
            Stop();
        }
    }

    public void SetLoopEnable(bool enable)
    {
        m_FrameCount = 0;
        if (m_LoopCoroutine != null)
        {
            StopCoroutine(m_LoopCoroutine);
        }
        if (enable)
        {
            m_LoopCoroutine = StartCoroutine(GuideLoop());
        }
    }

    IEnumerator GuideLoop()
    {
        // Polls once per frame. If Stop runs at time 10, the hint returns on the first frame after
        // time 15, and because ShowGuide sets m_InGuide, the next frame clears the wait again.
        while (true)
        {
            if (m_InGuide)
            {
                m_InWait = false;
            }
            else
            {
                if (!m_InWait)
                {
                    m_StartTime = Time.time;
                    m_InWait = true;
                }
                else
                {
                    if (Time.time - m_StartTime > 5f)
                    {
                        ShowGuide();
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public bool InGuide
    {
        get
        {
            return m_InGuide;
        }
    }

    public void SetRotateUnClock()
    {
        // A 180-degree turn about y mirrors the flat rotate image; the Show methods do not reset
        // this rotation, so the mirror stays for later calls.
        m_RotateGuide.transform.localEulerAngles = new Vector3(0, 180.0f, 0);
    }

}
