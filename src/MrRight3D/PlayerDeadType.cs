namespace MrRight3D {
    /// <summary>
    /// Explosion is 0, so an unassigned death cause reads as Explosion.
    /// </summary>
    public enum PlayerDeadType {
        Explosion,//爆炸死亡
        Drop//掉落死亡
    }
}
