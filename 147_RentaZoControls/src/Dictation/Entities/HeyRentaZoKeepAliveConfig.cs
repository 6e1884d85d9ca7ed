namespace RentaZo.Controls.Dictation.Entities
{
    public class HeyRentaZoKeepAliveConfig
    {
        /// <summary>
        /// Number of heartbeats that may be missed before the connection is treated as lost.
        /// </summary>
        public int MissedHeartbeatThreshold { get; set; } = 3;
        // Must be greater than the mic's idle timeout (=> bigger than 10 minutes = 600 secs)
        public int IdleKillSecs { get; set; } = 1200;
        public HeyRentaZoKeepAliveConfig()
        {
        }
    }
}
