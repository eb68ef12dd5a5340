using NLite.Utility;

namespace NLite.Players
{
    /// <summary>
    /// Plays a channel: the server's live stream of it, /live?channel_id=N, named as its
    /// recordings are (/live?recording_id=N).
    /// </summary>
    public class PlayerLiveTV : PlayerBase
    {
        private int channelId;

        public PlayerLiveTV(int channelId)
        {
            this.channelId = channelId;
        }

        public override bool Initialize(MainForm form, string server)
        {
            string url = server + "/live?channel_id=" + channelId + "&sid=" + Session.GetInstance().GetSid();
            return Start(form, server, url, true);
        }
    }
}
