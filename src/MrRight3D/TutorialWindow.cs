/*
 * Tutorial hint window that shows a translated text at a vertical offset and reports taps on its
 * touch area. ShowWindow pops the window from UIManager, fills it and adds an optional callback;
 * each tap invokes every registered listener. Close sets Out to play the end animation and drops
 * all listeners, while the real WindowBase close waits for TutorialEnd to finish. Calling Open on
 * a window that is still active clears the out flag instead of reopening it.
 */
using FensaTra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MrRight3D
{
    public class TutorialWindow : WindowBase
    {
        public delegate void OnScreenTapped();
        public AnimatorHelper animatorHelper; 
        private OnScreenTapped _tappedCallback;
        public RectTransform container;
        public GameObject touchArea;
        public Text text;

        /// <summary>
        /// offsetY replaces only the container's anchored y position; x keeps its prefab value.
        /// </summary>
        public static TutorialWindow ShowWindow(string textKey, float offsetY = 0.0f, OnScreenTapped callback = null)
        {
            var window = Singleton<UIManager>.Instance.PopWindow(UIWindow.Tutorial) as TutorialWindow;
            window.text.text = HESingleton<Localizatron>.Instance.Translate(textKey);
            var newPos = window.container.anchoredPosition;
            newPos.y = offsetY;
            window.container.anchoredPosition = newPos;
            if (callback != null)
            {
                window.AddScreenTappedListener(callback);
            }
            return window;
        }

        #region MonoBehaviour
        private void Awake()
        {
            CommonFunc.AddEventCallToGameObject(
                touchArea,
                EventTriggerType.PointerDown,
                eventData => OnTapped()
            );
            //Animator
            animatorHelper.AddCompleteEvent("TutorialIn", OnInComplete);
            animatorHelper.AddCompleteEvent("TutorialEnd", OnOutComplete);
        }
        #endregion

        private void OnInComplete()
        {
        }

        private void OnOutComplete()
        {
            base.Close();
        }

        private void OnTapped()
        {
            if (_tappedCallback != null)
            {
                _tappedCallback();
            }
        }

        public void AddScreenTappedListener(OnScreenTapped callback)
        {
            if (_tappedCallback == null)
            {
                _tappedCallback = callback;
            }
            else
            {
                _tappedCallback += callback;
            }
        }

        public void RemoveScreenTappedListener(OnScreenTapped callback)
        {
            if (_tappedCallback != null)
            {
                _tappedCallback -= callback;
            }
        }

        public void RemoveAllScreenTappedListener()
        {
            _tappedCallback = null;
        }

        #region public function
        public override void Open()
        {
            // A window that is still active may be mid out-animation; clearing Out keeps it on
            // screen without running base.Open again.
            if (gameObject.activeSelf)
            {
                animatorHelper.SetBool("Out", false);
            }
            else
            {
                base.Open();
            }
            // base.Open disables touch, so touch is re-enabled here at once, letting taps reach
            // the touch area.
            Singleton<UIManager>.Instance.EnableUITouch();
        }

        public override void Close()
        {
            animatorHelper.SetBool("Out", true);
            // Listeners are dropped immediately, so taps during the out-animation do nothing.
            RemoveAllScreenTappedListener();
        }

        public void SkipAll()
        {
            // Acts like a tap, calling the listeners without any touch.
            OnTapped();
        }
        #endregion
    }
}
