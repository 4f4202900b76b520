/*
 * Shows a player icon over a mask and hides it again. ShowTaskRequest loads the selected task's
 * playerIcon file from persistent data, then slides the icon from y -120 up to 120 over 0.5
 * seconds. HideTaskRequest slides the icon back down and hides it and the mask once the tween
 * ends.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
	public class GameTaskRequestControl : GameView
	{
		[SerializeField]
		private GameObject m_Mask;
		[SerializeField]
		private RawImage m_TaskCustomIcon;

		public IEnumerator ShowTaskRequest()
		{
			this.m_TaskCustomIcon.transform.localPosition = new Vector3(-150f, -120f, 0f);
			this.m_Mask.SetActive (true);
			this.m_TaskCustomIcon.gameObject.SetActive (true);
			GameRecordStateModel recordStateModel = TallenorRoot.GetInstance<GameRecordStateModel> ();
			GameTaskData curTaskData = recordStateModel.GetSelectTaskData;
			yield return StartCoroutine (this.ProcessDownloadImage (this.m_TaskCustomIcon, curTaskData.playerIcon));
			LeanTween.moveLocalY (m_TaskCustomIcon.gameObject, 120f, 0.5f);
			yield return new WaitForSeconds (0.5f);
		}

		public IEnumerator HideTaskRequest()
		{
			LeanTween.moveLocalY (m_TaskCustomIcon.gameObject, -120f, 0.5f);
			yield return new WaitForSeconds (0.5f);
			this.m_Mask.SetActive (false);
			this.m_TaskCustomIcon.gameObject.SetActive (false);
		}


		private IEnumerator ProcessDownloadImage(RawImage pImage, string pImagePath)
		{
			string pHeaderPath = (Application.platform == RuntimePlatform.Android) ? "file://" : "file://";
			pImagePath = pHeaderPath + Application.persistentDataPath + "/" + pImagePath;

			Texture2D pPreViewTexture = null;
			using (WWW www = new WWW (pImagePath))
			{
				yield return www;

				// On a load error the message is logged and the image gets no texture.
				// SetNativeSize still runs either way.
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.error);
					pPreViewTexture = null;
				}
				else
				{
					pPreViewTexture = www.textureNonReadable;
				}
			}

			pImage.texture = pPreViewTexture;
			pImage.SetNativeSize ();
		}
	}
}
