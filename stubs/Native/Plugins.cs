// Stand-ins for the Android/iOS native plug-ins: local notifications (kept in a list and logged),
// the device's gallery (the picture file that GAME_GALLERY_PICTURE names) and the plug-in's helpers.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public bool IsSucceeded { get; protected set; }
    }
}

namespace SA.Common.Util
{
    public static class IdFactory
    {
        static int last;
        public static int NextId => ++last;
    }
}

public class AndroidNotificationBuilder
{
    public int Id { get; }
    public string Title { get; }
    public string Message { get; }
    public int Time { get; }
    public bool Repeating { get; private set; }
    public int RepeatDelay { get; private set; }

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id; Title = title; Message = message; Time = time;
    }

    public void SetRepeating(bool value) => Repeating = value;
    public void SetRepeatDelay(int seconds) => RepeatDelay = seconds;
}

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
    readonly List<AndroidNotificationBuilder> scheduled = new List<AndroidNotificationBuilder>();

    /// <summary>
    /// Nothing reaches the device here: the builder is only added to this list and logged, unlike
    /// the plug-in, which schedules a real notification with the device's system.
    /// </summary>
    public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        scheduled.Add(builder);
        Debug.Log($"Notification scheduled: #{builder.Id} \"{builder.Title}\" in {builder.Time} s, repeating {builder.Repeating} every {builder.RepeatDelay} s ({scheduled.Count} scheduled)");
        return builder.Id;
    }

    public void CancelAllLocalNotifications()
    {
        Debug.Log($"Notifications cancelled: {scheduled.Count}");
        scheduled.Clear();
    }
}

public class AndroidImagePickResult : SA.Common.Models.Result
{
    public Texture2D Image { get; }
    public AndroidImagePickResult(Texture2D image) { Image = image; IsSucceeded = image != null; }
}

public class IOSImagePickResult : SA.Common.Models.Result
{
    public Texture2D Image { get; }
}

public class AndroidCamera : SA.Common.Pattern.Singleton<AndroidCamera>
{
    public event Action<AndroidImagePickResult> OnImagePicked = delegate { };

    /// <summary>The gallery is the PNG file GAME_GALLERY_PICTURE names; none set (or unreadable) answers a failed pick.</summary>
    public void GetImageFromGallery()
    {
        Texture2D image = null;
        var file = Environment.GetEnvironmentVariable("GAME_GALLERY_PICTURE");
        if (!string.IsNullOrEmpty(file) && File.Exists(file))
        {
            image = new Texture2D(2, 2);
            if (!image.LoadImage(File.ReadAllBytes(file))) image = null;
        }
        Engine.RunOnMainThread(() => OnImagePicked(new AndroidImagePickResult(image)));
    }
}

public static class IOSCamera
{
    public static event Action<IOSImagePickResult> OnImagePicked = delegate { };
}
