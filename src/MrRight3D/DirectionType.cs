namespace MrRight3D {
    /// <summary>
    /// None is 0, so an unset direction means no direction.
    /// </summary>
    public enum DirectionType {
        None,
        Forward,
        Back,
        Left,
        Right
    }
}
