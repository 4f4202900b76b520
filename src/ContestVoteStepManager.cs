/*
 * Runs the contest vote step, a sequence of five rounds. In each round two generated dishes slide
 * in on plates, the player taps one side, and random percentages decide a winner. InitUi must run
 * first: it caches the canvas group, the two percentage texts and the plate shadows, and parks
 * every element off-screen or at zero scale. StartVoteProgress then opens the canvas and chains
 * ProcessVoteOperation and ProcessVoteClickResult coroutines, one pair per round. The shared
 * counter totalCompleteNum drives both the badge index and the end of the loop. After the fifth
 * round voteStepEndSignal is dispatched; SkipVoteStep instead stops both coroutines and hides
 * everything without dispatching it.
 */
using UnityEngine;
using System.Collections;
using System;
using TabTale;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using Game;
using UnityEngine.UI;
using ZenmeNia;

public class ContestVoteStepManager : GameView
{
	//step 01
	public GameObject voteTitleUi;
	public GameObject nextButton;

	//step 02
	public GameObject voteVsUi;

	public Button voteLeftBtn;
	public Button voteLeftArea;
	/// <summary>
	/// Not assigned in the inspector; InitUi finds it as the first Text under the left button's
	/// grandparent, including inactive ones.
	/// </summary>
	private Text voteLeftText;
	public ParticleSystem voteLeftParticle;
	public ParticleSystem voteFoodLeftParticle;

	public Button voteRightBtn;
	public Button voteRightArea;
	private Text voteRightText;
	public ParticleSystem voteRightParticle;
	public ParticleSystem voteFoodRightParticle;

	/// <summary>
	/// Number of votes cast so far. It is incremented before ProcessVoteClickResult starts, so
	/// inside that coroutine it runs 1 to 5 and is used both as a badge index and as the round
	/// limit.
	/// </summary>
	private int totalCompleteNum=0;

	//step 03
	public GameObject voteBottomUi;
	/// <summary>
	/// One badge per finished round at indices 0 to 4, plus the final badge at index
	/// totalCompleteNum, which is 5 after the last round. The array therefore needs at least six
	/// entries.
	/// </summary>
	public GameObject[] voteCompleteUis;

	public GameObject leftPlate;
	/// <summary>
	/// First child of leftPlate, looked up in InitUi. It is shown only while the plate rests at its
	/// centre position.
	/// </summary>
	private GameObject leftPlateShadow;

	public GameObject rightPlate;
	private GameObject rightPlateShadow;

	/// <summary>
	/// Root objects built by CreateFoodByType for the current round. They are destroyed when the
	/// plates finish sliding out, and stay null for recipe types the switches do not handle.
	/// </summary>
	private GameObject leftFoodParent;
	private GameObject rightFoodParent;

	private CanvasGroup selfCanvasGroup;
	public AnimationCurve voteBtnScaleCurve;

	public Signal voteStepEndSignal = new Signal();
	public Canvas selfCanvas;
	/// <summary>
	/// Holds the latest ProcessVoteOperation run so SkipVoteStep can stop it. It is reassigned for
	/// every round.
	/// </summary>
	private Coroutine processOperationCoro;
	private Coroutine processVoteClickCoro;

	[Inject]
	public ContestData contestData{ get; set; }

	protected override void OnRegister ()
	{
		base.OnRegister ();
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister ();
	}

	#region Public Method

	public void InitUi()
	{
		// The component lookup and text lookups below are cached here, so HideUi, SkipVoteStep and
		// StartVoteProgress all depend on InitUi having run.
		selfCanvasGroup = GetComponent<CanvasGroup>();
		selfCanvasGroup.blocksRaycasts = false;
		selfCanvas.enabled = false;

		// Off-screen start positions. The title sits at y 460 and the bottom bar at y -440, and
		// StartVoteProgress tweens them to 300 and -330.
		voteTitleUi.transform.localPosition = new Vector3(0f,460f,0f);
		voteVsUi.transform.localScale = Vector3.zero;

		voteLeftBtn.transform.localScale = Vector3.zero;
		voteLeftText = voteLeftBtn.transform.parent.parent.GetComponentInChildren<Text>(true);
		voteLeftText.transform.parent.localScale = Vector3.zero;

		voteRightBtn.transform.localScale = Vector3.zero;
		voteRightText = voteRightBtn.transform.parent.parent.GetComponentInChildren<Text>(true);
		voteRightText.transform.parent.localScale = Vector3.zero;

		// Called only to put initial percentages into the texts; the returned particle is ignored
		// here.
		UpdateVoteNumText();

		voteBottomUi.transform.localPosition = Vector3.down*440;

		for(int i=0;i<voteCompleteUis.Length;i++)
		{
			voteCompleteUis[i].transform.localScale = Vector3.zero;
		}

		// Plates start outside the view at x 2.22 and -2.22. ProcessVoteOperation slides them to
		// 0.59 and -0.59 and both exit paths return them to these x values.
		leftPlate.transform.localPosition = new Vector3(2.22f,0.57f,4.655f);
		leftPlateShadow = leftPlate.transform.GetChild(0).gameObject;
		leftPlateShadow.SetActive(false);

		rightPlate.transform.localPosition = new Vector3(-2.22f,0.57f,4.655f);
		rightPlateShadow = rightPlate.transform.GetChild(0).gameObject;
		rightPlateShadow.SetActive(false);
	}

