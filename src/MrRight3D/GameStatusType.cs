namespace MrRight3D {
    /// <summary>
    /// WAITING_FOR_START is 0, so a new game waits outside a level.
    /// </summary>
    public enum GameStatusType {
        WAITING_FOR_START,//不在关卡中
        TAP_FOR_START,//等待点击开始
        STARTED,//进行中
        PAUSE//暂停
    }
}
