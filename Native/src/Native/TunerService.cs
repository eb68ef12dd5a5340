namespace Native
{
    /// <summary>
    /// A service a tuner receives: the frequency (kHz) of its multiplex, its ids, its DVB service
    /// type and its name.
    /// </summary>
    public class TunerService
    {
        public int frequency;
        public int serviceId;
        public int tsid;
        public int onid;
        public int serviceType;
        public string name;
    }
}