	public void HideUi()
	{
		// Removes the named handler from the buttons and every listener from the tap areas, so no
		// vote can start while the UI animates away.
		voteLeftBtn.onClick.RemoveListener(OnVoteBtnClickLeft);
		voteRightBtn.onClick.RemoveListener(OnVoteBtnClickRight);

		voteLeftArea.onClick.RemoveAllListeners();
		voteRightArea.onClick.RemoveAllListeners();

		// The canvas is switched off only when the 0.5 second title tween completes, so the exit
		// animations remain visible until then.
		LeanTween.moveLocalY(voteTitleUi,460f,0.5f).setOnComplete(()=>
		{
			selfCanvas.enabled = false;
		});
		LeanTween.moveLocalY(voteBottomUi,-440f,0.5f);

		LeanTween.scale(voteVsUi,Vector3.zero,0.4f);

		// Food is destroyed after the plate is back off-screen. The null check covers skipping
		// before any food was created.
		LeanTween.moveLocalX(leftPlate,2.22f,0.5f).setOnComplete(()=>
		{
			if(leftFoodParent!=null)
				Destroy(leftFoodParent);
		});
		LeanTween.scale(voteLeftBtn.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);
		LeanTween.scale(voteLeftText.transform.parent.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);

		LeanTween.moveLocalX(rightPlate,-2.22f,0.5f).setOnComplete(()=>
		{
			if(rightFoodParent!=null)
				Destroy(rightFoodParent);
		});
		LeanTween.scale(voteRightBtn.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);
		LeanTween.scale(voteRightText.transform.parent.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);
	}	

	#endregion

	/// <summary>
	/// Must be run as a coroutine. After the 0.5 second intro wait it hands off to
	/// ProcessVoteOperation and finishes, leaving the round loop to that chain.
	/// </summary>
	public IEnumerator StartVoteProgress()
	{
		selfCanvas.enabled = true;

		LeanTween.moveLocalY(voteTitleUi,300f,0.4f).setEase(LeanTweenType.easeOutBack);
		LeanTween.moveLocalY(voteBottomUi,-330f,0.4f).setEase(LeanTweenType.easeOutBack);

		yield return new WaitForSeconds(0.5f);

		processOperationCoro = StartCoroutine(ProcessVoteOperation());
	}

	//user vote
	private IEnumerator ProcessVoteOperation()
	{
		// Both dishes are built and parented under the plates before either plate moves.
		PrepareFoodOnPlate();

		// The two end-of-frame waits place the plate slide after the end-of-frame topper snapping
		// that CreateDrinkCoro does for juice.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		LeanTween.moveLocalX(leftPlate,0.59f,0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>
		{
			leftPlateShadow.SetActive(true);
		});

		LeanTween.moveLocalX(rightPlate,-0.59f,0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>
		{
			rightPlateShadow.SetActive(true);
		});

		yield return new WaitForSeconds(0.5f);

		// Buttons are reset to zero scale before the pop-in so each later round starts the tween
		// from the same state.
		TallenorAudio.PlaySound("showPopupAudio", false);
		voteLeftBtn.transform.localScale = Vector3.zero;
		LeanTween.scale(voteLeftBtn.gameObject,Vector3.one,0.4f).setEase(LeanTweenType.easeOutBack);

		voteRightBtn.transform.localScale = Vector3.zero;
		LeanTween.scale(voteRightBtn.gameObject,Vector3.one,0.4f).setEase(LeanTweenType.easeOutBack);

		yield return new WaitForSeconds(0.4f);

		// Listeners are attached only after the 0.4 second pop-in, and raycasts are enabled just
		// below, so taps during the entrance animation are ignored. Each side gets its handler
		// from both its button and its larger tap area.
		voteLeftBtn.onClick.AddListener(OnVoteBtnClickLeft);
		voteRightBtn.onClick.AddListener(OnVoteBtnClickRight);

		voteLeftArea.onClick.AddListener(OnVoteBtnClickLeft);
		voteRightArea.onClick.AddListener(OnVoteBtnClickRight);

		selfCanvasGroup.blocksRaycasts = true;

