// Stand-in for UnityEngine.Playables.ScriptPlayable<T> (Unity engine, not available here).
using System.Reflection;

namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableHandle handle;

        ScriptPlayable(PlayableHandle handle)
        {
            this.handle = handle;
        }

        // Like Unity, the playable gets its own copy of the template behaviour.
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            // Unlike Unity, inputCount and graph are ignored, so the playable gets no input ports.
            object behaviour = template == null ? new T()
                : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(template, null);
            return new ScriptPlayable<T>(new PlayableHandle { behaviour = behaviour });
        }

        public PlayableHandle GetHandle()
        {
            return handle;
        }

        public T GetBehaviour()
        {
            return handle == null ? null : (T)handle.behaviour;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.handle);
        }
    }
}
