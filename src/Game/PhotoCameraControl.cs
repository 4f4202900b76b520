using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// The photo-topper camera panel: Init starts the device camera's preview (the back camera) on
	/// the panel's picture, SwitchCamera turns between the back and front cameras, exit stops the
	/// preview.
	/// </summary>
	public class PhotoCameraControl : MonoBehaviour
	{
		[SerializeField]
		RawImage m_Preview;

		WebCamTexture m_CameraTexture;

		public bool IsFrontCamera { get; private set; }

		/// <summary>
		/// The device camera's picture while the preview runs.
		/// </summary>
		public WebCamTexture CameraTexture { get { return m_CameraTexture; } }

		public void Init()
		{
			Play(false);
		}

		public void SwitchCamera()
		{
			Play(!IsFrontCamera);
		}

		public void exit()
		{
			if (m_CameraTexture != null)
			{
				m_CameraTexture.Stop();
				m_CameraTexture = null;
			}
		}

		/// <summary>
		/// Plays the first device camera facing the given way; with no such camera the preview
		/// stays as it is.
		/// </summary>
		void Play(bool front)
		{
			foreach (WebCamDevice device in WebCamTexture.devices)
			{
				if (device.isFrontFacing == front)
				{
					exit();
					IsFrontCamera = front;
					m_CameraTexture = new WebCamTexture(device.name);
					if (m_Preview != null)
					{
						m_Preview.texture = m_CameraTexture;
					}
					m_CameraTexture.Play();
					return;
				}
			}
		}
	}
}
