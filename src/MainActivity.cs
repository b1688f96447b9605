/*
 * Launcher screen that prepares the app. It initializes Xamarin.Essentials and the dialog library
 * and asks for storage and camera permissions. On the button press it creates the report folder in
 * Downloads and one photo folder per service code under DCIM, then opens InitActivity. The
 * permission requests are not awaited; their answers come back through OnRequestPermissionsResult.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Acr.UserDialogs;
using System.IO;
using Xamarin.Essentials;

namespace EVMETRO
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme", MainLauncher = true)]
    public class MainActivity : Activity
    {




#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
        /// <summary>
        /// Photo root; the E01–E11 service subfolders are created under it.
        /// </summary>
        [Obsolete]
        string ruta = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim) + "/CAMPDF/";
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos

#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
        /// <summary>
        /// Report folder, written by EvidencesActivity and listed by InitActivity.
        /// </summary>
        [Obsolete]
        string rutaS = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads) + "/CAMPDF/";

#pragma warning restore CS0618 // El tipo o el miembro están obsoletos
        [Obsolete]
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Platform.Init(this, savedInstanceState);
            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.activity_main);

            base.OnCreate(savedInstanceState);

            Platform.Init(this, savedInstanceState);




            Button btn = FindViewById<Button>(Resource.Id.btn_ingresar);

            btn.Click += btn_ingresar_Click;


            UserDialogs.Init(this);
            // Neither request waits for an answer, so the button can be pressed before the user
            // has replied to the permission prompts.
            Permissions.RequestAsync<Permissions.StorageWrite>();
            Permissions.RequestAsync<Permissions.Camera>();
            
             
        }

        /// <summary>
        /// Forwarding the result to Platform lets the tasks returned by Permissions.RequestAsync
        /// complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }








        [Obsolete]
        void btn_ingresar_Click(object sender, EventArgs e)
        {
            // A folder that can't be made (for example, storage permission not granted) is shown
            // to the user, and the start screen, which lists the reports folder, is not opened.
            try
            {
                // Directory.CreateDirectory leaves an existing folder as it is, so repeated
                // presses keep the existing photos and reports.
                if (!Directory.Exists(rutaS))
                {
                    Directory.CreateDirectory(rutaS);
                }

                // Each service subfolder is created where it is missing, even when the DCIM root
                // already exists. The codes must match the E01–E11 cases in EvidencesActivity.
                if (!Directory.Exists(ruta))
                {
                    Directory.CreateDirectory(ruta);
                }



                Directory.CreateDirectory(ruta + "E01/");
                Directory.CreateDirectory(ruta + "E02/");
                Directory.CreateDirectory(ruta + "E03/");
                Directory.CreateDirectory(ruta + "E04/");
                Directory.CreateDirectory(ruta + "E05/");
                Directory.CreateDirectory(ruta + "E06/");
                Directory.CreateDirectory(ruta + "E07/");
                Directory.CreateDirectory(ruta + "E08/");
                Directory.CreateDirectory(ruta + "E09/");
                Directory.CreateDirectory(ruta + "E10/");
                Directory.CreateDirectory(ruta + "E11/");
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, "Error Creando las carpetas, Error [ " + ex.Message + " ]", ToastLength.Long).Show();
                return;
            }





            // MainActivity is not finished, so Back from InitActivity returns here.
            Intent intent = new Intent(this, typeof(InitActivity));


            StartActivity(intent);

        }




    }







}
