/*
 * Notification bar whose text and icon are set through SetInfo. It closes itself through
 * WindowBase.Close when the NotificationBarOut clip ends, so hiding it means playing that clip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MrRight3D
{
    public class NotificationBar : WindowBase
    {
        
        [SerializeField]
        private Text text;
        [SerializeField]
        private Image image;

        #region MonoBehaviour

        private void Awake()
        {
            GetComponent<Animator>().AddCompleteEvent("NotificationBarOut", "OnOutComplete");
        }

        #endregion

        #region Animator Event Callback

        private void OnOutComplete()
        {
            Close();
        }

        #endregion

        #region function

        public void SetInfo(string str)
        {
            text.text = str;
        }

        public void SetInfo(Sprite sprite)
        {
            image.sprite = sprite;
        }

        public void SetInfo(string str, Sprite sprite)
        {
            text.text = str;
            image.sprite = sprite;
        }

        #endregion
    }
}
