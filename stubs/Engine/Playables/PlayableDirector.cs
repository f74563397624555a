// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine, not available here): plays its
// timeline for `duration` seconds on the game clock, then stops as a timeline with wrap mode None does.
// Nothing is animated; the timeline is a blank asset unless one is set. Playing starts the graph of
// the asset's playable, and each frame processes it at the director's time.
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        // Unity reads the length from the timeline; here the host sets it (0 stops on the next frame).
        [SerializeField]
        double m_Duration;

        PlayableAsset asset;
        Playable graph;
        readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();

        public double duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        public PlayState state { get; private set; }

        public double time { get; set; }

        public PlayableAsset playableAsset
        {
            get
            {
                if (asset == null)
                    asset = new TimelineAsset();
                return asset;
            }
            set { asset = value; }
        }

        // Like Unity, an inactive director does not play.
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy || state == PlayState.Playing)
                return;
            state = PlayState.Playing;
            graph = playableAsset.CreatePlayable(new PlayableGraph(), gameObject);
            GraphBehaviour()?.OnGraphStart(graph);
        }

        IPlayableBehaviour GraphBehaviour()
        {
            return graph.GetHandle()?.behaviour as IPlayableBehaviour;
        }

        public void Stop()
        {
            state = PlayState.Paused;
            time = 0;
        }

        public void Evaluate()
        {
        }

        public Object GetGenericBinding(Object key)
        {
            return bindings.TryGetValue(key, out var value) ? value : null;
        }

        public void SetGenericBinding(Object key, Object value)
        {
            bindings[key] = value;
        }

        void Update()
        {
            if (state != PlayState.Playing)
                return;
            time += Time.deltaTime;
            if (graph.GetHandle() != null)
                graph.GetHandle().time = time;
            GraphBehaviour()?.ProcessFrame(graph, new FrameData(), null);
            if (time >= m_Duration)
                Stop();
        }

        void OnDisable()
        {
            Stop();
        }
    }
}
