namespace MrRight3D {
    //关卡按钮状态
    public enum LevelType {
        Disable,//未解锁
        Wait,//下一关
        Passed//已通过
    }
}
