/*
 * Handles dragging a cookie cutter out of the scroll list. Starting a drag spawns the cutter
 * model, and moving keeps it under the pointer on a fixed world depth. Reaching a free dough spot
 * hands the cutter to the controller and ends the drag. A drag that ends without a hit destroys
 * the model.
 */
using ZenmeNia;
using Game;
using UnityEngine;

namespace Game
{
    public class GameCookieMouleButton : TallenorScrollDragButton
    {
        [SerializeField]
        private GameObject m_Icon;
        [SerializeField]
        private int m_Index;
        private GameObject m_CookieMoule;
        private GameCookieMouleControl m_UIControl;

        private bool m_IsCut = false;
        /// <summary>
        /// World z of the plane the cutter is dragged on; the limit below clamps the y coordinate.
        /// </summary>
        private float m_HitPointZ = -1.6f;
        private float m_LimitZ = 0.019f;

        public void SetControl(GameCookieMouleControl control) {
            m_UIControl = control;
        }

        protected override void OnStartDarg() {
            base.OnStartDarg();
            m_Icon.gameObject.SetActive(false);
            GameGenericSceneBase.Guide.HideFinger();
            // The index is zero-padded to three digits, so 2 gives
            // "cake@dough_cookie002_shear_01".
            m_CookieMoule = TallenorLoad.Instantiate(string.Format("cake@dough_cookie{0:D3}_shear_01",m_Index));
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Distance along the ray to z = -1.6; an origin at z -3 with direction z 0.5 gives 1.4
            // / 0.5 = 2.8.
            float distance = (m_HitPointZ - ray.origin.z) / ray.direction.z;
            m_CookieMoule.transform.position = ray.GetPoint(distance);
            // Keeps the cutter from sinking below y 0.019 so it stays above the dough.
            if (m_CookieMoule.transform.position.y < m_LimitZ) {
                m_CookieMoule.transform.position = new Vector3(m_CookieMoule.transform.position.x,m_LimitZ,m_CookieMoule.transform.position.z);
            }
            m_CookieMoule.gameObject.SetActive(true);
            m_IsCut = false;
        }

        protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData) {
            base.OnCCDragMove(eventData);
            if (m_CookieMoule == null) {
                return;
            }


            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float distance = (m_HitPointZ - ray.origin.z) / ray.direction.z;
            m_CookieMoule.transform.position = ray.GetPoint(distance);
            if (m_CookieMoule.transform.position.y < m_LimitZ) {
                m_CookieMoule.transform.position = new Vector3(m_CookieMoule.transform.position.x,m_LimitZ,m_CookieMoule.transform.position.z);
            }

            RaycastHit hit;
            Physics.Raycast(ray,out hit,100f);
            if (hit.collider != null) {
                GameCookieDoughColliderTag tag = hit.collider.gameObject.GetComponent<GameCookieDoughColliderTag>();
                if(tag != null) {
                    GameGenericSceneBase.Guide.HideFinger();
                    TallenorAudio.PlaySound(TallenorAudioID.Cake_CupPut);
                    // Turning off the spot's collider keeps it from being stamped a second time.
                    tag.GetComponent<BoxCollider>().enabled = false;
                    m_UIControl.TouchFlattenCokies(m_CookieMoule, m_Index, tag.m_Index);
                    m_IsCut = true;
                    // Ends the drag early. Since m_CookieMoule is cleared there, the release event
                    // that comes later returns at the null check.
                    OnCCDragEnd(eventData);
                }
            }
        }

        protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData) {
            base.OnCCDragEnd(eventData);
            if (m_CookieMoule == null) {
                return;
            }
            // A stamped cutter now belongs to the controller, so only an unused one is destroyed.
            if (!m_IsCut) {
                Destroy(m_CookieMoule.gameObject);
            }
            m_IsCut = false;
            m_Icon.gameObject.SetActive(true);
            m_CookieMoule = null;
            m_UIControl.showGuide();
        }
    }
}
