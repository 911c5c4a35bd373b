// Stand-in for the mailing-list service: run on its own, `MailChimpService.exe [port] [apikey]`
// serves an empty service on 127.0.0.1 until killed (point the add-on at it with
// B1_MAILCHIMP_URL=http://127.0.0.1:<port>).
using System;
using System.Threading;

namespace MailChimpService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8095;
            using (var server = new Server(port, args.Length > 1 ? args[1] : "0123456789abcdef-us5"))
            {
                Console.WriteLine("Mailing-list service stand-in on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
