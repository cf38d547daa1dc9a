/*
 * Scrolls a UI content rectangle at a constant speed and wraps its position so a tiled pattern
 * seems endless, while fading the tint of a set of icon images and one background image toward
 * target colors. ChangeColor sets the targets. FixedUpdate advances both the fade and the scroll,
 * and raises a flag that Update reads before writing the current colors to the images. Start
 * applies the initial colors once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MrRight3D
{
    public class Background : MonoBehaviour
    {
        [Header("Other")]
        public RectTransform content = null;
        public Image Bg = null;
        [Header("Creator")]
        public Vector2 OffsetDistance = new Vector2(174, 213);
        public Vector2 speed = new Vector2(32.52f, 43.67f);
        [HideInInspector]
        public Image[] icons = null;
        private Color _targetIconColor;
        private Color _curIconColor;
        private Color _targetBgColor;
        private Color _curBgColor;
        /// <summary>
        /// Seconds left in the current fade; zero means no fade is running.
        /// </summary>
        private float _colorTime;
        private bool _refreshColor;

        void Start()
        {
            SetColorForAllIcon();
            SetColorForBg();
        }

        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (_colorTime > 0)
            {
                // On the last step, snap to the targets and reset them to clear, so a later
                // ChangeColor with those same colors passes its equality check again.
                if (dt >= _colorTime)
                {
                    _curIconColor = _targetIconColor;
                    _targetIconColor = Color.clear;

                    _curBgColor = _targetBgColor;
                    _targetBgColor = Color.clear;

                    _colorTime = 0;
                }
                else
                {
                    // Each step covers dt/_colorTime of the remaining gap, so the fade is linear
                    // and lands on target. With 0.02 s steps and 0.1 s left, the first step covers
                    // 1/5 of the gap and the next covers 1/4 of what remains.
                    _curIconColor = Color.Lerp(_curIconColor, _targetIconColor, dt / _colorTime);
                    _curBgColor = Color.Lerp(_curBgColor, _targetBgColor, dt / _colorTime);
                    _colorTime -= dt;
                }
                _refreshColor = true;
            }

            float sqrDis = OffsetDistance.sqrMagnitude;
            if (sqrDis == 0)
                return;

            Vector2 curPos = content.anchoredPosition;
            curPos += dt * speed;
            // Wraps only once the position leaves the circle of radius OffsetDistance, and skips
            // any axis whose offset is zero. With offset (174,213), a position of (180,210) has a
            // squared length of 76500, which exceeds 75645, so it wraps to (6,210).
            if (curPos.sqrMagnitude > sqrDis)
            {
                if (OffsetDistance.x == 0)
                {
                    curPos = new Vector2(curPos.x, curPos.y % OffsetDistance.y);
                }
                else if (OffsetDistance.y == 0)
                {
                    curPos = new Vector2(curPos.x % OffsetDistance.x, curPos.y);
                }
                else
                {
                    curPos = new Vector2(curPos.x % OffsetDistance.x, curPos.y % OffsetDistance.y);
                }
            }
            content.anchoredPosition = curPos;
        }

        void Update()
        {
            if (_refreshColor)
            {
                SetColorForAllIcon();
                SetColorForBg();
                _refreshColor = false;
            }
        }

        /// <summary>
        /// A time of zero or less applies the colors at once; otherwise they fade over that many
        /// seconds. A call that matches the current targets is ignored and does not restart a fade.
        /// </summary>
        public void ChangeColor(Color IconColor,Color bgColor, float time = 0)
        {
            if (_targetIconColor == IconColor
                && _targetBgColor == bgColor)
                return;

            _targetIconColor = IconColor;
            _targetBgColor = bgColor;

            if (time <= 0)
            {
                _curIconColor = _targetIconColor;
                _curBgColor = _targetBgColor;
                _colorTime = 0;
                _refreshColor = true;
            }
            else
            {
                // The current colors stay where they are, and FixedUpdate lerps from them.
                _colorTime = time;
            }
        }

        private void SetColorForAllIcon()
        {
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i].color = _curIconColor;
            }
        }

        private void SetColorForBg()
        {
            Bg.color = _curBgColor;
        }
    }
}
