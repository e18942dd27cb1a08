/*
 * Ping outcome flags, combinable bitwise; even none uses its own bit, not zero.
 */
using System;
namespace TMA_Cloud
{
    [Flags]
    public enum ePingResp
    {
        none = 0x1,
        good = 0x2,
        got_messages = 0x4,
        got_other = 0x8,
    }
}
