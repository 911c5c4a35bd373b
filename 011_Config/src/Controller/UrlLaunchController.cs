/*
 * Opens fixed help pages such as support, forum, manuals and e-learning. Every public method goes
 * through LaunchUrl, which increments Module.FeedbackUrlCount before passing the address to
 * ExternalLauncher.Run.
 */
using SBO.Businesslogic;

namespace Config.Controller
{
    public abstract class UrlLaunchController
    {
        public static void LaunchOnlineSupport()
        {
            LaunchUrl("http://www.vendor.example/Link/Support");
        }

        private static void LaunchUrl(string url)
        {
            // The count is raised before the launch, so a launch that throws is still counted.
            Module.FeedbackUrlCount++;
            ExternalLauncher.Run(url);
        }

        public static void LaunchYouTubeChannel()
        {
            LaunchUrl("http://www.youtube.com/VendorChannel");
        }

        public static void LaunchForum()
        {
            LaunchUrl("http://www.vendor.example/Link/Forum");
        }

        public static void LaunchSuggestAFeature()
        {
            LaunchUrl("http://www.vendor.example/Link/Forum");
        }

        public static void LaunchProductWebsite()
        {
            LaunchUrl("http://www.vendor.example/Link/Website");
        }

        public static void LaunchPrintableManual()
        {
            LaunchUrl("http://www.vendor.example/Link/SOLVABEXManualPrint");
        }

        public static void LaunchELearning()
        {
            LaunchUrl("http://www.vendor.example/Link/ELearning");
        }

        public static void LaunchFaq()
        {
            LaunchUrl("http://www.vendor.example/Link/B1UPFAQ");
        }
    }
}
