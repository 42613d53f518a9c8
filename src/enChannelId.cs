/// <summary>
/// 渠道
/// </summary>
public enum enChannelId
{
    TapTap,
}