		// The VS badge starts at triple size and shrinks to normal over 0.3 seconds.
		voteVsUi.transform.localScale = Vector3.one*3;
		LeanTween.scale(voteVsUi,Vector3.one,0.3f).setEase(LeanTweenType.easeOutQuad);

		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Side of the latest vote. ProcessVoteClickResult compares it with the winning side to choose
	/// the win or lose sound.
	/// </summary>
	private bool isVoteLeft = true;
	private void OnVoteBtnClickLeft()
	{
		// Plays the particle and a 0.8 second scale pulse that drives the button's parent through
		// voteBtnScaleCurve from time 0 to 1.
		voteLeftParticle.Play(true);

		var pVoteParent = voteLeftBtn.transform.parent;
		LeanTween.value(gameObject,0,1,0.8f).setOnUpdate((f)=>
		{
			pVoteParent.localScale = Vector3.one*voteBtnScaleCurve.Evaluate(f);
		});

		totalCompleteNum++;
		isVoteLeft = true;
		// StartCoroutine runs ProcessVoteClickResult up to its first yield at once, so the
		// listeners are removed inside this call and a second tap cannot vote twice in the same
		// round.
		processVoteClickCoro = StartCoroutine(ProcessVoteClickResult());
	}

	private void OnVoteBtnClickRight()
	{
		voteRightParticle.Play(true);

		var pVoteParent = voteRightBtn.transform.parent;
		LeanTween.value(gameObject,0,1,0.8f).setOnUpdate((f)=>
		{
			pVoteParent.localScale = Vector3.one*voteBtnScaleCurve.Evaluate(f);
		});

		totalCompleteNum++;
		isVoteLeft = false;
		processVoteClickCoro = StartCoroutine(ProcessVoteClickResult());
	}

	//process user vote complete
	private IEnumerator ProcessVoteClickResult()
	{
		// The first thing done on a vote is to lock input. Listeners are detached and raycasts
		// blocked until the next ProcessVoteOperation reattaches them.
		voteLeftBtn.onClick.RemoveListener(OnVoteBtnClickLeft);
		voteRightBtn.onClick.RemoveListener(OnVoteBtnClickRight);

		voteLeftArea.onClick.RemoveAllListeners();
		voteRightArea.onClick.RemoveAllListeners();

		selfCanvasGroup.blocksRaycasts = false;

		// Rolls new percentages. For example, a roll of 58 shows 58% and 42% and returns the left
		// food particle as the winner.
		var pWinFoodParticle = UpdateVoteNumText();

		// Round n, counting from 1, reveals badge n-1. So the first vote shows voteCompleteUis[0].
		voteCompleteUis[totalCompleteNum-1].transform.localScale = Vector3.one;
		voteCompleteUis[totalCompleteNum-1].GetComponentInChildren<ParticleSystem>().Play(true);
		TallenorAudio.PlaySound(contestData.voteOverAudio, false);

		yield return new WaitForSeconds(0.5f);

		voteLeftText.transform.parent.localScale = Vector3.zero;
		LeanTween.scale(voteLeftText.transform.parent.gameObject,Vector3.one,0.4f).setEase(LeanTweenType.easeOutBack);

		voteRightText.transform.parent.localScale = Vector3.zero;
		LeanTween.scale(voteRightText.transform.parent.gameObject,Vector3.one,0.4f).setEase(LeanTweenType.easeOutBack);

		yield return new WaitForSeconds(0.4f);

		// The percentages pop in first; the winning dish's particle starts 0.4 seconds later.
		if(pWinFoodParticle!=null)
		{
			pWinFoodParticle.Play(true);
		}

		//check control audio
		if((isVoteLeft && pWinFoodParticle == voteFoodLeftParticle) 
			|| (!isVoteLeft && pWinFoodParticle == voteFoodRightParticle))
		{
			TallenorAudio.PlaySound(contestData.contestWinAudio, false);
		}
		else
		{
			TallenorAudio.PlaySound(contestData.contestLoseAudio, false);
		}

		yield return new WaitForSeconds(0.6f);
		// Mirrors HideUi's exit animation for the plates and buttons, but the shadows are turned
		// off first and the VS badge is cleared at once rather than tweened.
		leftPlateShadow.SetActive(false);
		LeanTween.moveLocalX(leftPlate,2.22f,0.5f).setOnComplete(()=>
			{
				if(leftFoodParent!=null)
					Destroy(leftFoodParent);
			});
		LeanTween.scale(voteLeftBtn.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);
		LeanTween.scale(voteLeftText.transform.parent.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);

		rightPlateShadow.SetActive(false);
		LeanTween.moveLocalX(rightPlate,-2.22f,0.5f).setOnComplete(()=>
			{
				if(rightFoodParent!=null)
					Destroy(rightFoodParent);
			});
		LeanTween.scale(voteRightBtn.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);
		LeanTween.scale(voteRightText.transform.parent.gameObject,Vector3.zero,0.4f).setEase(LeanTweenType.easeInBack);

		voteVsUi.transform.localScale = Vector3.zero;

		// Five rounds in total. Earlier rounds loop back into ProcessVoteOperation after the
		// plates leave. That coroutine is stored in processOperationCoro, so SkipVoteStep can
		// stop it.
		if(totalCompleteNum<5)
		{
			yield return new WaitForSeconds(0.6f);
			processOperationCoro = StartCoroutine(ProcessVoteOperation());
		}
		else
		{
			yield return new WaitForSeconds(0.5f);

			// Final badge sits at index 5 after the fifth vote. It drops from triple size, then
			// its particle and voteAllOverAudio follow 0.3 seconds later.
			voteCompleteUis[totalCompleteNum].transform.localScale = Vector3.one*3;
			LeanTween.scale(voteCompleteUis[totalCompleteNum],Vector3.one,0.3f).setEase(LeanTweenType.easeOutCubic);

			yield return new WaitForSeconds(0.3f);
			TallenorAudio.PlaySound(contestData.voteAllOverAudio, false);
			voteCompleteUis[totalCompleteNum].GetComponentInChildren<ParticleSystem>().Play(true);

			yield return new WaitForSeconds(0.5f);
			// The next button tweens to y 80 while the title and bottom bar leave. The signal is
			// dispatched only after the 0.6 second wait, and the canvas is disabled after that.
			LeanTween.moveLocalY(nextButton,80f,0.4f).setEase(LeanTweenType.easeInBack);
			LeanTween.moveLocalY(voteBottomUi,-440f,0.4f).setEase(LeanTweenType.easeInBack);
			LeanTween.moveLocalY(voteTitleUi,460f,0.4f).setEase(LeanTweenType.easeInBack);

			yield return new WaitForSeconds(0.6f);

			voteStepEndSignal.Dispatch();
			selfCanvas.enabled = false;
		}
	}

