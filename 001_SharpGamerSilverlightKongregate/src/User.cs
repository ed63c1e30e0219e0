namespace SharpGamer.Silverlight.Kongregate
{
    //See http://www.kongregate.com/developer_center/docs/client-api/user-information
    /// <summary>
    /// Represents a Kongregate User.
    /// </summary>
    public class User
    {
    }
}
