/*
 * Animates a bowl tipping its contents out. Create instantiates the prefab named by the juice type
 * under a parent. The Play coroutine then lifts and tilts the bowl, lets the physics bodies under
 * the pour root fall for one second, and freezes them. Finally it raises and destroys the bowl and
 * moves the pour root under a new parent.
 */
using ZenmeNia;
using UnityEngine;
using System.Collections;

namespace Game
{
    public class GameCakeJuiceBowl : MonoBehaviour
    {
        [SerializeField]
        GameObject
            m_MoveObj;
        [SerializeField]
        GameObject
            m_Bowl;
        [SerializeField]
        GameObject
            m_PourRoot;

        public GameCakeJuiceBowl()
        {

        }

        public static GameCakeJuiceBowl Create(CakeJuiceType juicetype,Transform parent)
        {
            return TallenorLoad.Instantiate<GameCakeJuiceBowl>
                (juicetype.GetJuicePrefabsName(),parent,TallenorLoad.TransStayOption.Non);
        }

        /// <summary>
        /// Each wait matches or exceeds its tween's duration, so steps run in sequence; callers
        /// must start this with StartCoroutine.
        /// </summary>
        public IEnumerator  Play(Transform pourParent)
        {
            LeanTween.moveLocal(m_MoveObj, new Vector3(-0.04f, 0.31f, 0.006f),0.8f);

            yield return new WaitForSeconds(0.8f);

            LeanTween.rotateLocal(m_MoveObj, new Vector3(0, 0, -130),0.5f);

            yield return new WaitForSeconds(0.5f);
        
            SetGravityEnabel(true);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_FruitMix_PutFriuit);
            yield return new WaitForSeconds(1);        

            // Freezing the bodies after one second leaves the poured pieces resting where they
            // landed.
            SetGravityEnabel(false);
            LeanTween.moveY(m_Bowl, m_MoveObj.transform.position.y+0.2f, 0.5f);
            yield return new WaitForSeconds(0.8f);  
            Object.Destroy(m_Bowl);

            // This moves the poured contents under pourParent, so they follow that transform
            // instead of this object.
            m_PourRoot.transform.parent = pourParent;         
        
        }

        /// <summary>
        /// Hide deactivates only the pour root, while Show activates this whole object, so the two
        /// are not inverses.
        /// </summary>
        public void Hide()
        {
            m_PourRoot.SetActive(false);
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sets isKinematic and useGravity together on every Rigidbody in active children of the
        /// pour root.
        /// </summary>
        void SetGravityEnabel(bool enable)
        {
            Rigidbody[] bodies=m_PourRoot.GetComponentsInChildren<Rigidbody>();

            foreach(var body in bodies)
            {
                if(enable)
                {
                    body.isKinematic=false;
                    body.useGravity=true;
                }
                else
                {
                    body.isKinematic=true;
                    body.useGravity=false;
                }
            }
        }
    }
}
