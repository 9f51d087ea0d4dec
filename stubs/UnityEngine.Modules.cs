// Stand-in for the Unity engine's UI, scene and navigation modules, which can't be had here:
// only what the scripts call, run by the frame loop in UnityEngine.cs.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Reloads through the host at the end of the frame, as the engine does.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks a straight line toward destination at speed; there is no navigation mesh.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        private Vector3? target;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        internal void Move(float deltaTime)
        {
            Vector3 _way = destination - transform.position;
            float _step = speed * deltaTime;
            if (!isStopped && target != null)
            {
                transform.position += _way.magnitude <= _step ? _way : _way * (_step / _way.magnitude);
            }
        }
    }
}
