// Stand-in for the Android platform (Mono.Android): the members the app calls, and Host, the
// device's side of it (activity stack, resources, what the screen prints, the user's input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Views;
using SkiaSharp;

namespace Stubs
{
    public static class Host
    {
        public static readonly List<Activity> Stack = new List<Activity>();
        public static TextWriter Out = Console.Out;
        public static Func<string> Input = Console.ReadLine;
        public static Assembly App;
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        public static string Storage => System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");

        public static XElement Xml(string path) => XDocument.Load(Path.Combine(AppContext.BaseDirectory, path)).Root;

        public static string Attr(XElement element, string name) => (string)element.Attribute(A + name);

        // The name of a resource id, from the app's generated Resource class.
        public static string Name(int id) => App.GetTypes().Where(t => t.DeclaringType?.Name == "Resource")
            .SelectMany(t => t.GetFields()).FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;

        public static XElement Value(string kind, int id) =>
            Xml("Resources/values/strings.xml").Elements(kind).First(e => (string)e.Attribute("name") == Name(id));

        public static void Launch(Type activity) => Activity.Start(new Android.Content.Intent(null, activity));
    }
}

namespace Android
{
    public class Resource
    {
        public class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;
    using Stubs;

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; private set; }
        public Content.Res.Resources Resources { get; } = new Content.Res.Resources();
        public List<View> Views { get; private set; } = new List<View>();
        public AlertDialog.Builder Dialog { get; internal set; }

