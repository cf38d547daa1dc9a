/*
 * Names each UI window; Empty is 0, so default(UIWindow) means the blank page.
 */
namespace MrRight3D {
    //所有的UI
    public enum UIWindow {
        Empty,  //空白页面
        ComingSoon,
        Payment,  //支付界面
        NewCloth,  
        Loading,  
        Tutorial,  
        Rate,  
        NotificationBar,
        Promotion
    }
}
