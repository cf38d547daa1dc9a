/*
 * Base for pop-up windows. Opening blocks UI touch and closing restores it, around UIBase's own
 * Open and Close. Each window carries its UIWindow type and whether a back tap closes it.
 */
using FensaTra;

namespace MrRight3D
{
    public class WindowBase : UIBase
    {
        public UIWindow windowType;
        public bool closeWhenBackTapped = true;

        #region public function
        public override void Open()
        {
            base.Open();
            Singleton<UIManager>.Instance.DisableUITouch();
        }
        public override void Close()
        {
            base.Close();
            Singleton<UIManager>.Instance.EnableUITouch();
        }
        #endregion
    }
}
