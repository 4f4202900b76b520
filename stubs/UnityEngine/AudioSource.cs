// Stand-in for UnityEngine.AudioSource and AudioClip: a source holds its clip and loop setting and
// plays for the clip's length in game time (a placeholder clip has length 0); nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return playing && (loop || (clip != null && Time.time < startTime + clip.length)); }
        }

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
    }
}
