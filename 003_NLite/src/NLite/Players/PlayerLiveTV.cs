namespace NLite.Players
{
    /// <summary>
    /// Placeholder for the live TV player: it does not play yet.
    /// </summary>
    public class PlayerLiveTV : PlayerBase
    {
        public PlayerLiveTV(int channelId)
        {
        }

        public override bool Initialize(MainForm form, string server)
        {
            return false;
        }
    }
}
