/*
 * Animates one contest score bar. InitModel gives the bar its own material copy and hides it
 * together with its grade models. StartScoreEffect arms a rise to a target score, and Update
 * raises the bar until it gets there. The bar then pops its grade model, plays particles and a
 * sound, increments the shared counter and fires the shared signal. Bars that are still rising
 * receive that signal and recolour their material from tint tables indexed by the counter.
 */
using UnityEngine;

public class ContestResultModel : TabTale.GameView {
	/// <summary>
	/// The bar's local y maps a score of 0 to 100 onto 0.4 to 1.1.
	/// </summary>
	const float maxPosY = 1.1f;
	const float minPosY = 0.4f;
	public int rankIndex;
	public GameObject[] scoreModels;
	public int rankScore = 10;
	public Material targetMat;

	[Inject]
	public ContestData contestData { get; set; }

	bool needShowEffect = false;
	float curScore = 0;

	/// <summary>
	/// Indexed by contestData.curScoreModelCompleteNum after it is incremented, so the first
	/// finished bar makes listeners use entry 1 and the second uses entry 2.
	/// </summary>
	float[] hueValue = new float[]{ -0.06f, 0.45f, 0.0f };
	float[] saturationValue = new float[]{ 0.28f, -0.74f, 0.02f};
	float[] lightnessValue = new float[]{ 0.18f, -0.04f, 0 };
	float[] mixingFactorValue = new float[]{ 1.19f, 1.27f, 1.1f };
	Color[] rimColors = new Color[]{ new Color(65/255f,80/255f,84/255f,36/255f), new Color(74/255f,83/255f,84/255f,36/255f),new Color(55/255f,55/255f,81/255f,34/255f)};

	protected override void OnRegister(){
		base.OnRegister();

		// Subscribing here and unsubscribing in OnUnRegister keeps removed views from receiving
		// tint updates.
		contestData.scoreModelCompleteSignal.AddListener (OnScoreModelCompleteEvent);
	}

	protected override void OnUnRegister()
	{
		contestData.scoreModelCompleteSignal.RemoveListener (OnScoreModelCompleteEvent);

		base.OnUnRegister();
	}

	void Update(){
		if (needShowEffect) {
			// The score rises at 20 points per second. For a rankScore of 60 that takes 3 seconds
			// and ends at y = 0.7 × 60 / 100 + 0.4 = 0.82. The clamp makes curScore land exactly
			// on rankScore, so the check below passes.
			curScore = Mathf.Clamp (curScore + Time.deltaTime * 20,0,rankScore);
			Vector3 tOri = transform.localPosition;
			tOri.y = (maxPosY-minPosY) * curScore/100f+minPosY;
			this.transform.localPosition = tOri;
			if (curScore >= rankScore) {
				needShowEffect = false;
				scoreModels [rankIndex].SetActive (true);
				// Snaps the grade model to the bar's first child.
				scoreModels [rankIndex].transform.position = transform.GetChild (0).position;
				// Keeps the authored scale, starts the model at 3 times that size and tweens it
				// back over 0.3 s, then plays the child particles and the grade sound.
				Vector3 tOriScale = scoreModels [rankIndex].transform.localScale;
				scoreModels [rankIndex].transform.localScale = Vector3.one * 3;
				LeanTween.scale (scoreModels [rankIndex], tOriScale, 0.3f).setEase (LeanTweenType.easeOutQuad).setOnComplete (() => {
					GetComponentInChildren<ParticleSystem> ().Play (true);
					ZenmeNia.TallenorAudio.PlaySound(contestData.gradeShowAudio , false);
				});
				// The bar unsubscribes before dispatching, so it keeps its current tint while the
				// remaining bars recolour.
				contestData.scoreModelCompleteSignal.RemoveListener(OnScoreModelCompleteEvent);
				contestData.curScoreModelCompleteNum++;
				contestData.scoreModelCompleteSignal.Dispatch();

			}
		}
	}

	public void InitModel(){
		Renderer tRenderer = GetComponent<Renderer> ();
		// A private copy of the first material keeps SetFloat from affecting other renderers; the
		// renderer must have at least two materials, and the second is kept as is.
		targetMat = Object.Instantiate<Material> (tRenderer.materials [0]);


		Material[] tMats = new Material[2]{targetMat,tRenderer.materials[1]};
		tRenderer.materials = tMats;

		for (int i = 0; i < scoreModels.Length; i++) {
			scoreModels [i].SetActive (false);
		}
		// The bar stays hidden until ShowModel is called.
		gameObject.SetActive (false);
	}

	public void ShowModel(){
		gameObject.SetActive (true);
	}

	public void StartScoreEffect (int pRankIndex,int pRankScore){
		rankIndex = pRankIndex;
		rankScore = pRankScore;
		needShowEffect = true;
	}

	void OnScoreModelCompleteEvent(){
		int tIndex = contestData.curScoreModelCompleteNum;
		targetMat.SetFloat ("_Hue",hueValue[tIndex]);
		targetMat.SetFloat ("_Saturation",saturationValue[tIndex]);
		targetMat.SetFloat ("_Lightness",lightnessValue[tIndex]);
		targetMat.SetFloat ("_MixingFactor",mixingFactorValue[tIndex]);
		targetMat.SetColor ("_RimColor",rimColors[tIndex]);
	}

}
