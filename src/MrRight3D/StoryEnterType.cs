namespace MrRight3D{
    public enum StoryEnterType{
        /// <summary>
        /// None is 0, so an unassigned entry point means no story.
        /// </summary>
        None,
        Movie,        //播放动画
        BeforeLevel,  //对话 在关卡之前
        AfterLevel  //对话 在关卡之后
    }
}
