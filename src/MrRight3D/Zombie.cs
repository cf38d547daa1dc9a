/*
 * Checks whether a zombie's collider lies inside a rectangle on the x/z plane. If it does, the
 * zombie runs its registered callbacks and destroys itself.
 */
using UnityEngine;

namespace MrRight3D
{
    public class Zombie : MonoBehaviour
    {
        public delegate void ZombieDeadCallBack();
        /// <summary>
        /// Cached in Start, so CheckSealedArea relies on Start having run first.
        /// </summary>
        private Collider _collider;
        private ZombieDeadCallBack _callback;

        void Start()
        {
            _collider = this.GetComponent<Collider>();
        }

        /// <summary>
        /// Callbacks are multicast, so adding the same delegate twice makes it run twice.
        /// </summary>
        public void AddCallBack(ZombieDeadCallBack callback)
        {
            if (_callback == null)
            {
                _callback = callback;
            }
            else
            {
                _callback += callback;
            }
        }

        public void RemoveCallBack(ZombieDeadCallBack callback)
        {
            if (_callback != null)
            {
                _callback -= callback;
            }
        }

        //检测碰撞盒是否全包含在指定范围内
        public bool CheckSealedArea(Vector3 min, Vector3 max)
        {
            // Each check clamps one bounds corner against min or max, and a nonzero x or z means
            // that corner lies outside; y is ignored. With min (0,0,0), max (4,0,4) and
            // bounds.max.x of 5, Max gives 5 - 4 = 1 and the check fails.
            Vector3 offset = Vector3.Min(_collider.bounds.min, min) - min;
            if (offset.x != 0 || offset.z != 0)
            {
                return false;
            }

            offset = Vector3.Max(_collider.bounds.min, max) - max;
            if (offset.x != 0 || offset.z != 0)
            {
                return false;
            }

            offset = Vector3.Min(_collider.bounds.max, min) - min;
            if (offset.x != 0 || offset.z != 0)
            {
                return false;
            }

            offset = Vector3.Max(_collider.bounds.max, max) - max;
            if (offset.x != 0 || offset.z != 0)
            {
                return false;
            }
            DestroySelf();
            return true;
        }

        private void DestroySelf()
        {
            // Callbacks run before the object is destroyed.
            if (_callback != null)
            {
                _callback();
            }

            Destroy(this.gameObject);
        }
    }
}
