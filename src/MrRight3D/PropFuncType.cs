/*
 * None is -1, so ReverseRotateDir takes 0 as the first real function.
 */
namespace MrRight3D{
    public enum PropFuncType{
        None = -1,

        ReverseRotateDir,   //改变旋转的方向
    }
}
