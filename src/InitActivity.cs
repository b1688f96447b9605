/*
 * Start screen where the user picks a service and sees the PDF reports already made. The reports
 * are the visible files in Downloads/CAMPDF, and tapping one opens it in the device's viewer. The
 * spinner's choice is kept in TextoSel and passed as "texto" to EvidencesActivity, and this screen
 * closes once that activity starts.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Java.Lang;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.IO;
using Java.IO;
using Xamarin.Essentials;

namespace EVMETRO
{
    [Activity(Label = "InitActivity")]
    public class InitActivity : Activity
    {
        /// <summary>
        /// File names of the reports, in the same order as the list rows, so a row position indexes
        /// this list.
        /// </summary>
        private List<string> item;

         /// <summary>
         /// Text of the selected service. EvidencesActivity takes the part before its first '-' as
         /// the folder code, so spinner entries must begin with the code and a dash.
         /// </summary>
         string TextoSel="";
#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
        [Obsolete]
        string rutaS = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads) + "/CAMPDF/";
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos
        [Obsolete]
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


           
            
            
            
            
            Toast.MakeText(this, "IXTADOR CAMPDF Versión " + VersionTracking.CurrentVersion, ToastLength.Long).Show();



            SetContentView(Resource.Layout.InitLayout);
            Button btn = FindViewById<Button>(Resource.Id.btn_registrar);
            btn.Click += btn_registrar_Click;


            /*Lista archivos realizado*/
            var lista = FindViewById<ListView>(Resource.Id.Lista);

            // MainActivity creates this folder before it starts this screen.
            var dir = new Java.IO.File(rutaS);
            Java.IO.File[] filelist = dir.ListFiles();

            item = new List<string>();
            for (int i = 0; i < filelist.Length; i++)
            {
                Java.IO.File file = filelist[i];

                // Hidden files and subfolders are left out of the list.
                if (!file.IsHidden && file.IsFile)
                {
                    item.Add(file.Name);
                }
            }

            lista.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, item);
            lista.ItemClick += Lista_ItemClick;


            var spinner = FindViewById<Spinner>(Resource.Id.spinner1);
            spinner.ItemSelected += spinner_ItemSelected;
            var adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.servicios_array, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = adapter;



        }

        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            this.TextoSel = (spinner.GetItemAtPosition(e.Position)).ToString();
        }

        [Obsolete]
        private void Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            // The full path is rebuilt from the report folder and the stored name.
            OpenFile(rutaS + item[e.Position]);

        }


        public async void OpenFile(string filePath)
        {
            
try
{



            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(@filePath)
            });
                                    }
            catch (System.Exception)
            {

                Toast.MakeText(this, "Hubo un problemas abriendo el archivo: "  + filePath, ToastLength.Long).Show();
            }
        }



        void btn_registrar_Click(object sender, EventArgs e)
        {

            // TextoSel stays empty until the spinner reports a selection; until then the button
            // only shows a warning.
            if (this.TextoSel != "")
            {

                Intent intent = new Intent(this, typeof(EvidencesActivity));
                intent.PutExtra("texto", TextoSel);

                StartActivity(intent);
                // Because this screen finishes here, Back from the evidence screen does not return
                // to it.
                Finish();

            }
            else
            {
                Toast.MakeText(this, "Debe Seleccionar un Servicio", ToastLength.Long).Show();
            }
 


        }



    }




}