	private ParticleSystem UpdateVoteNumText()
	{
		// Integer Random.Range excludes the upper bound, so the left share is 35 to 64 and the
		// right share is 65 to 36. A value of 50 or more picks the left side as winner.
		int pLeftNum = UnityEngine.Random.Range(35,65);
		var pWinFoodParticle = pLeftNum>=50? voteFoodLeftParticle:voteFoodRightParticle;

		// The D format writes the plain integer, so 58 shows as "58%".
		voteLeftText.text = string.Format("{0:D}%",pLeftNum);
		voteRightText.text = string.Format("{0:D}%",100-pLeftNum);

		return pWinFoodParticle;
	}

	public void SkipVoteStep()
	{
		// Either coroutine may be mid-run or already finished; both are stopped before HideUi so
		// neither restarts a round or dispatches the end signal afterwards.
		if(processVoteClickCoro!=null)
		{
			StopCoroutine(processVoteClickCoro);
		}
		if (processOperationCoro != null) {
			StopCoroutine (processOperationCoro);
		}
		selfCanvasGroup.blocksRaycasts = false;

		HideUi();
	}

	//food start on plate
	private void PrepareFoodOnPlate()
	{
		// Uses the static contest type, not an injected instance. Both plates always get the same
		// recipe type but separately randomised food.
		RecipeType curFoodType = ContestData.curContestType;

		leftFoodParent = CreateFoodByType(curFoodType);
		rightFoodParent = CreateFoodByType(curFoodType);

		// Every case parents the food 0.01 forward of the plate's origin; the cookie case uses
		// 0.019. Juice, cupcake and donuts are doubled in size, and cookies are scaled by 1.7. For
		// types without a case nothing is created or placed.
		switch(curFoodType)
		{
		case RecipeType.RecipeType_BirthdayCake:
			{
				leftFoodParent.transform.SetParent(leftPlate.transform);
				leftFoodParent.transform.localPosition = Vector3.forward*0.01f;

				rightFoodParent.transform.SetParent(rightPlate.transform);
				rightFoodParent.transform.localPosition = Vector3.forward*0.01f;
			}
			break;
		case RecipeType.RecipeType_WeddingCake:
			{
				leftFoodParent.transform.SetParent(leftPlate.transform);
				leftFoodParent.transform.localPosition = Vector3.forward*0.01f;

				rightFoodParent.transform.SetParent(rightPlate.transform);
				rightFoodParent.transform.localPosition = Vector3.forward*0.01f;
			}
			break;
		case RecipeType.RecipeType_PrincessCake:
			{
				leftFoodParent.transform.SetParent(leftPlate.transform);
				leftFoodParent.transform.localPosition = Vector3.forward*0.01f;

				rightFoodParent.transform.SetParent(rightPlate.transform);
				rightFoodParent.transform.localPosition = Vector3.forward*0.01f;
			}
			break;
		case RecipeType.RecipeType_Juice:
			{
				leftFoodParent.transform.SetParent(leftPlate.transform);
				leftFoodParent.transform.localPosition = Vector3.forward*0.01f;
				leftFoodParent.transform.localScale = Vector3.one*2;

				rightFoodParent.transform.SetParent(rightPlate.transform);
				rightFoodParent.transform.localPosition = Vector3.forward*0.01f;
				rightFoodParent.transform.localScale = Vector3.one*2;
			}
			break;
		case RecipeType.RecipeType_CupCake:
			{
				leftFoodParent.transform.SetParent(leftPlate.transform);
				leftFoodParent.transform.localPosition = Vector3.forward*0.01f;
				leftFoodParent.transform.localScale = Vector3.one*2;

				rightFoodParent.transform.SetParent(rightPlate.transform);
				rightFoodParent.transform.localPosition = Vector3.forward*0.01f;
				rightFoodParent.transform.localScale = Vector3.one*2;
			}
			break;
        case RecipeType.RecipeType_Donuts:
            {
                leftFoodParent.transform.SetParent(leftPlate.transform);
                leftFoodParent.transform.localPosition = Vector3.forward * 0.01f;
                leftFoodParent.transform.localScale = Vector3.one * 2;

                rightFoodParent.transform.SetParent(rightPlate.transform);
                rightFoodParent.transform.localPosition = Vector3.forward * 0.01f;
                rightFoodParent.transform.localScale = Vector3.one * 2;
            }
            break;
        case RecipeType.RecipeType_Cookie:
            {
                leftFoodParent.transform.SetParent(leftPlate.transform);
                leftFoodParent.transform.localPosition = Vector3.forward * 0.019f;
                leftFoodParent.transform.localScale = Vector3.one * 1.7f;

                rightFoodParent.transform.SetParent(rightPlate.transform);
                rightFoodParent.transform.localPosition = Vector3.forward * 0.019f;
                rightFoodParent.transform.localScale = Vector3.one * 1.7f;
            }
            break;
        }
	}

