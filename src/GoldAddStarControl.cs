/*
 * Spawns gold stars that fly from m_FlowTrans's on-screen spot to StarEndObj whenever
 * GameGlodControl.goldAddSignal fires. Each star carries a share of the score and passes it to the
 * supplied callback on arrival. Stars take one of five slot indices, preferring slots no listed
 * star holds. Dragging across stars sends them to the end at once. Only one batch plays at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZenmeNia;
using TabTale;
using Game;

public class GoldAddStarControl : GameView
{
    [SerializeField]
    private GameObject StarEndObj;
    [SerializeField]
    private GameObject StarParentRoot;

    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [SerializeField]
    private GameGlodControl goldControl { get; set; }

    Action<int> AddScore;

    private int NeedAddStatusValue;

    private Camera renderCamera;

    private float m_Time;
    private int m_StarCount;
    public static Transform m_FlowTrans;

    private bool IsPlayStar = false;

    private List<GameMoveStar> mListStars = new List<GameMoveStar>();
    Vector3[] mStatusValueObjsPos = new Vector3[]{
        new Vector3(-200, -5),
        new Vector3(-100, -5),
        new Vector3(0, -5),
        new Vector3(100, -5),
        new Vector3(200, -5),
    };

    protected override void Start()
    {
        mListStars = new List<GameMoveStar>();
        renderCamera = GetComponentInParent<Canvas>().worldCamera;
        base.Start();
    }

    protected override void AddListeners()
    {
        if (goldControl == null)
        {
            goldControl = GetComponent<GameGlodControl>();
        }
        TallenorMainController.FingerControl.ForceEnable = true;
        goldControl.goldAddSignal.AddListener(CreateStar);
        dragGestureSignal.AddListener(OnSceneDrag);
        base.AddListeners();
    }


    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        goldControl.goldAddSignal.RemoveListener(CreateStar);
        dragGestureSignal.RemoveListener(OnSceneDrag);
        TallenorMainController.FingerControl.ForceEnable = false;
    }

    void CreateStar(int starCount, int targetScore, float time, Action<int> onAddScore)
    {
        // A request that arrives while a batch plays is dropped, together with its score and
        // callback.
        if (IsPlayStar)
            return;
        m_Time = time;
        m_StarCount = starCount;
        AddScore = onAddScore;
        StartCoroutine(StartPlayStar(starCount, targetScore));
    }

    int GetRandomIndex()
    {
        // If listed stars hold slots 0 and 3, the pick is among 1, 2 and 4. When all five are
        // held, any slot from 0 to 4 may repeat.
        List<int> canUseList = new List<int> { 0, 1, 2, 3, 4 };

        foreach (GameMoveStar star in mListStars)
        {
            if (canUseList.Contains(star.KeyIndex))
            {
                canUseList.Remove(star.KeyIndex);
            }
        }
        int tListCount = canUseList.Count;
        if (tListCount == 0)
        {
            return CCRandom.Range(0, 5);
        }

        return canUseList[UnityEngine.Random.Range(0, tListCount)];
    }

    IEnumerator StartPlayStar(int starCount, int targetScore)
    {
        // The running sum carries over between calls, and a batch plays only while the sum is
        // above zero.
        NeedAddStatusValue += targetScore;

        if (NeedAddStatusValue <= 0)
            yield break;

        IsPlayStar = true;

        int starValue = targetScore / starCount;
        while (starCount > 0)
        {
            if (starCount == 1)
            {
                starValue = targetScore;
            }
            starCount--;
            CreatDropStar(starValue);
            targetScore -= starValue;
            // Stars are spaced evenly across m_Time; for example, 1 s with 4 stars gives 0.25 s
            // apart.
            yield return new WaitForSeconds(m_Time / m_StarCount);

        }
        IsPlayStar = false;
    }

    protected void CreatDropStar(int starValue)
    {
        int tIndex = GetRandomIndex();
        // The world position is projected to the screen by the main camera and back into the UI
        // camera's space, so the star appears over the scene object. m_FlowTrans must be assigned
        // first.
        Vector3 screenPos = TallenorMainController.MainCamera.WorldToScreenPoint(m_FlowTrans.position);

        GameObject pObj = TallenorLoad.Instantiate("GoldAddStar", StarParentRoot.transform, TallenorLoad.TransStayOption.Non);
        pObj.SetActive(true);
        pObj.transform.localScale = Vector3.one;
        pObj.transform.position = TallenorMainController.UICamera.ScreenToWorldPoint(screenPos);
        pObj.transform.SetAsLastSibling();
        var pMoveScript = pObj.GetComponentInChildren<GameMoveStar>();
        pMoveScript.init(screenPos, StarEndObj.transform, starValue, tIndex);
        // A star leaves the list when it starts moving, which frees its slot for new stars.
        pMoveScript.StartMoveEvent = RemoveStar;
        pMoveScript.EndMoveEvent = AddScore;
        mListStars.Add(pMoveScript);
    }

    public void RemoveStar(GameMoveStar pStar)
    {
        if (mListStars.Contains(pStar))
        {
            mListStars.Remove(pStar);
        }
    }

    void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
            case ContinuousGesturePhase.Updated:
            // During a drag, stars under the pointer, hit-tested through the canvas camera, skip
            // straight to their end.
            List<GameMoveStar> gameMoveStars = CCCollider.GetComponents<GameMoveStar>(renderCamera, Input.mousePosition);
            foreach (GameMoveStar pStar in gameMoveStars)
            {
                pStar.MoveToEnd();
            }
            break;
            case ContinuousGesturePhase.Ended:
                break;
        }
    }
}
