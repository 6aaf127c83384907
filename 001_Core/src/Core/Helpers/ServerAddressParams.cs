namespace Core.Helpers
{
    /// <summary>
    /// Host and port of a server address such as "http://192.0.2.10:8080/path" (192.0.2.10 and
    /// 8080). The scheme and path are optional; a part that is absent is an empty string.
    /// </summary>
    public class ServerAddressParams
    {
        public ServerAddressParams(string address)
        {
            var authority = address ?? string.Empty;
            var schemeEnd = authority.IndexOf("://", System.StringComparison.Ordinal);
            if (schemeEnd >= 0)
                authority = authority.Substring(schemeEnd + 3);
            var pathStart = authority.IndexOfAny(new[] { '/', '?', '#' });
            if (pathStart >= 0)
                authority = authority.Substring(0, pathStart);
            authority = authority.Substring(authority.IndexOf('@') + 1);
            var portStart = authority.LastIndexOf(':');
            Ip = portStart >= 0 ? authority.Substring(0, portStart) : authority;
            Port = portStart >= 0 ? authority.Substring(portStart + 1) : string.Empty;
        }

        public string Ip { get; }
        public string Port { get; }
    }
}
