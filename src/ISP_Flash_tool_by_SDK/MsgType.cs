/*
 * Lists six message kinds, from plain info through to pass and fail.
 */
namespace ISP_Flash_tool_by_SDK
{
    public enum MsgType
    {
        info,
        warn,
        error,
        sysInfo,
        pass,
        fail,
    }
}
