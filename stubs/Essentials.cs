// Stand-in for Xamarin.Essentials on the device: platform start, permissions, version and launcher.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Stubs;

namespace Xamarin.Essentials
{
    /// <summary>
    /// There are only two values here, and Denied is 0, where in Xamarin.Essentials 0 is Unknown.
    /// </summary>
    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public static class Platform
    {
        static Activity activity;
        static int next;
        static readonly Dictionary<int, TaskCompletionSource<PermissionStatus>> requests = new Dictionary<int, TaskCompletionSource<PermissionStatus>>();

        public static void Init(Activity activity, Bundle bundle) => Platform.activity = activity;

        // The request asks the activity; its answer comes back here, is shown and completes the task.
        internal static Task<PermissionStatus> Request(string permission)
        {
            var request = new TaskCompletionSource<PermissionStatus>();
            requests[++next] = request;
            // The activity is asked on every call, even for a permission already granted, where
            // Xamarin.Essentials returns Granted at once without asking again.
            activity.RequestPermissions(new[] { permission }, next);
            return request.Task;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requests.Remove(requestCode, out var request))
            {
                Host.Out.WriteLine("permission " + string.Join(", ", permissions) + ": " + string.Join(", ", grantResults));
                request.SetResult(grantResults.All(r => r == Android.Content.PM.Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            internal abstract string Name { get; }
        }

        public class StorageWrite : BasePermission
        {
            internal override string Name => "android.permission.WRITE_EXTERNAL_STORAGE";
        }

        public class Camera : BasePermission
        {
            internal override string Name => "android.permission.CAMERA";
        }

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Platform.Request(new T().Name);
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => Host.Attr(Host.Xml("Properties/AndroidManifest.xml"), "versionName");
    }

    public class ReadOnlyFile
    {
        public string FullPath { get; }

        public ReadOnlyFile(string fullPath)
        {
            FullPath = fullPath;
        }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        // The device shows the file it opens; a missing file throws before a task is returned.
        public static Task OpenAsync(OpenFileRequest request)
        {
            if (!System.IO.File.Exists(request.File.FullPath))
            {
                throw new FileNotFoundException(request.File.FullPath);
            }
            Host.Out.WriteLine("opens: " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }
}
