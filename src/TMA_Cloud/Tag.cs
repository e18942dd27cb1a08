namespace TMA_Cloud
{
    /// <summary>
    /// The element names of a chat message (&lt;msg&gt;&lt;thread&gt;..&lt;/thread&gt;&lt;from&gt;..), as
    /// MyChatMsgEntry reads them; the same names CloudML writes.
    /// </summary>
    public static class Tag
    {
        public const string msg = CloudML.Ele__msg;
        public const string thread = CloudML.Ele__thread;
        public const string msg_filename = CloudML.Ele__msg_filename;
        public const string from = CloudML.Ele__from;
        public const string msg_xml = CloudML.Ele__msg_xml;
        public const string page = CloudML.Ele__page;
        public const string time = CloudML.Ele__time;
    }
}
