/*
 * Server state, either off (0) or on (1).
 */
namespace Manager
{
    public enum ServerStat {Off = 0, On = 1}
}
