// Stand-in for the Facebook SDK's AppEventParameterName: the standard parameter keys.
namespace Facebook.Unity
{
    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string Description = "fb_description";
        public const string Success = "fb_success";
    }
}
