/*
 * Shows the stirrer choice panel over the UI camera. Start masks input, moves the main camera,
 * slides the right panel in from local x 200 to 0, and only then removes the mask. When either
 * stirrer button finishes a drag, Hide forwards the chosen type, masks input again, slides the
 * panel back out and destroys the whole view. SetMoveGameobject passes each button the scene
 * object it drags.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using ZenmeNia;
using Game;

public class CakeStirrerSelectControl:GameView
{
	[SerializeField]GameObject m_RightUI;
	[SerializeField]GameObject m_Mask;
	[SerializeField]CakeStirrerDragButton m_MechineryButton;
	[SerializeField]CakeStirrerDragButton m_ManualButton;
	public System.Action<CakeMakeType> onFinished=(CakeMakeType t)=>{};
	GameObject m_manually;
	GameObject m_mechinery;
	public void SetMoveGameobject(GameObject manually,GameObject mechinery)
	{
		m_MechineryButton.SetMoveGameobject(mechinery);
		m_ManualButton.SetMoveGameobject(manually);
	}
	public static CakeStirrerSelectControl Create()
	{
		return TallenorLoad.Instantiate<CakeStirrerSelectControl>("stirrer/cake_stirrer_select",TallenorMainController.UICamera.transform,TallenorLoad.TransStayOption.Non);
	}
	protected override void Awake ()
	{
		base.Awake ();
		GetComponent<Canvas>().worldCamera=TallenorMainController.UICamera;
		// Starts the panel off to the side at the same x that Hide slides it back to.
		m_RightUI.transform.SetLocal_X(200);
	}
	protected override void Start ()
	{
		base.Start ();
		// Assigning replaces each button's callback, so finishing either drag closes this view.
		m_ManualButton.onFinished=Hide;
		m_MechineryButton.onFinished=Hide;
		m_Mask.SetActive(true);
		StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject,new Vector3(-0.95F, 0.749F, 0.101F), new Vector3(35.65F,180,0), 0.5F,LeanTweenType.linear,()=>{
			LeanTween.moveLocalX(m_RightUI,0,0.3F).setOnComplete(()=>
			{
				m_Mask.SetActive(false);
			});
		}));
	}
	public void Hide(CakeMakeType type)
	{
		onFinished(type);
		m_Mask.SetActive(true);
		// Stops a slide-in that may still be running, so it cannot compete with the slide-out
		// tween.
		LeanTween.cancel(m_RightUI);
		LeanTween.moveLocalX(m_RightUI,200,0.3F).setOnComplete(()=>
		{
			Destroy(gameObject);
		});
	}
}
