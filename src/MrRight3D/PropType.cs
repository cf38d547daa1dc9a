/*
 * Separates props that are stored on pickup from props that change function.
 */
namespace MrRight3D{
    public enum PropType{
        StorageAble,        //可以拾取存储的道具
        Functional,         //拾取改变功能的道具
    }
}
