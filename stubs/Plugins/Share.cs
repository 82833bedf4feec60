// Stand-in for Plugin.Share (not on NuGet): the share sheet writes what it is given to standard output.
using System;
using System.Threading.Tasks;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareImplementation
    {
        public Task<bool> Share(ShareMessage message)
        {
            Console.WriteLine("share: " + message.Title);
            Console.WriteLine(message.Text);
            if (message.Url != null)
                Console.WriteLine(message.Url);
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static Abstractions.ShareImplementation Current { get; } = new Abstractions.ShareImplementation();
    }
}
