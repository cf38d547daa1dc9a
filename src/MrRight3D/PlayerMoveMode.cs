/*
 * Chooses between linear and grid-based player movement; Linear is 0.
 */
namespace MrRight3D{
    public enum PlayerMoveMode{
        Linear,         //线性运动
        Grid,           //网格运动
    }
}
