// Stand-in for the OS share sheet: nothing is posted; what would be shared is printed.
using System;
using System.IO;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string imagePath)
        {
            Console.WriteLine("[share] text: " + text.Replace("\n", "\\n"));
            Console.WriteLine("[share] url: " + url + ", image: " + imagePath + (File.Exists(imagePath) ? " (exists)" : " (missing)"));
        }
    }
}
