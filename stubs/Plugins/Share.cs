// Stand-in for the Plugin.Share package, not served here: the phone's share sheet, which prints what
// would be shared.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static bool IsSupported => true;
        public static ShareSheet Current { get; } = new ShareSheet();
    }

    public class ShareSheet
    {
        public Task<bool> Share(ShareMessage message)
        {
            Console.WriteLine($"share: {message.Title} {message.Url}");
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }
}
