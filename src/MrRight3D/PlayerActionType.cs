/*
 * Lists two player action kinds, moving and climbing, numbered from zero.
 */
namespace MrRight3D{

    public enum PlayerActionType {
        Move,
        Climb,
    }
}
