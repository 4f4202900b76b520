/*
 * Spawns iconCount clones of a Resources prefab under this object and splits totalValue across
 * them. A coroutine drops the clones one at a time into random spots, then fires fallFinished.
 * After waitFlyTime it calls FlyIcons, which locks touch and calls SetIconFlyed on each icon in
 * turn. OnIconTouchedEvent is registered as every icon's iconTouchedEvent. It sends the icon to
 * flyTarget, reports that icon's value through flyOneIconFinished and fires flyFinished once the
 * flown count reaches the list size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CommonIconAnimControl : MonoBehaviour 
{
    public GameObject flyTarget;
    public Action fallFinished;
    public Action flyFinished;
    public Action<int> flyOneIconFinished;
    
    /// <summary>
    /// Loaded with Resources.Load for every clone, and the prefab must carry a CommonIconEvent
    /// component, which Start reads from each clone.
    /// </summary>
    public string iconPrefab = "Gold_Prefab";
    public Vector3 createArea1 = Vector3.zero;
    public Vector3 createArea2 = Vector3.zero;
    /// <summary>
    /// Length of each icon's drop tween, while fallDuration is the stagger between successive drops
    /// and between successive fly starts.
    /// </summary>
    public float fallTime = 1;
    public float fallDuration = 0.2f;
    public Vector3 endArea1 = Vector3.zero;
    public Vector3 endArea2 = Vector3.zero;
    public float flyTime = 1;
    public Vector3 iconScale = Vector3.one;
    
    public int iconCount = 5;
    public int totalValue = 100;
    public float waitFlyTime = 1;

    public bool handleBackEvent;
    List<CommonIconEvent> iconUisList = new List<CommonIconEvent>();
    int curFlyrCount = 0;
    bool iconHaveFlyed = false;
 
	/// <summary>
	/// Unity runs Start later, before this object's first frame, so the caller can set the public
	/// fields on the returned component right after this call.
	/// </summary>
	public static CommonIconAnimControl CreateIcons(Transform pUiParent)
	{
		GameObject pAnimControl = new GameObject("CommonIconAnimControl");
		CommonIconAnimControl mAnimControl = pAnimControl.AddComponent<CommonIconAnimControl>();
		pAnimControl.transform.SetParent(pUiParent);
		pAnimControl.transform.localPosition = Vector3.zero;
		pAnimControl.transform.localScale = Vector3.one;
		pAnimControl.transform.localEulerAngles = Vector3.zero;

		return mAnimControl;
	}

	void Start()
    {
        // With no icons to show, the object removes itself and none of the callbacks ever fire.
        if (iconCount < 1)
        {
            Destroy(this.gameObject);
            return;
        }

        // Integer split with the remainder on the last icon: totalValue 100 and iconCount 3 give
        // shares 33 and 33, and the last icon gets 100 - 66 = 34, so the values always sum to
        // totalValue.
        int pGetValue = totalValue;
        int pShareValue = totalValue / iconCount;
        for (int i = 0; i < iconCount; i++)
        {
            GameObject pIcon = Resources.Load<GameObject>(iconPrefab);
            pIcon = Instantiate(pIcon);
            pIcon.transform.SetParent(transform);
            pIcon.transform.localEulerAngles = Vector3.zero;
            pIcon.transform.localScale = iconScale;
            pIcon.name = iconPrefab + i.ToString();

            // One random scalar scales the whole difference, so spawn points lie on the line
            // segment between createArea1 and createArea2 rather than inside a box.
            Vector3 pCreatePos = (createArea2 - createArea1) * UnityEngine.Random.value + createArea1;
            pIcon.transform.position = pCreatePos;
            pIcon.SetActive(false);
            CommonIconEvent pIconEvent = pIcon.GetComponent<CommonIconEvent>();
            pIconEvent.SetTouchDisable();
            pIconEvent.iconValue = (i == iconCount - 1) ? pGetValue : pShareValue;
            iconUisList.Add(pIconEvent);
            pGetValue -= pShareValue;
        }

        StartCoroutine(StartFallIcons());
    }
    
    public void DestoryIcons()
    {
        Destroy(gameObject);
    }
    
    IEnumerator StartFallIcons()
    {
        for(int i = 0; i < iconUisList.Count; i++)
        {
            ZenmeNia.TallenorAudio.PlaySound ("showPopupAudio",false);
            iconUisList[i].gameObject.SetActive(true);
            Vector3 pTargetPos = (endArea2 - endArea1) * UnityEngine.Random.value + endArea1;
            // Y bounces while X moves linearly over the same time, and the icon only becomes
            // touchable when the X tween completes.
            LeanTween.moveY(iconUisList[i].gameObject, pTargetPos.y, fallTime).setEase(LeanTweenType.easeOutBounce).setOnComplete(delegate(){
                ZenmeNia.TallenorAudio.PlaySound ("sound_effect/coins_fall_02",false);
            });
            LeanTween.moveX(iconUisList[i].gameObject, pTargetPos.x, fallTime).setOnComplete(iconUisList[i].SetTouchEnable);
            iconUisList[i].iconTouchedEvent = OnIconTouchedEvent;
            yield return new WaitForSeconds(fallDuration);
        }

        // The loop already waited fallDuration after starting the last drop, so this extra wait
        // lets that drop finish its full fallTime before fallFinished fires.
        yield return new WaitForSeconds(fallTime - fallDuration);

        if (fallFinished != null)
        {
            fallFinished();
        }

        handleBackEvent = true;
        yield return new WaitForSeconds(waitFlyTime);
        FlyIcons();
    }
    
    void OnIconTouchedEvent(CommonIconEvent pCoinEvent)
    {
        // The target position is read when the touch happens, so moving flyTarget later does not
        // redirect icons already in flight.
        LeanTween.move(pCoinEvent.gameObject, flyTarget.transform.position, flyTime).setOnComplete(delegate(){
            if (flyOneIconFinished != null)
            {
                flyOneIconFinished(pCoinEvent.iconValue);
            }
            pCoinEvent.gameObject.SetActive(false);
            ZenmeNia.TallenorAudio.PlaySound("sound_effect/coins_fall_01",false);
            // Shared counter across all icons, and flyFinished fires when it reaches the icon
            // count.
            curFlyrCount++;
            if (curFlyrCount >= iconUisList.Count)
            {
                if (flyFinished != null)
                {
                    flyFinished();
                }
            }
        });
    }
    
    IEnumerator StartFlyIcons()
    {
        for (int i = 0; i < iconUisList.Count; i++)
        {
            iconUisList[i].SetIconFlyed();
            yield return new WaitForSeconds(fallDuration);
        }
    }
    
    public void FlyIcons()
    {
        // Public callers and the automatic call at the end of the fall coroutine can both reach
        // this, and the flag makes every call after the first do nothing.
        if (iconHaveFlyed)
            return;
        
        iconHaveFlyed = true;
        for (int i = 0; i < iconUisList.Count; i++)
        {
            iconUisList[i].SetTouchDisable();
        }
        StartCoroutine(StartFlyIcons());
    }
}
