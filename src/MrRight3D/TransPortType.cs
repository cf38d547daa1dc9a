/*
 * Two transport kinds: hyperspace jump is 0 and elevator is 1.
 */
namespace MrRight3D{
    public enum TransPortType{
        HyperspaceJump,    //空间跳跃
        Elevator,          //电梯      
    }
}
