/*
 * Confirmation window with optional OK and cancel buttons. Their listeners are attached only after
 * the in-animation ends and are removed when the window truly closes. Open blocks UI touch while
 * the named in-clip plays; the clip's end calls OnInComplete, which wires each button and
 * re-enables touch. Close plays the out-clip with touch disabled, and its end runs OnOutComplete
 * to close the window and clear the listeners. With an empty clip name, the matching step runs
 * immediately instead.
 */
using FensaTra;
using UnityEngine;
using UnityEngine.UI;

namespace MrRight3D
{
    public class OkWindow : WindowBase
    {
        public Button okBtn;
        /// <summary>
        /// Read only in OnInComplete, so set it before the in-animation ends or, without an
        /// in-animation, before Open.
        /// </summary>
        public OkWindowCallBack okBtnOnClick;
        public Button cancelBtn;
        public OkWindowCallBack cancelBtnOnClick;
        public Text[] texts;
        public string animationInName;
        public string animationOutName;
        Animator _animator;

        public delegate void OkWindowCallBack();

        #region MonoBehaviour

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            // Completion events are registered only for named clips, matching the checks in Open
            // and Close.
            if (animationInName != null && !string.Empty.Equals(animationInName))
            {
                _animator.AddCompleteEvent(animationInName, "OnInComplete");
            }
            if (animationOutName != null && !string.Empty.Equals(animationOutName))
            {
                _animator.AddCompleteEvent(animationOutName, "OnOutComplete");
            }
        }
        #endregion

        private void OnInComplete()
        {
            if (okBtn != null)
            {
                if (okBtnOnClick != null)
                {
                    // With no callback given, a button simply closes the window without the out
                    // animation, and clears the listeners as the out animation's end does.
                    okBtn.onClick.AddListener(okBtnOnClick.Invoke);
                }
                else
                {
                    okBtn.onClick.AddListener(OnOutComplete);
                }
            }
            if (cancelBtn != null)
            {
                if (cancelBtnOnClick != null)
                {
                    // Invoke is bound at this moment, so replacing cancelBtnOnClick later does not
                    // change the listener already added.
                    cancelBtn.onClick.AddListener(cancelBtnOnClick.Invoke);
                }
                else
                {
                    cancelBtn.onClick.AddListener(OnOutComplete);
                }
            }

            // Balances the DisableUITouch in Open. Without an in-animation, base.Open has already
            // disabled touch and this restores it.
            Singleton<UIManager>.Instance.EnableUITouch();
        }
        private void OnOutComplete()
        {
            // base.Close re-enables UI touch, ending the disable set in Close.
            base.Close();
            if (okBtn != null)
            {
                okBtn.onClick.RemoveAllListeners();
            }
            if (cancelBtn != null)
            {
                cancelBtn.onClick.RemoveAllListeners();
            }
        }

        #region public function
        /// <summary>
        /// Touch stays off until OnInComplete when there is an in-animation; without one
        /// OnInComplete runs at once.
        /// </summary>
        public override void Open()
        {
            base.Open();
            if (animationInName != null && !string.Empty.Equals(animationInName))
            {
                Singleton<UIManager>.Instance.DisableUITouch();
            }
            else
            {
                OnInComplete();
            }
        }

        public override void Close()
        {
            if (animationOutName != null && !string.Empty.Equals(animationOutName))
            {
                // Touch stays off until the out-clip finishes and OnOutComplete re-enables it
                // through WindowBase.Close.
                Singleton<UIManager>.Instance.DisableUITouch();
                _animator.SetBool("Out", true);
            }
            else
            {
                OnOutComplete();
            }
        }
        #endregion
    }
}
