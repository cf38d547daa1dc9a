namespace MrRight3D
{
    /// <summary>
    /// A player's passage through a portal: where it comes out, and the height it walked at before.
    /// </summary>
    public class TransMissionInfo
    {
        public TransportProtalTrigger targetProtal;
        public float playerOrgPosY;
    }
}
