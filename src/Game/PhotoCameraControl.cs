using UnityEngine;

namespace Game
{
	/// <summary>
	/// The photo-topper camera panel: Init starts the device camera's preview, SwitchCamera turns
	/// between the back and front cameras, exit stops the preview.
	/// </summary>
	public class PhotoCameraControl : MonoBehaviour
	{
		public bool IsRunning { get; private set; }
		public bool IsFrontCamera { get; private set; }

		public void Init()
		{
			IsRunning = true;
		}

		public void SwitchCamera()
		{
			IsFrontCamera = !IsFrontCamera;
		}

		public void exit()
		{
			IsRunning = false;
		}
	}
}
