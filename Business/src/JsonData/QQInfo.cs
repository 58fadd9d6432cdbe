namespace Business.JsonData
{
    /// <summary>
    /// The QQ group information of the "/custom/getQQGRCode" reply.
    /// </summary>
    public class QQInfo
    {
    }
}
