// Stand-in for UnityEngine.WebCamTexture and WebCamDevice: the device has a back and a front
// camera; a web-cam texture plays and stops the preview of the one named. The stand-in has no
// camera image, so its frames are blank (it holds no pixels).
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public WebCamTexture(string deviceName) { this.deviceName = deviceName; width = 640; height = 480; }

        /// <summary>The device's cameras: the back one first, then the front one.</summary>
        public static WebCamDevice[] devices
        {
            get
            {
                return new[]
                {
                    new WebCamDevice { name = "Back Camera", isFrontFacing = false },
                    new WebCamDevice { name = "Front Camera", isFrontFacing = true },
                };
            }
        }

        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
