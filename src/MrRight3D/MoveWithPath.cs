using UnityEngine;

namespace MrRight3D
{
    /// <summary>
    /// Walks its path, offsets from where it starts, at speed. OneTime stops at the last point, or
    /// with autoDestory destroys its GameObject there; Loop walks back to the start and round again.
    /// </summary>
    public class MoveWithPath : MonoBehaviour
    {
        public enum LoopType
        {
            OneTime,
            Loop
        }

        public Vector3[] path;
        public float speed = 1f;
        public LoopType loopType = LoopType.OneTime;
        public bool autoDestory;

        private Vector3 _startPos;
        private int _nextIndex;

        void Start()
        {
            _startPos = transform.position;
        }

        void Update()
        {
            if (path.Length == 0)
                return;

            // Index path.Length stands for the start point, so Loop closes the path.
            Vector3 target = _startPos + (_nextIndex < path.Length ? path[_nextIndex] : Vector3.zero);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            if (transform.position != target)
                return;

            _nextIndex++;
            if (_nextIndex == path.Length && loopType == LoopType.OneTime)
            {
                if (autoDestory)
                {
                    Destroy(gameObject);
                }
                else
                {
                    enabled = false;
                }
            }
            else if (_nextIndex > path.Length)
            {
                _nextIndex = 0;
            }
        }
    }
}
