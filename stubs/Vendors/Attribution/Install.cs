// Stand-in for the install-attribution SDK: connecting prints the bundle that it is sent.
using System;

namespace Attribution
{
    public static class Install
    {
        public static void Connect(string bundle)
        {
            Console.WriteLine("Attribution: connect " + bundle);
        }
    }
}