	/// <summary>
	/// Returns null for any recipe type without a case. PrepareFoodOnPlate's switch covers the same
	/// seven types, so it never dereferences that null.
	/// </summary>
	public GameObject CreateFoodByType(RecipeType pType)
	{
		GameObject pFoodParent = null;
		switch(pType)
		{
		case RecipeType.RecipeType_BirthdayCake:
			{
				pFoodParent = CreateBirthdayCake();
			}
			break;
		case RecipeType.RecipeType_WeddingCake:
			{
				pFoodParent = CreateWeddingCake();
			}
			break;
		case RecipeType.RecipeType_PrincessCake:
			{
				pFoodParent = CreatePrincessCake();
			}
			break;
		case RecipeType.RecipeType_Juice:	
			{
				pFoodParent = CreateJuice();
			}
			break;
		case RecipeType.RecipeType_CupCake:
			{
				pFoodParent = CreateCupCake();
			}
			break;
        case RecipeType.RecipeType_Donuts:
            {
                pFoodParent = CreateDonutFood();
            }
            break;
        case RecipeType.RecipeType_Cookie:
            {
                pFoodParent = CreateCookie();
            }
            break;
        }

		return pFoodParent;
	}

    public GameObject CreateDonutFood()
    {
        // The donut prefab is placed 0.02 above an empty parent. Every GameSnacksCollider inside
        // it then gets a random frosting and particle prefab, suffixes 1 to 6 since the upper
        // bound is excluded.
        var pFoodParent = new GameObject("DonutFoodParent");

        var pFoodPrefab = Resources.Load<GameObject>("Doughnut");
        pFoodPrefab = Instantiate(pFoodPrefab);
        pFoodPrefab.transform.SetParent(pFoodParent.transform);
        pFoodPrefab.transform.localPosition = Vector3.up * 0.02f;

        var pChildColliders = pFoodPrefab.GetComponentsInChildren<GameSnacksCollider>();
        for (int i = 0; i < pChildColliders.Length; i++)
        {
            var pFrostingPrefab = Resources.Load<GameObject>("donuts_frosting_00" + UnityEngine.Random.Range(1, 7));
            pFrostingPrefab = Instantiate(pFrostingPrefab);
            pFrostingPrefab.transform.SetParent(pChildColliders[i].transform);
            pFrostingPrefab.transform.localPosition = Vector3.zero;
            pFrostingPrefab.transform.localEulerAngles = Vector3.zero;
            var pFrostingEffect = pFrostingPrefab.GetComponent<GameDoughnutFrostingControl>();
            // Sets the frosting's showFinalEffect flag so it is shown in its finished state.
            pFrostingEffect.showFinalEffect = true;

            var pParticlePrefab = Resources.Load<GameObject>("donuts_particles_00" + UnityEngine.Random.Range(1, 7));
            pParticlePrefab = Instantiate(pParticlePrefab);
            pParticlePrefab.transform.SetParent(pChildColliders[i].transform);
            pParticlePrefab.transform.localPosition = Vector3.zero;
            // The particle object is rotated 90 degrees about x, and every collider in it is
            // disabled.
            pParticlePrefab.transform.localEulerAngles = Vector3.right*90;
            var pAllColliders = pParticlePrefab.GetComponentsInChildren<Collider>();
            pAllColliders.ForEach(f => f.enabled = false);
        }

        return pFoodParent;
    }

