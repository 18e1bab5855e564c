// Stand-in for the Unity engine's particle systems: they keep whether they play; nothing is emitted or drawn. Not the engine.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }
}
