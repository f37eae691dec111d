// Stand-in for Easy Mobile's native share (EasyMobile.MobileNativeShare): no share sheet here, so
// ShareScreenshot captures the (placeholder) screen to <filename>.png under persistentDataPath and
// prints "[share] <path> <message>".
using System.IO;
using UnityEngine;

namespace EasyMobile
{
    public static class MobileNativeShare
    {
        public static void ShareScreenshot(string filename, string message, string subject)
        {
            string name = filename + ".png";
            ScreenCapture.CaptureScreenshot(name);
            string path = Path.Combine(Application.persistentDataPath, name);
            Engine.Output.WriteLine("[share] " + path + " " + message);
        }
    }
}
