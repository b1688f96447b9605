// Stand-ins for Acr.UserDialogs (the loading text is printed) and Xam.Plugin.Media (the camera
// returns the picture whose path the user names at the device; an empty line cancels, and a path
// with no file makes the camera fail).
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Plugin.Media.Abstractions;
using Stubs;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; private set; }

        public static void Init(Activity activity) => Instance = new UserDialogs();

        public void ShowLoading(string title) => Host.Out.WriteLine("loading: " + title);

        public void HideLoading()
        {
        }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            Host.Out.WriteLine("camera: name a picture (empty line cancels)");
            string line = Host.Input()?.Trim();
            if (string.IsNullOrEmpty(line))
            {
                return Task.FromResult<MediaFile>(null);
            }
            string path = Path.Combine(Host.Storage, line);
            // A picture that isn't there is a camera that can't take one: the task fails.
            return File.Exists(path) ? Task.FromResult(new MediaFile(path)) : Task.FromException<MediaFile>(new IOException("no picture at " + path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Medium
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public string Name { get; set; }
        public int CompressionQuality { get; set; }
        public bool SaveToAlbum { get; set; }
        public bool SaveMetaData { get; set; }
    }

    public class MediaFile
    {
        public string Path { get; }

        public MediaFile(string path)
        {
            Path = path;
        }
    }
}
