/*
 * Takes and stores the photos for one checklist item. EvidencesActivity passes in the item text,
 * its list position and the service code. Existing photos for that position are found by the
 * pattern ev_<position>_*.png in the service folder and listed, and each one can be opened. A new
 * photo is taken with the camera, shown as a preview and, on confirmation, saved as a PNG under
 * that same pattern, which is how EvidencesActivity later places it in the report. The activity
 * then finishes back to the item list.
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
using Plugin.Media;
using Plugin.Media.Abstractions;
using Android.Graphics.Drawables;
using Android.Graphics;
using Acr.UserDialogs;
using Xamarin.Essentials;
using IOPath = System.IO.Path;

namespace EVMETRO
{
    [Activity(Label = "PhotoActivity")]
    public class PhotoActivity : Activity
    {




#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
        [Obsolete]
        string ruta = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim) + "/CAMPDF/";
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos

        /// <summary>
        /// Full paths of the existing photos; item[i] is the file behind the row labelled
        /// textos[i].
        /// </summary>
        private List<string> item;

        private List<string> textos;

        /// <summary>
        /// Counts the rows so labels start at 1: three files give Evidencia #1 to #3.
        /// </summary>
        int contador;


        ImageView imageView ;
        string folder_sel = "";
        /// <summary>
        /// List position received as text; it becomes the number in the saved file's name.
        /// </summary>
        string pos_item;
        /// <summary>
        /// Last photo taken, decoded. It is set before the register button becomes visible, so
        /// btnRegPhoto_Click always has a photo to save.
        /// </summary>
        Bitmap bitmap ;
        [Obsolete]
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.PhotoLayout);

            string texto_sel = Intent.Extras.GetString("texto_i");
            pos_item = Intent.Extras.GetString("position_i");
            folder_sel = Intent.Extras.GetString("folder_sel");



            TextView textv = FindViewById<TextView>(Resource.Id.textView_ev);
            textv.Text = texto_sel;

            TextView textvresultados = FindViewById<TextView>(Resource.Id.textView_resultados);


            // This is the same pattern EvidencesActivity uses, so what is listed here is what goes
            // into the report.
            string[] filesp = Directory.GetFiles(ruta + folder_sel + "/", "ev_" + pos_item + "_*.png");
            if (filesp.Length != 0)
            {
                textvresultados.Text = "Ya hay registradas unas Evidencias";
                ListView lista = FindViewById<ListView>(Resource.Id.Lista);

                item = new List<string>();
                textos = new List<string>();
                contador = 0;
                for (int i = 0; i < filesp.Length; i++)
                {
                    contador++;
                    textos.Add("Evidencia #"+contador.ToString());
                    item.Add(filesp[i]);
                }



                lista.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, textos);
                lista.ItemClick += Lista_ItemClick;



            }
            else
            {
                textvresultados.Text = "No hay Evidencias Registradas";
            }


            Button btnCamera = FindViewById<Button>(Resource.Id.btnCamera);
             imageView = FindViewById<ImageView>(Resource.Id.imageView3);
            // The preview and the register button stay hidden until a photo has been taken.
            imageView.Visibility = ViewStates.Invisible;

            btnCamera.Click += BtnCamera_Click;


            Button btnRegPhoto = FindViewById<Button>(Resource.Id.btnRegPhoto);

            btnRegPhoto.Click += btnRegPhoto_Click;


            btnRegPhoto.Visibility = ViewStates.Invisible;

        }

        private void Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            OpenFile(item[e.Position]);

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

                Toast.MakeText(this, "Hubo un problemas abriendo el archivo: " + filePath, ToastLength.Long).Show();
            }
        }



        private async void BtnCamera_Click(object sender, EventArgs e)
        {
            // SaveToAlbum also stores the photo in the device gallery; the preview is read from
            // foto.Path.
            var opciones = new StoreCameraMediaOptions()
            {
                PhotoSize = PhotoSize.Medium,
                Name = "foto.jpg",
                CompressionQuality = 80,
                SaveToAlbum = true,
                SaveMetaData = true,
            };
            // A null result means no photo was returned, for example when the camera was
            // cancelled. Nothing changes in that case, nor when the camera can't be used (its
            // permission denied or no camera), which is shown to the user.
            MediaFile foto;
            try
            {
                foto = await CrossMedia.Current.TakePhotoAsync(opciones);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, "Error Usando la Camara, Error [ " + ex.Message + " ]", ToastLength.Long).Show();
                return;
            }

            if (foto == null) return;

            // The whole file is read and decoded into the bitmap that is both shown and later
            // saved.
            var imageArray = File.ReadAllBytes(foto.Path);
            bitmap = BitmapFactory.DecodeByteArray(imageArray, 0, imageArray.Length);


            imageView.SetImageBitmap(bitmap);

            imageView.Visibility = ViewStates.Visible;

            Button btnRegPhoto = FindViewById<Button>(Resource.Id.btnRegPhoto);
            btnRegPhoto.Visibility = ViewStates.Visible;



        }

        [Obsolete]
#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
        void btnRegPhoto_Click(object sender, EventArgs e)
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos
        {
            UserDialogs.Instance.ShowLoading("Procesando foto");

                string path = ruta + folder_sel + "/";
                // The name has one-second precision. Two photos saved in the same second would
                // share a name, and FileMode.Create overwrites the earlier file.
                string filename = System.DateTime.Now.ToString("dd_MM_yyyy_HH-mm-ss");
                string photoPath = IOPath.Combine(path, "ev_" + pos_item + "_" + filename + ".png");
                var fs = new FileStream(photoPath, FileMode.Create);

                // PNG is lossless, so Android ignores the quality value of 98. The camera's JPEG
                // is re-encoded as PNG, the only format EvidencesActivity picks up.
                bitmap.Compress(Bitmap.CompressFormat.Png, 98, fs);

                fs.Close();

            UserDialogs.Instance.HideLoading();
            // Finishing returns to the item list of EvidencesActivity, which stays open
            // underneath.
            Finish();

            

        }



    }
}
