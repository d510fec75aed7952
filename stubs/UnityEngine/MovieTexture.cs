// Stand-in for the Unity 4 engine: MovieTexture, a texture that plays a movie (no frames are
// decoded; it keeps whether it is playing).
namespace UnityEngine
{
    public partial class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
