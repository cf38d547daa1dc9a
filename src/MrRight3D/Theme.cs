/*
 * Names the themes; Normal is 0, so default(Theme) is Normal.
 */
namespace MrRight3D{

    //主题
    public enum Theme { 
        Normal,
        Christmas,
    }
}
