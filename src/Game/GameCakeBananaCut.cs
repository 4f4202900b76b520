/*
 * Runs the banana-slicing step, in which each downward drag of at least 100 pixels cuts the banana
 * at the next point in m_PointList. A cut calls TestSplit on the current ShatterTool, and
 * PostSplit then makes the last piece it gets back the new tool. The other pieces are pushed
 * slightly along local X so the slices separate. index, m_MoveEnable and started carry state
 * between drags, and MoveBack re-arms the knife after each cut. After the last point, OnEnd
 * unfreezes all pieces and raises onFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
    public class GameCakeBananaCut:MonoBehaviour
    {
        public System.Action onFinished = () => { };

        private bool started;
        private Vector3 start;
        private Vector3 end;
        [SerializeField]
        private ShatterTool           m_ShatterTool;
        [SerializeField]
        private GameObject            m_Knife;
        [SerializeField]
        private Transform             m_GuideTrans;
        [SerializeField]
        private List<Transform>       m_PointList;
        /// <summary>
        /// Position in m_PointList of the next cut, which also picks where the knife rests.
        /// </summary>
        private int                   index;
        private CakeGuide             m_Guide;
        /// <summary>
        /// Slices already cut off, each shifted again whenever a new slice is added.
        /// </summary>
        private List<Rigidbody>       m_CutedList;
        /// <summary>
        /// Knife offsets relative to a cut point: pos_start is the raised rest pose and pos_end is
        /// the fully pressed pose.
        /// </summary>
        private Vector3               pos_start = new Vector3(0, 0.034f, 0.009f);
        private Vector3               pos_end = new Vector3(0, 0.018f, 0.013f);
        private Vector3               m_offset;
        /// <summary>
        /// Gates drag input; it is false during setup, the knife's return tween and after the end.
        /// </summary>
        private bool                  m_MoveEnable=false;

        public void InitBanana()
        {
            // Animates the banana into its cutting pose over 0.8 seconds.
            StartCoroutine(CCAction.MoveGameobject(m_ShatterTool.gameObject, new Vector3(-1.615f, 0.654f, -1.6685f), new Vector3(2.8594f, -78.72623f, 65.43277f), 0.8f));
        }

        public void Init() {
            m_MoveEnable = false;
            // Hooks PostSplit onto the tool before any cut can happen.
            SetShatterTool(m_ShatterTool);
            m_CutedList = new List<Rigidbody>();
            // The press direction, (0, -0.016, 0.004), which UpdateKnifePos scales by drag length.
            m_offset = pos_end - pos_start;
            m_Knife.gameObject.SetActive(true);
            InitKnifePos();
            m_MoveEnable = true;
            // Lets physics move the uncut banana from now on.
            m_ShatterTool.GetComponent<Rigidbody>().isKinematic = false;
        }

        private void InitKnifePos() {
            var point = m_PointList[index];
            m_Knife.transform.position = point.position + pos_start;
            m_Guide = CakeGuide.Create();
            m_Guide.ShowDragGuide(CCTool.GetSceneToUIWorldPos(m_GuideTrans.position), GuideArrowType.Down);
        }

        /// <summary>
        /// Waits one second so the last slices can settle before they are released and the
        /// controller moves on.
        /// </summary>
        private IEnumerator OnEnd() {
            m_MoveEnable = false;
            m_Knife.gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
            var rigs = GetComponentsInChildren<ShatterTool>();
            foreach (var item in rigs)
            {
                // Removes the freezes set in PostSplit, so the pieces move freely for the next
                // step.
                item.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            }
            onFinished();
        }

        /// <summary>
        /// Each call checks whether the last cut point has been reached; if so, it nudges the
        /// remaining piece and starts the ending sequence.
        /// </summary>
        private void SetShatterTool(ShatterTool tool) {
            this.m_ShatterTool = tool;
            m_ShatterTool.onPost = PostSplit;
            if (index == m_PointList.Count - 1) {
                m_ShatterTool.transform.AddLocal_X(0.002f);
                StartCoroutine(OnEnd());
            }
        }

        /// <summary>
        /// The last piece of a split is the part still to be cut, and only it may slide along Y and
        /// Z. Each earlier piece becomes a finished slice that can only slide along X.
        /// </summary>
        public void PostSplit(GameObject[] newGameObjects) {
            int len = newGameObjects.Length;
            for (int i = 0; i < len; i++) {
                var item = newGameObjects[i];
                var rig = item.GetComponent<Rigidbody>();
                if (i == len - 1) {
                    rig.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
                    m_ShatterTool = newGameObjects[newGameObjects.Length -1].GetComponent<ShatterTool>();
                    SetShatterTool(m_ShatterTool);
                } else {
                    m_CutedList.Add(rig);
                    foreach (var cut in m_CutedList)
                    {
                        // Shifting every stored slice again means older slices move further, so
                        // with three slices the first has moved -0.006, the second -0.004 and the
                        // third -0.002.
                        cut.transform.AddLocal_X(-0.002f);
                    }
                    rig.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
                }
            }
        }

        public void OnDrag(DragGesture pDragGesture) {
            if (!m_MoveEnable) {
                return;
            }
            switch (pDragGesture.Phase) {
                // Records the drag origin in screen pixels and presses the guide.
                case ContinuousGesturePhase.Started:
                    start = Input.mousePosition;
                    started = true;
                    m_Guide.SetDragPress(true);
                    break;
                case ContinuousGesturePhase.Updated:
                    // An Updated phase with no Started seen first takes the current mouse position
                    // as the origin.
                    if (!started) {
                        start = Input.mousePosition;
                        started = true;
                        m_Guide.SetDragPress(true);
                    } else {
                        this.end = Input.mousePosition;
                        UpdateKnifePos(start, this.end);
                    }
                    break;
                // Releasing before a cut sends the knife back to the current rest pose.
                case ContinuousGesturePhase.Ended:
                    StartCoroutine(MoveBack());
                    started = false;
                    m_Guide.SetDragPress(false);
                    break;
            }
        }

        /// <summary>
        /// The knife follows the drag in proportion, reaching pos_end at 100 pixels; a 50-pixel
        /// drag places it at point + (0, 0.026, 0.011). Only a drag of 100 pixels or more cuts.
        /// </summary>
        private void UpdateKnifePos(Vector3 start, Vector3 end) {
            float length = (end - start).magnitude;
            if (length > 100)
            {
                length = 100;
            }
            m_Knife.transform.position = m_PointList[index].position + pos_start + m_offset * (length / 100);
            if ((end - start).magnitude < 100) {
                return;
            }
            if (index != m_PointList.Count) {
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Fruit_Cut);
                var trans = m_PointList[index];
                // Cuts along the plane through the point that faces the point's local right axis.
                Plane hitPlane = new Plane(trans.right, m_PointList[index].position);
                m_ShatterTool.TestSplit(hitPlane);
                index++;
                // Clearing started makes the next drag measure from a fresh origin instead of
                // cutting again at once.
                started = false;
                StartCoroutine(MoveBack());
            }
        }

        /// <summary>
        /// Blocks input while the knife tweens over 0.2 seconds to the next cut point, then shows
        /// the guide again. After the final cut it stays blocked.
        /// </summary>
        private IEnumerator MoveBack() {
            m_Guide.Stop();
            m_MoveEnable = false;
            if (index == m_PointList.Count) {
                yield break;
            }
            LeanTween.move(m_Knife, m_PointList[index].position + pos_start, 0.2f);
            yield return new WaitForSeconds(0.2f);
            m_MoveEnable = true;
            m_Guide.ShowDragGuide(CCTool.GetSceneToUIWorldPos(m_GuideTrans.position), GuideArrowType.Down);
        }

        void Update() {
            if (m_Guide != null) {
                // Re-projects the guide every frame so it stays on the banana while the scene
                // camera moves.
                m_Guide.m_GuideImage.transform.position = CCTool.GetSceneToUIWorldPos(m_GuideTrans.position);
            }
        }
    }
}
