/*
 * Builds a PDF report for one service from the photos taken for each of its checklist items. The
 * service text passed in by InitActivity yields a folder code, which picks both a
 * semicolon-separated item list from string resources and the photo subfolder under DCIM/CAMPDF.
 * Tapping an item opens PhotoActivity, which stores photos named by that item's list position. The
 * report button then gathers those photos position by position, writes the PDF to
 * Downloads/CAMPDF, deletes the photos and opens the result. On start, leftover photos for the
 * code can be kept or deleted.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using System.IO;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using IOPath = System.IO.Path;
using Syncfusion.Drawing;
using Xamarin.Essentials;

namespace EVMETRO
{
    [Activity(Label = "EvidencesActivity")]
    public class EvidencesActivity : Activity
    {
        /// <summary>
        /// Checklist entries shown in the list. An entry's index is the number used in its photo
        /// file names, so this order must stay the same between OnCreate and btnRegEv_Click.
        /// </summary>
        string[] items;
        string texto_sel = "";
        ListView mainList;

        /// <summary>
        /// Service code, the text before the first '-' of the selected service. It is used as the
        /// photo subfolder name and to pick the item list.
        /// </summary>
        string folder_sel = "";

#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
        /// <summary>
        /// Photo root. Each service's photos live in a subfolder named by its code, which
        /// MainActivity creates.
        /// </summary>
        [Obsolete]
        string ruta = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim) + "/CAMPDF/";

        /// <summary>
        /// Output folder for the generated PDFs, which InitActivity also lists.
        /// </summary>
        [Obsolete]
        string rutaS = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads) + "/CAMPDF/";
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos

        [Obsolete]
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EvidencesLayaout);



            texto_sel = Intent.Extras.GetString("texto");
            // Only the first '-'-separated part counts: "E03 - Name" gives "E03". A text without
            // '-' is taken whole.
            folder_sel = texto_sel.Split("-")[0].Trim();
            string sstr = "";
            // A code outside E01–E11 leaves sstr empty. Splitting an empty string gives one empty
            // item, so the list then shows a single blank row.
            switch (folder_sel)
            {
                case "E01":
                    sstr = Resources.GetString(Resource.String.resl1);
                    break;
                case "E02":
                    sstr = Resources.GetString(Resource.String.resl2);
                    break;
                case "E03":
                    sstr = Resources.GetString(Resource.String.resl3);
                    break;
                case "E04":
                    sstr = Resources.GetString(Resource.String.resl4);
                    break;
                case "E05":
                    sstr = Resources.GetString(Resource.String.resl5);
                    break;
                case "E06":

                    sstr = Resources.GetString(Resource.String.resl6);
                    break;
                case "E07":
                    sstr = Resources.GetString(Resource.String.resl7);
                    break;
                case "E08":

                    sstr = Resources.GetString(Resource.String.resl8);
                    break;
                case "E09":

                    sstr = Resources.GetString(Resource.String.resl9);
                    break;
                case "E10":

                    sstr = Resources.GetString(Resource.String.resl10);
                    break;
                case "E11":
                    sstr = Resources.GetString(Resource.String.resl11);
                    break;

            }
            items = sstr.Split(";");



            mainList = FindViewById<ListView>(Resource.Id.mainList);
            mainList.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, items);


            mainList.ItemClick += mainList_ItemClick;

            Button btnRegEv = FindViewById<Button>(Resource.Id.btnRegEv);

            btnRegEv.Click += btnRegEv_Click;


            // Any file already in this service's folder counts as a previous photo. The dialog
            // can't be dismissed, so the user must choose. No deletes only those files; reports in
            // the Downloads folder stay.
            if (Directory.Exists(ruta + folder_sel + "/"))
            {
                string[] filesp = Directory.GetFiles(ruta + folder_sel + "/", "*");
                if (filesp.Length != 0)
                {
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                    alert.SetIcon(17301641);
                    alert.SetTitle("ATENCION!");
                    alert.SetMessage("Se han detectado evidencias previas, Desea Continuar usandolas?\n\nSi responde NO, se eliminaran todas las evidencias!\nNo se eliminará ninguno de los  PDFs ya generado.");
                    alert.SetCancelable(false);

                    alert.SetPositiveButton("Si", (senderAlert, args) =>
                    {
                        Toast.MakeText(this, "Evidencias Conservadas", ToastLength.Long).Show();
                    });
                    alert.SetNegativeButton("No", (senderAlert, args) =>
                    {
                        for (int i = 0; i < filesp.Length; i++)
                        {
                            File.Delete(filesp[i]);
                        }
                        Toast.MakeText(this, "Evidencias Eliminadas", ToastLength.Long).Show();
                    });
                    RunOnUiThread(() => { alert.Show(); });
                }

            }


        }


        /// <summary>
        /// The position is sent as text and comes back in PhotoActivity's file names as
        /// ev_&lt;position&gt;_..., which is the pattern btnRegEv_Click searches for.
        /// </summary>
        private void mainList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(PhotoActivity));
            intent.PutExtra("position_i", e.Position.ToString());
            intent.PutExtra("texto_i", items[e.Position]);
            intent.PutExtra("folder_sel", folder_sel);
            StartActivity(intent);
        }

        [Obsolete]
        void btnRegEv_Click(object sender, EventArgs e)
        {
            mainList = FindViewById<ListView>(Resource.Id.mainList);
            Button btnRegEv = FindViewById<Button>(Resource.Id.btnRegEv);
            try
            {
                // The controls stay disabled while the report is built and are re-enabled only if
                // it fails; on success the activity finishes.
                mainList.Enabled = false;
                btnRegEv.Enabled = false;
#pragma warning disable CA1416 // Validate platform compatibility

                var pdfDocument = new PdfDocument();

                int indice = 0;
                foreach (string t in items)
                {
                
                        // The underscore after the index keeps items apart: for index 1, the
                        // pattern ev_1_*.png matches ev_1_... but not ev_10_...
                        string[] files = Directory.GetFiles(ruta + folder_sel + "/", "ev_" + indice + "_*.png");

                        if (files.Length != 0)
                    {  
                     for(int icc = 0; icc < files.Length; icc++)
                    {



                    string filePath = files[icc];

                    if (System.IO.File.Exists(filePath))
                        {
                                                // Each photo gets its own page, with the item text
                                                // at the top and the image drawn 50 points below it.
                                                var page = pdfDocument.Pages.Add();
                                                var graphics = page.Graphics;
                                                var font = new PdfStandardFont(PdfFontFamily.Helvetica, 20);
                                                graphics.DrawString(t, font, PdfBrushes.Black, new PointF(0, 0));
                                                var stream = File.OpenRead(filePath);
                                                var bitmap = new PdfBitmap(stream);
                                                // Pixel sizes are converted at 360 per inch, so the
                                                // size in points is pixels × 72 / 360. For example,
                                                // a photo 1440 pixels wide is drawn 288 points wide.
                                                var tamaño = new PdfUnitConvertor(360);
                                                var imagewidthNewSize = tamaño.ConvertFromPixels(bitmap.Width, PdfGraphicsUnit.Point);
                                                var imageheightNewSize = tamaño.ConvertFromPixels(bitmap.Height, PdfGraphicsUnit.Point);
                                                page.Graphics.DrawImage(bitmap, new RectangleF(0, 50, imagewidthNewSize, imageheightNewSize));
                        }

                    }
                    }
                    else
                    {
                                                    // An item without a photo still gets a page with its
                                                    // text and a note, so every checklist item appears
                                                    // in the report.
                                                    var page = pdfDocument.Pages.Add();
                                                    var graphics = page.Graphics;
                                                    var font = new PdfStandardFont(PdfFontFamily.Helvetica, 20);
                                                    graphics.DrawString(t, font, PdfBrushes.Black, new PointF(0, 0));
                                                    graphics.DrawString("No hay una foto de este Item", font, PdfBrushes.Black, new PointF(100, 100));
                    }


                    indice++;


                }

                // The document is saved into memory and closed before anything touches the disk,
                // so a failure up to here leaves no file behind.
                var memoryStream = new MemoryStream();
                pdfDocument.Compression = PdfCompressionLevel.AboveNormal;
                pdfDocument.Save(memoryStream);
                pdfDocument.Close(true);
                string path = rutaS;
                // The name has minute precision, so a second report made in the same minute
                // overwrites the first one.
                string filename = DateTime.Now.ToString("yyyy_MM_dd_HH-mm") + ".pdf";
                string pdfPath = IOPath.Combine(path, filename);
                File.WriteAllBytes(pdfPath, memoryStream.ToArray());

                // Photos are deleted only after the PDF is written. An exception before this point
                // keeps them for another attempt.
                if (Directory.Exists(ruta + folder_sel + "/"))
                {
                    string[] filesp = Directory.GetFiles(ruta + folder_sel + "/", "*");
                    if (filesp.Length != 0)
                    {
                        for (int i = 0; i < filesp.Length; i++)
                        {
                            File.Delete(filesp[i]);
                        }

                    }

                }
                #pragma warning restore CA1416 // Validate platform compatibility
                OpenFile(pdfPath);
                

           

                 Finish();


            }
            catch (Exception ex)
            {
                // Any failure above ends up here. It re-enables the list and the button so the
                // user can try again.
                Toast.MakeText(this, "Error Creando el archivo de Evidencia, Error [ "+ex.Message+" ]", ToastLength.Long).Show();
                mainList.Enabled = true;
                btnRegEv.Enabled = true;
            }


        }


        /// <summary>
        /// Because the method is async void, callers continue at once, and the failure toast
        /// appears later if the file can't be opened.
        /// </summary>
        public async void OpenFile(string filePath)
        {
            try
            {
                

                // The task is awaited, so the catch also covers a failure while opening.
                await Launcher.OpenAsync(new OpenFileRequest
                {
                    File = new ReadOnlyFile(@filePath)
                });
            }
            catch (Exception)
            {

                Toast.MakeText(this, "Hubo un problemas abriendo el archivo: " + filePath, ToastLength.Long).Show();
            }
        }
    }


}
