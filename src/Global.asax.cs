namespace ASP
{
    /// <summary>
    /// The site's HttpApplication
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