	public GameObject CreateWeddingCake()
	{
		var pFoodParent = new GameObject("WeddingCakeParent");

		// One of the listed cake prefabs is chosen with equal chance; Random.Range with an integer
		// upper bound equal to the array length always yields a valid index.
		string[] pAllCakePrefabs = {"cake/wedding_cake_cheeseweddingcake_contest","cake/wedding_cake_chocolateweddingcake_contest"};
		var pFoodPrefab = Resources.Load<GameObject>(pAllCakePrefabs[UnityEngine.Random.Range(0,pAllCakePrefabs.Length)]);
		pFoodPrefab = Instantiate(pFoodPrefab);
		pFoodPrefab.transform.SetParent(pFoodParent.transform);
		pFoodPrefab.transform.localPosition = Vector3.up*0.01f;

		return pFoodParent;
	}

	public GameObject CreateBirthdayCake()
	{
		var pFoodParent = new GameObject("BirthdayCakeParent");

		string[] pAllCakePrefabs = {"cake/birthday_cake_chocolatecake_contest","cake/birthday_cake_strawberrycake_contest"};
		var pFoodPrefab = Resources.Load<GameObject>(pAllCakePrefabs[UnityEngine.Random.Range(0,pAllCakePrefabs.Length)]);
		pFoodPrefab = Instantiate(pFoodPrefab);
		pFoodPrefab.transform.SetParent(pFoodParent.transform);
		pFoodPrefab.transform.localPosition = Vector3.up*0.01f;

		return pFoodParent;
	}

	public GameObject CreatePrincessCake()
	{
		var pFoodParent = new GameObject("BirthdayCakeParent");

		// The list has a single entry, so the random index is always 0.
		string[] pAllCakePrefabs = {"cake/birthday_cake_princesscake_contest"};
		var pFoodPrefab = Resources.Load<GameObject>(pAllCakePrefabs[UnityEngine.Random.Range(0,pAllCakePrefabs.Length)]);
		pFoodPrefab = Instantiate(pFoodPrefab);
		pFoodPrefab.transform.SetParent(pFoodParent.transform);
		pFoodPrefab.transform.localPosition = Vector3.up*0.01f;

		return pFoodParent;
	}

    private GameObject CreateCookie()
    {
        var pFoodParent = new GameObject("CookieParent");

        string[] pAllCakePrefabs = { "_ContestCookie" };
        var pFoodPrefab = Resources.Load<GameObject>(pAllCakePrefabs[UnityEngine.Random.Range(0, pAllCakePrefabs.Length)]);
        pFoodPrefab = Instantiate(pFoodPrefab);
        pFoodPrefab.transform.SetParent(pFoodParent.transform);
        pFoodPrefab.transform.localPosition = Vector3.zero;

        // Each BoxCollider in the contest cookie prefab acts as a slot. It receives a random baked
        // cookie (suffix 1 to 5), a decoration 0.006 above it, and particles 0.0045 above it.
        var pChildColliders = pFoodPrefab.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < pChildColliders.Length; i++)
        {
            var pCakePrefab = Resources.Load<GameObject>("cake@bake_cookie_00" + UnityEngine.Random.Range(1, 6));
            pCakePrefab = Instantiate(pCakePrefab);
            pCakePrefab.transform.SetParent(pChildColliders[i].transform);
            pCakePrefab.transform.localPosition = Vector3.zero;
            pCakePrefab.transform.localScale = Vector3.one;
            // The cookie's first child is also reset to zero position and unit scale, not only the
            // root.
            pCakePrefab.transform.GetChild(0).transform.localPosition = Vector3.zero;
            pCakePrefab.transform.GetChild(0).transform.localScale = Vector3.one;

            var pEffect = pCakePrefab.GetComponent<GameCookieBakingItem>();
            // Puts the cookie into its baked end state.
            pEffect.SetBakingEnd();

            var pDecorationPrefab = Resources.Load<GameObject>("biscuit_decoration_00" + UnityEngine.Random.Range(1, 7));
            pDecorationPrefab = Instantiate(pDecorationPrefab);
            pDecorationPrefab.transform.SetParent(pChildColliders[i].transform);
            pDecorationPrefab.transform.localPosition = Vector3.up * 0.006f;
            pDecorationPrefab.transform.localScale = Vector3.one;

            var pParticlePrefab = Resources.Load<GameObject>("biscuit_particles_00" + UnityEngine.Random.Range(1, 7));
            pParticlePrefab = Instantiate(pParticlePrefab);
            pParticlePrefab.transform.SetParent(pChildColliders[i].transform);
            pParticlePrefab.transform.localPosition = Vector3.up * 0.0045f;
            pParticlePrefab.transform.localScale = Vector3.one;
        }

