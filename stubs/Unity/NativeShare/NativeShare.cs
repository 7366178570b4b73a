// Stands in for the NativeShare plugin (the phone's share sheet): prints what it would share.
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void Share(string body, string filePath, string url, string subject, string mimeType = "text/html", bool chooser = false, string chooserText = "Select sharing app")
    {
        // mimeType, chooser and chooserText are ignored here.
        string file = string.IsNullOrEmpty(filePath) ? "none" : filePath + (File.Exists(filePath) ? " (exists)" : " (missing)");
        Debug.Log("[Share] text: " + body + (string.IsNullOrEmpty(url) ? "" : " " + url)
            + (string.IsNullOrEmpty(subject) ? "" : ", subject: " + subject) + ", file: " + file);
    }
}
