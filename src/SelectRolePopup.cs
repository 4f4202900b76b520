/*
 * A popup that lets the player pick one of four recorded roles. On Start it builds one temporary
 * preview per role from the record model's saved dress list and skin color, scales the popup in,
 * and only then enables input. Clicking a preview shows its selection UI, plays a blend-tree
 * animation and moves a particle effect under it. Confirming writes the index to the record model,
 * redresses the current role, signals a lock-status update, and scales the popup out before
 * destroying it. The back button behaves like confirm once the show animation has finished.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using ZenmeNia;
using Game;

public class SelectRolePopup : GameView, IBackButtonListener
{
    [Inject]
    public IBackButtonService backButtonService { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public TallenorRoleControl roleControl { get; set; }
    [Inject]
    public TallenorDressupData dressupData { get; set; }
    public GameObject scaleParent;
    public Transform reparentTrans;
    public GameObject tempRoleParent;

    CanvasGroup selfCanvasGroup;
    TallenorRoleEntity[] tempRols;
    Animator[] tempRoleAnims;
    public RuntimeAnimatorController roleAnimController;
    public ParticleSystem selectRoleParticle;
    /// <summary>
    /// Shared index into selectUis and tempRoleAnims; only the selection UI whose index matches it
    /// is active.
    /// </summary>
    public int curSelectIndex = 0;
    public GameObject[] selectUis;

    #region implemented abstract members of GameView
    protected override void OnRegister()
    {
        base.OnRegister();
        SubscribeToBackButtonEvent();
    }
    protected override void OnUnRegister()
    {
        // Frees assets no longer referenced once the view is torn down, before the back-button
        // listener is removed.
        Resources.UnloadUnusedAssets();
        UnSubscribeFromBackButtonEvent();
        base.OnUnRegister();
    }
    protected override void Start()
    {
        base.Start();

        if (reparentTrans != null)
        {
            reparentTrans.SetParent(scaleParent.transform);
        }
        selfCanvasGroup = this.GetComponentInChildren<CanvasGroup>();
        // Input stays blocked until ShowPopup finishes, so clicks cannot reach tempRoleAnims
        // before the previews exist.
        selfCanvasGroup.blocksRaycasts = false;
        StartCoroutine(ShowPopup());
    }
    #endregion
    IEnumerator ShowPopup()
    {
        // Starts at zero scale so the later easeOutBack tween grows the popup from nothing.
        scaleParent.transform.localScale = Vector3.zero;
        curSelectIndex = recordStateModel.GetCurRoleIndex;
        for (int i = 0; i < selectUis.Length; i++)
        {
            selectUis[i].SetActive(curSelectIndex == i);
        }
        yield return new WaitForEndOfFrame();
        // Fixed at four slots, so GetRecordRoleList must hold at least four entries; pPosXs gives
        // one x offset per slot.
        tempRols = new TallenorRoleEntity[4];
        tempRoleAnims = new Animator[4];
        float[] pPosXs = new float[]{-1.25f,-0.42f , 0.42f , 1.25f};
        for (int i = 0; i < tempRols.Length; i++)
        {
            RecordRoleData pRoleData = recordStateModel.GetRecordRoleList[i];
            tempRols[i] = roleControl.CreateTempRole("tallenor", "TempRoel_" + i,null,false);
            tempRols[i].Dress.AddDressItem(pRoleData.dressList, null);
            recordStateModel.SetRoleSkinColor(tempRols[i].transform, pRoleData.skinColorIndex);
            tempRoleAnims[i] = tempRols[i].Animation.animator;
            tempRoleAnims[i].runtimeAnimatorController = roleAnimController;
            tempRols[i].transform.SetParent(tempRoleParent.transform);
            tempRols[i].transform.localScale = Vector3.one * 1;
            tempRols[i].transform.localPosition = new Vector3(pPosXs[i],-0.88f,0);
            tempRols[i].transform.eulerAngles = Vector3.up * -180;
            tempRols[i].Shadow.ShadowAngles = Vector3.right * 15;
            // Builds one preview per frame, which spreads the creation cost over four frames.
            yield return new WaitForEndOfFrame();
        }

        LeanTween.scale(scaleParent, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        // Waits out the 0.5 s scale-in before enabling clicks and back-button handling.
        yield return new WaitForSeconds(0.5f);
        selfCanvasGroup.blocksRaycasts = true;
        handleBackEvent = true;
    }
    void HidePopup()
    {
        selfCanvasGroup.blocksRaycasts = false;
        handleBackEvent = false;
        LeanTween.scale(scaleParent, Vector3.zero, 0.5f).setOnComplete(() =>
        {
            Destroy(this.gameObject);
        }).setEase(LeanTweenType.easeInBack);
    }

    public void ClickRoleByIndex(int pIndex)
    {
        curSelectIndex = pIndex;
        for (int i = 0; i < selectUis.Length; i++)
        {
            selectUis[i].SetActive(curSelectIndex == i);
        }

        // Blend is re-randomized only when the animator is not already in the Blend Tree state;
        // Random.Range with int arguments excludes the upper bound, so the value is 0, 1 or 2.
        if (!tempRoleAnims[curSelectIndex].GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
            tempRoleAnims[curSelectIndex].SetFloat("Blend", UnityEngine.Random.Range(0, 3));
        selectRoleParticle.Stop();
        Vector3 pPos = tempRoleAnims[curSelectIndex].transform.position;
        // Keeps the particle's own height and takes only the selected preview's x and z.
        pPos.y = selectRoleParticle.transform.position.y;
        selectRoleParticle.transform.position = pPos;
        selectRoleParticle.Play(true);
        tempRoleAnims[curSelectIndex].Play("Blend Tree");
    }

    public void ClickOkButton()
    {
        recordStateModel.SetCurRecordRole(curSelectIndex);
        RecordRoleData pRoleData = recordStateModel.GetCurRecordRole;
        List<string> roleDress = pRoleData.dressList;

        // Clears the apron, accessorie and hat categories before adding the saved dress list, so
        // the previous role's items in those categories do not stay on.
        roleControl.CurRole.Dress.RemoveDressItemByCategory("apron");
        roleControl.CurRole.Dress.RemoveDressItemByCategory("accessorie");
        roleControl.CurRole.Dress.RemoveDressItemByCategory("hat");
        roleControl.CurRole.Dress.AddDressItem(roleDress, null);
        recordStateModel.SetRoleSkinColor(roleControl.CurRole.transform, pRoleData.skinColorIndex);
         
        dressupData.updateLockStatusSignal.Dispatch();
        HidePopup();
    }

    #region backbutton service methods
    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }
    
    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    bool handleBackEvent = false;
    public bool HandleBackButtonPress()
    {
        // Before the popup has finished showing, or once hiding has started, the press is still
        // reported as handled but does nothing.
        if(!handleBackEvent)
        {
            return true;
        }
        ClickOkButton();
        return true;
    }
    #endregion
}