        return pFoodParent;
    }

    private GameObject CreateJuice()
	{
		var pFoodParent = new GameObject("JuiceParent");
		// The coroutine runs synchronously up to its first yield, so all cups, cream and toppers
		// exist when this returns. Only the topper snapping happens later, after
		// PrepareFoodOnPlate has parented the food under a plate.
		StartCoroutine(CreateDrinkCoro(pFoodParent));
		return pFoodParent;
	}

	private IEnumerator CreateDrinkCoro(GameObject pParent)
	{
		string[] pAllCakePrefabs = {"Drinks_Contest"};
		var pFood = Resources.Load<GameObject>(pAllCakePrefabs[UnityEngine.Random.Range(0,pAllCakePrefabs.Length)]);
		pFood = Instantiate(pFood);
		pFood.transform.SetParent(pParent.transform);
		pFood.transform.localPosition = Vector3.zero;

		// About two thirds of drinks (value above 0.33) share one random material across all cups;
		// otherwise each cup keeps its prefab material.
		bool pNeedRandom = UnityEngine.Random.value>0.33f;
		string pRandomMat = string.Empty;
		if(pNeedRandom)
		{
			string[] pJuiceMats = {"mat_green/fruit_juice_001_01_green","mat_yellow/fruit_juice_001_01_yellow"};
			pRandomMat = pJuiceMats[UnityEngine.Random.Range(0,pJuiceMats.Length)];
		}

		List<GameObject> topModelList = new List<GameObject>();

		var pChildColliders = pFood.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < pChildColliders.Length; ++i) 
		{
			// Each BoxCollider slot gets a random cup (1 to 6), set to its poured end state, plus
			// a holder 0.159 above the slot for cream, topper and particles.
			var pCupModel = Resources.Load<GameObject>("cake@juice_cup_0"+UnityEngine.Random.Range(1,7));
			pCupModel = Instantiate(pCupModel);
			pCupModel.transform.SetParent(pChildColliders[i].transform);
			pCupModel.transform.localPosition = Vector3.zero;
			pCupModel.transform.localScale = Vector3.one;

			var pPourItem = pCupModel.GetComponent<GameButterPourItem>();
			pPourItem.SetBakingEnd();

			if(pNeedRandom)
			{
				pCupModel.transform.GetChild(0).GetComponent<Renderer>().material = Resources.Load<Material>(pRandomMat);
			}

			var pTempParent = new GameObject("TempParent");
			pTempParent.transform.SetParent(pChildColliders[i].transform);
			pTempParent.transform.localPosition = Vector3.up*0.159f;

			int pCreamIndex = UnityEngine.Random.Range(1,9);
			// The cream index 1 to 8 and variant 1 to 6 are two-digit padded; index 3 with variant
			// 5 gives "papercup_cream_003_005". The same cream index is used below to look up the
			// topper's offset and rotation.
			string pCreamPath = string.Format("papercup_cream_0{0:D2}_0{1:D2}",pCreamIndex,UnityEngine.Random.Range(1,7));
			var pCreamModel = Resources.Load<GameObject>(pCreamPath);
			pCreamModel = Instantiate(pCreamModel);
			pCreamModel.transform.SetParent(pTempParent.transform);
			pCreamModel.transform.localPosition = Vector3.zero;
			pCreamModel.transform.localScale = Vector3.one;

			int pTopperIndex = UnityEngine.Random.Range(1,15);
			// Topper index is 1 to 14, padded to three digits, so 7 gives
			// "Papercup_decoration_007".
			string pTopPath = string.Format("Papercup_decoration_{0:D3}",pTopperIndex);
			var pTopModel = Resources.Load<GameObject>(pTopPath);
			pTopModel = Instantiate(pTopModel);
			pTopModel.transform.SetParent(pTempParent.transform);
			pTopModel.transform.localPosition = GameSnacksCollider.getTopLocalPos(pCreamIndex,pTopperIndex);
			// Toppers are collected here so they can be snapped after the frame ends rather than
			// inside this loop.
			topModelList.Add(pTopModel);
			pTopModel.transform.localEulerAngles = GameSnacksCollider.getTopLocalRotation(pCreamIndex);
			pTopModel.transform.localScale = Vector3.one;

			string pParticlePath = string.Format("papercup_grain_{0:D3}",UnityEngine.Random.Range(1,7));
			var pParticleModel = Resources.Load<GameObject>(pParticlePath);
			pParticleModel = Instantiate(pParticleModel);
			pParticleModel.transform.SetParent(pTempParent.transform);
			pParticleModel.transform.localPosition = Vector3.up*0.1f;
			pParticleModel.transform.localScale = Vector3.one;

			var pDrainItem = pParticleModel.GetComponentsInChildren<GameDrainObject>();
			// Every GameDrainObject in the particle instance is set to its end effect.
			pDrainItem.ForEach(f=>f.SetEndEffect());
		}

		yield return new WaitForEndOfFrame();

		for (int i = 0; i < topModelList.Count; i++) 
		{
			RaycastHit pHitRay;
			// The line runs 10 units straight down and only hits objects on the SnackCollider
			// layer. A topper is moved to the hit point; without a hit it keeps its offset
			// position.
			if(Physics.Linecast(topModelList[i].transform.position,topModelList[i].transform.position+Vector3.down*10,out pHitRay,1<<LayerMask.NameToLayer("SnackCollider")))
			{
				topModelList[i].transform.position = pHitRay.point;
			}
		}
	}

	private GameObject CreateCupCake()
	{
		var pFoodParent = new GameObject("CupCakeParent");
		string[] pAllCakePrefabs = {"CupCake_Contest"};
		var pFood = Resources.Load<GameObject>(pAllCakePrefabs[UnityEngine.Random.Range(0,pAllCakePrefabs.Length)]);
		pFood = Instantiate(pFood);
		pFood.transform.SetParent(pFoodParent.transform);
		pFood.transform.localPosition = Vector3.zero;

		var pChildColliders = pFood.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < pChildColliders.Length; ++i) 
		{
			// Same layering as the juice cups: a random baked cake (1 to 6) in its end effect, and
			// a holder 0.052 above the slot for cream, topper and particles.
			var pCakeModel = Resources.Load<GameObject>("cake@baking_cupcake_cake_0"+UnityEngine.Random.Range(1,7));
			pCakeModel = Instantiate(pCakeModel);
			pCakeModel.transform.SetParent(pChildColliders[i].transform);
			pCakeModel.transform.localPosition = Vector3.zero;
			pCakeModel.transform.localScale = Vector3.one;

			var pEffect = pCakeModel.GetComponentInChildren<GameCakeBakingItem>();
			pEffect.SetEndEffect();

			var pTempParent = new GameObject("TempParent");
			pTempParent.transform.SetParent(pChildColliders[i].transform);
			pTempParent.transform.localPosition = Vector3.up*0.052f;

			int pCreamIndex = UnityEngine.Random.Range(1,9);
			string pCreamPath = string.Format("papercup_cream_0{0:D2}_0{1:D2}",pCreamIndex,UnityEngine.Random.Range(1,7));
			var pCreamModel = Resources.Load<GameObject>(pCreamPath);
			pCreamModel = Instantiate(pCreamModel);
			pCreamModel.transform.SetParent(pTempParent.transform);
			pCreamModel.transform.localPosition = Vector3.zero;
			pCreamModel.transform.localScale = Vector3.one;

			int pTopperIndex = UnityEngine.Random.Range(1,15);
			string pTopPath = string.Format("Papercup_decoration_{0:D3}",pTopperIndex);
			var pTopModel = Resources.Load<GameObject>(pTopPath);
			pTopModel = Instantiate(pTopModel);
			pTopModel.transform.SetParent(pTempParent.transform);
			pTopModel.transform.localPosition = GameSnacksCollider.getTopLocalPos(pCreamIndex,pTopperIndex);
			RaycastHit pHitRay;
			// Unlike CreateDrinkCoro, the topper is snapped downward at once, before the cupcake
			// is parented to a plate, and then given its rotation and scale.
			if(Physics.Linecast(pTopModel.transform.position,pTopModel.transform.position+Vector3.down*10,out pHitRay,1<<LayerMask.NameToLayer("SnackCollider")))
			{
				pTopModel.transform.position = pHitRay.point;
			}
			pTopModel.transform.localEulerAngles = GameSnacksCollider.getTopLocalRotation(pCreamIndex);
			pTopModel.transform.localScale = Vector3.one;

			string pParticlePath = string.Format("papercup_grain_{0:D3}",UnityEngine.Random.Range(1,7));
			var pParticleModel = Resources.Load<GameObject>(pParticlePath);
			pParticleModel = Instantiate(pParticleModel);
			pParticleModel.transform.SetParent(pTempParent.transform);
			pParticleModel.transform.localPosition = Vector3.up*0.1f;
			pParticleModel.transform.localScale = Vector3.one;

			var pDrainItem = pParticleModel.GetComponentsInChildren<GameDrainObject>();
			pDrainItem.ForEach(f=>f.SetEndEffect());
		}

		return pFoodParent;
	}
}