        /// <summary>
        /// Android creates a started activity after the caller's code returns and then runs
        /// OnCreate, OnStart and OnResume; this stub creates it within the call and runs only
        /// OnCreate.
        /// </summary>
        internal static void Start(Intent intent)
        {
            var activity = (Activity)System.Activator.CreateInstance(intent.Type);
            activity.Intent = intent;
            Host.Stack.Add(activity);
            activity.OnCreate(null);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        // Inflates the layout: each view with an android:id, of the widget class its tag names.
        public void SetContentView(int layoutResID)
        {
            Views = Host.Xml("Resources/layout/" + Host.Name(layoutResID) + ".xml").DescendantsAndSelf()
                .Where(e => Host.Attr(e, "id") != null).Select(e =>
                {
                    var view = (View)System.Activator.CreateInstance(Type.GetType("Android.Widget." + e.Name.LocalName));
                    view.Name = Host.Attr(e, "id").Split('/')[1];
                    if (view is Widget.TextView text)
                    {
                        // The text is taken as written, whereas Android would resolve an @string
                        // reference to its value.
                        text.Text = Host.Attr(e, "text") ?? "";
                    }
                    return view;
                }).ToList();
        }

        public T FindViewById<T>(int id) where T : View => Views.FirstOrDefault(v => v.Name == Host.Name(id)) as T;

        public void StartActivity(Intent intent) => Start(intent);

        /// <summary>
        /// This only removes the activity; Android's Finish also brings OnPause, OnStop and
        /// OnDestroy, and this stub runs none of them.
        /// </summary>
        public void Finish() => Host.Stack.Remove(this);

        /// <summary>
        /// The action runs at once on the calling thread; Android does that only when called on the
        /// UI thread, and otherwise posts the action there.
        /// </summary>
        public void RunOnUiThread(System.Action action) => action();

        // The device grants what the manifest declares and answers through the activity.
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var declared = Host.Xml("Properties/AndroidManifest.xml").Elements("uses-permission").Select(e => Host.Attr(e, "name"));
            // The result arrives before RequestPermissions returns, with no prompt; on Android it
            // comes later, after the user answers.
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => declared.Contains(p) ? Permission.Granted : Permission.Denied).ToArray());
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public class AlertDialog
    {
        public class Builder
        {
            readonly Activity activity;
            public string Title { get; private set; }
            public string Message { get; private set; }
            public Dictionary<string, EventHandler<DialogClickEventArgs>> Buttons { get; } = new Dictionary<string, EventHandler<DialogClickEventArgs>>();

            public Builder(Context context)
            {
                activity = (Activity)context;
            }

            public Builder SetIcon(int iconId) => this;

            /// <summary>
            /// Cancelable is ignored: this dialog closes only through a button, while on Android a
            /// cancelable dialog also closes on back.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;

            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                Buttons[text] = handler;
                return this;
            }

            /// <summary>
            /// The negative button is stored like a positive one, keyed by its text; Android keeps
            /// the positive and negative buttons apart.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(text, handler);

            public void Show() => activity.Dialog = this;

            public void Answer(string text)
            {
                if (Buttons.TryGetValue(text, out var handler))
                {
                    activity.Dialog = null;
                    handler(this, new DialogClickEventArgs());
                }
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    public class Intent
    {
        public Type Type { get; }
        public OS.Bundle Extras { get; } = new OS.Bundle();

        public Intent(Context packageContext, Type type)
        {
            Type = type;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras.Values[name] = value;
            return this;
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public string GetString(int id) => Stubs.Host.Value("string", id).Value;
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.OS
{
    public class Bundle
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public string GetString(string key) => Values.GetValueOrDefault(key);
    }

    public static class Environment
    {
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Stubs.Host.Storage, type));
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4
    }

    public class View
    {
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewStates Visibility { get; set; }
        public event EventHandler Click;

        public bool Usable => Enabled && Visibility == ViewStates.Visible;

        public virtual string Shows => "";

        public void Tap()
        {
            if (Usable)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace Android.Widget
{
    using Android.Content;
    using Android.Graphics;

    public class TextView : View
    {
        public string Text { get; set; }

        public override string Shows => Text;
    }

    public class Button : TextView
    {
    }

    public class ImageView : View
    {
        Bitmap bitmap;

        public void SetImageBitmap(Bitmap bm) => bitmap = bm;

        public override string Shows => bitmap == null ? "" : "image " + bitmap.Skia.Width + "x" + bitmap.Skia.Height;
    }

    public class AdapterView : View
    {
        ArrayAdapter adapter;
        int selected = -1;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public ArrayAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                // As on a device, a spinner with rows reports its first row as selected.
                if (this is Spinner && adapter.Items.Count > 0)
                {
                    Pick(0);
                }
            }
        }

        public object GetItemAtPosition(int position) => adapter.Items[position];

        public void Pick(int position)
        {
            if (Usable && adapter != null && position >= 0 && position < adapter.Items.Count)
            {
                selected = position;
                // Each pick raises both events, even when the row was already selected; on Android
                // a list tap raises only ItemClick, and a spinner raises ItemSelected only when
                // its selection changes.
                ItemClick?.Invoke(this, new ItemClickEventArgs(position));
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
            }
        }

        public override string Shows => adapter == null ? "" : (this is Spinner ? "selected " + adapter.Items[selected] : "")
            + string.Concat(adapter.Items.Cast<object>().Select((o, i) => "\n  " + i + " " + o));

        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; }

            public ItemClickEventArgs(int position)
            {
                Position = position;
            }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(int position) : base(position)
            {
            }
        }
    }

    public class ListView : AdapterView
    {
    }

    public class Spinner : AdapterView
    {
    }

    public class ArrayAdapter
    {
        public IList Items { get; }

        public ArrayAdapter(Context context, int resource, IList objects)
        {
            Items = objects;
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) =>
            new ArrayAdapter(context, textViewResId, Stubs.Host.Value("string-array", textArrayResId).Elements("item").Select(e => e.Value).ToList());

        public void SetDropDownViewResource(int resource)
        {
        }
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Stubs.Host.Out.WriteLine("toast: " + text);
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum CompressFormat
        {
            Png
        }

        internal SKBitmap Skia;

        public bool Compress(CompressFormat format, int quality, Stream stream) => Skia.Encode(stream, SKEncodedImageFormat.Png, quality);
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Bytes that cannot be decoded give a Bitmap with a null image, where Android returns
        /// null.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) =>
            new Bitmap { Skia = SKBitmap.Decode(new ReadOnlySpan<byte>(data, offset, length)) };
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }
}

namespace Java.IO
{
    public class File
    {
        readonly string path;

        public File(string pathname)
        {
            path = pathname;
        }

        public string Name => Path.GetFileName(path);
        public bool IsFile => System.IO.File.Exists(path);
        public bool IsHidden => Name.StartsWith(".");

        // Null when the path is not a folder, as on Android.
        public File[] ListFiles() => Directory.Exists(path) ? Directory.GetFileSystemEntries(path).Select(p => new File(p)).ToArray() : null;

        public override string ToString() => path;
    }
}

namespace Java.Lang
{
    public class Object
    {
    }
}
