namespace MrRight3D {
    //背景配色
    public enum BackType {
        /// <summary>
        /// Default is 0, the value an unset BackType holds.
        /// </summary>
        Default,
        Cloth//服装店
    }
}
