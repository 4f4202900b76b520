/*
 * Lets the player make a cut by dragging a knife between two local positions. The on-screen drag
 * distance, capped at 100 pixels, sets how far the knife has moved from pos_start toward pos_end.
 * Reaching 100 pixels fires onCut and returns the knife. Init must run before any drag, because it
 * computes the offset and creates the guide that the other methods use.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game
{

	public class GameCakeKnifeControl : MonoBehaviour
	{
		public System.Action onCut = ()=>{};

		public Vector3 pos_start = new Vector3(0f, 0.04f, -0.012f);
		public Vector3 pos_end = new Vector3(0f, 0.018f, 0.013f);

		private bool started = false;
		private Vector3 start;
		private Vector3 end;

		[SerializeField]
		private GameObject m_Knife;

		[SerializeField]
		private Transform m_GuideTrans;

		private CakeGuide m_Guide;
		private Vector3 m_offset;

		/// <summary>
		/// The knife's drag guide goes with the knife.
		/// </summary>
		void OnDestroy()
		{
			if (this.m_Guide != null)
				Destroy (this.m_Guide.gameObject);
		}

		public void Init()
		{
			this.m_offset = pos_end - pos_start;
			m_Knife.transform.localPosition = pos_start;
			this.m_Guide = CakeGuide.Create ();
			this.m_Guide.ShowDragGuide (CCTool.GetSceneToUIWorldPos (this.m_GuideTrans.position), GuideArrowType.Down);
		}

		private Vector3 m_OriginPos;
		private bool m_MoveEnable = true;

		public void OnDrag(DragGesture pDragGesture){
			if (!this.m_MoveEnable)
				return;

			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:

				break;

			case ContinuousGesturePhase.Updated:
				// The reference point is taken on the first Updated event, not on Started.
				if (!started) {
					this.start = Input.mousePosition;
					this.started = true;
					this.m_Guide.SetDragPress (true);
				} else {
					this.end = Input.mousePosition;
					this.UpdateKnifePos (this.start, this.end);
				}

				break;

			case ContinuousGesturePhase.Ended:
				this.StartCoroutine (this.MoveBack ());
				this.started = false;
				this.m_Guide.SetDragPress (false);
				break;
			}
		}

		private void UpdateKnifePos(Vector3 start, Vector3 end)
		{
			// The distance is measured in screen pixels. For example, a 50-pixel drag puts the
			// knife halfway: pos_start plus half of m_offset.
			float percent = (end - start).magnitude;
			if (percent > 100f)
				percent = 100f;
			this.m_Knife.transform.localPosition = pos_start + m_offset * (percent / 100f);
			if ((end - start).magnitude < 100f)
				return;
			ZenmeNia.TallenorAudio.PlayOnTarget (this.gameObject, TallenorAudioID.Cake_Fruit_Cut, false);
			this.onCut ();
			this.started = false;
			// Resetting started makes the next update take a new reference point, so one long drag
			// can cut repeatedly.
			if(this.gameObject.activeSelf)
				this.StartCoroutine (this.MoveBack ());
		}

		private bool m_Finished;
		private IEnumerator MoveBack()
		{
			this.m_Guide.Stop ();
			// Drags are ignored during the 0.2-second return. The guide comes back afterwards
			// unless SetFinished has been called.
			this.m_MoveEnable = false;
			LeanTween.moveLocal (this.m_Knife, pos_start, 0.2f);
			yield return new WaitForSeconds (0.2f);
			this.m_MoveEnable = true;
			if (!this.m_Finished)
				this.m_Guide.ShowDragGuide (CCTool.GetSceneToUIWorldPos (this.m_GuideTrans.position), GuideArrowType.Down);
		}

		void Update()
		{
			if (this.m_Guide != null) {
				// Keeps the guide image over the guide transform every frame, converted to UI
				// space.
				this.m_Guide.m_GuideImage.transform.position = CCTool.GetSceneToUIWorldPos (this.m_GuideTrans.position);
			}
		}

		public void SetFinished()
		{
			this.m_Finished = true;
			this.m_MoveEnable = false;
			this.m_Guide.Stop ();
			this.m_Knife.gameObject.SetActive (false);
		}
	}
}
