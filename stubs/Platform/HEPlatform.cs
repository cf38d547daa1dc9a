// Stand-in for the platform SDK's native calls (HEPlatform, HEGameKit, HEShareKit): each prints what it was asked. A
// dialog keeps its callback until the host answers it with AnswerDialog.
using System;
using System.Globalization;

public static class HEPlatform
{
    private static Action<int> _dialogCallback;

    /// <summary>Stand-in for the host: whether a dialog waits for an answer.</summary>
    public static bool HasPendingDialog
    {
        get { return _dialogCallback != null; }
    }

    public static void ShowDialog(Action<int> callback, string title, string message, string cancel, string ok, string extra)
    {
        Console.WriteLine("[dialog] " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + message + " [" + cancel + "|" + ok +
                          (string.IsNullOrEmpty(extra) ? "" : "|" + extra) + "]");
        _dialogCallback = callback;
    }

    /// <summary>Stand-in for the host: the player pressed button 0 (cancel), 1 (ok) or 2 (extra).</summary>
    public static void AnswerDialog(int button)
    {
        Action<int> callback = _dialogCallback;
        _dialogCallback = null;
        if (callback != null)
        {
            callback(button);
        }
    }

    public static void Share(string text, string image, string url)
    {
        Console.WriteLine("[share] " + text + (string.IsNullOrEmpty(image) ? "" : " " + image) + " " + url);
    }

    public static void ShareWithScreenshot(string text, string url)
    {
        Console.WriteLine("[share] screenshot " + text + " " + url);
    }
}

public static class HEGameKit
{
    public static void ShowAchievements()
    {
        Console.WriteLine("[achievement] show");
    }

    public static void ReportAchievement(string id, double percent, bool showBanner = false)
    {
        Console.WriteLine("[achievement] " + id + " " + percent.ToString("0.##", CultureInfo.InvariantCulture));
    }
}

public static class HEShareKit
{
    public static void WXShareImage(string imagePath, int scene)
    {
        Console.WriteLine("[share] image " + imagePath + " scene " + scene);
    }
}
