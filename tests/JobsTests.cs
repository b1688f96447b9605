// Each test runs the app on the device as a user would, in an EXTERNAL_STORAGE folder of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using UglyToad.PdfPig;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance per test, so the constructor and Dispose bracket each test; parallel
/// runs are off because EXTERNAL_STORAGE and Host's fields are shared by the whole process.
/// </summary>
public class JobsTests : IDisposable
{
    /// <summary>
    /// These are taps by view id: Enter leaves MainActivity for InitActivity once the folders are
    /// made, and Register leaves InitActivity for EvidencesActivity of the chosen service.
    /// </summary>
    const string Enter = "tap btn_ingresar";
    const string Register = "tap btn_registrar";
    /// <summary>
    /// A field initializer runs before the constructor body, so the folder exists before
    /// EXTERNAL_STORAGE points to it.
    /// </summary>
    readonly string storage = Directory.CreateTempSubdirectory().FullName;

    public JobsTests() => Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", storage);

    public void Dispose() => Directory.Delete(storage, true);

    // Steps are the user's lines, or actions run between them.
    string Run(params object[] steps)
    {
        var output = new StringWriter();
        // Device.Run stops when the script gives null or no activity is left, so the result holds
        // every screen, toast and prompt printed up to then.
        Device.Run(new Script(steps), output);
        return output.ToString();
    }

    string At(string relative) => Path.Combine(storage, relative);

    string[] Photos(string service) => Directory.GetFiles(At("DCIM/CAMPDF/" + service));

    /// <summary>
    /// Writes a teal PNG that is width pixels wide and width/2 high, making its folders, and
    /// returns the relative path, which doubles as the camera's answer in a script: Png("foto.png",
    /// 400) gives a 400x200 picture, shown as image 400x200.
    /// </summary>
    string Png(string relative, int width)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(At(relative)));
        using var bitmap = new SKBitmap(width, width / 2);
        bitmap.Erase(SKColors.Teal);
        using var file = File.Create(At(relative));
        bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
        return relative;
    }

    /// <summary>
    /// Single fails unless exactly one file is in the report folder, so each caller also checks
    /// that one report was written.
    /// </summary>
    UglyToad.PdfPig.Content.Page[] Report() => PdfDocument.Open(Directory.GetFiles(At("Download/CAMPDF")).Single()).GetPages().ToArray();

    [Fact]
    public void LaunchRequestsPermissionsAndShowsEnter()
    {
        // With no steps the first ReadLine gives null, so the output is only the launch, its two
        // permission answers and the first screen.
        string output = Run();
        Assert.Contains("permission android.permission.WRITE_EXTERNAL_STORAGE: Granted", output);
        Assert.Contains("permission android.permission.CAMERA: Granted", output);
        Assert.EndsWith("== MainActivity\nbtn_ingresar: Ingresar\n", output);
    }

    [Fact]
    public void EnterMakesFoldersAndOpensStart()
    {
        string output = Run(Enter);
        Assert.True(Directory.Exists(At("Download/CAMPDF")));
        Assert.Equal(11, Directory.GetDirectories(At("DCIM/CAMPDF")).Length);
        Assert.True(Directory.Exists(At("DCIM/CAMPDF/E11")));
        Assert.Contains("== InitActivity", output);
    }

    [Fact]
    public void FolderThatCantBeMadeIsShownAndMissingServiceFoldersAreMade()
    {
        Directory.CreateDirectory(At("DCIM/CAMPDF"));
        Directory.CreateDirectory(At("Download"));
        // A plain file where the report folder belongs makes folder creation fail; DCIM/CAMPDF
        // already exists, but none of its service folders do.
        File.WriteAllText(At("Download/CAMPDF"), "");
        string output = Run(Enter);
        Assert.Contains("toast: Error Creando las carpetas", output);
        Assert.EndsWith("== MainActivity\nbtn_ingresar: Ingresar\n", output);
        File.Delete(At("Download/CAMPDF"));
        Run(Enter);
        Assert.Equal(11, Directory.GetDirectories(At("DCIM/CAMPDF")).Length);
        Assert.True(Directory.Exists(At("Download/CAMPDF")));
    }

    [Fact]
    public void StartListsVisibleReportsAndOpensThem()
    {
        Directory.CreateDirectory(At("Download/CAMPDF/oculta"));
        File.WriteAllText(At("Download/CAMPDF/a.pdf"), "");
        // Only a.pdf, a file whose name has no leading dot, may be listed.
        File.WriteAllText(At("Download/CAMPDF/.b.pdf"), "");
        string output = Run(Enter, "pick Lista 0");
        Assert.Contains("toast: IXTADOR CAMPDF Versión 1.0", output);
        Assert.Contains("Lista: \n  0 a.pdf\nopens: " + At("Download/CAMPDF/a.pdf"), output);
        Assert.DoesNotContain("b.pdf", output);
        Assert.DoesNotContain("oculta", output);
    }

    [Fact]
    public void GoneReportGivesToast()
    {
        Directory.CreateDirectory(At("Download/CAMPDF"));
        File.WriteAllText(At("Download/CAMPDF/a.pdf"), "");
        // The Action runs after Enter has listed a.pdf and before the pick, so the row names a
        // file that is gone.
        string output = Run(Enter, (Action)(() => File.Delete(At("Download/CAMPDF/a.pdf"))), "pick Lista 0");
        Assert.Contains("toast: Hubo un problemas abriendo el archivo: " + At("Download/CAMPDF/a.pdf"), output);
    }

    [Fact]
    public void ChosenServiceOpensItsChecklistAndClosesStart()
    {
        // pick spinner1 2 chooses the third service; back from its checklist lands on
        // MainActivity, so InitActivity had already finished.
        string output = Run(Enter, "pick spinner1 2", Register, "back");
        Assert.Contains("== EvidencesActivity\nmainList: \n  0 Peldaños en buen estado\n  1 Pasamanos firmes\n", output);
        Assert.EndsWith("== MainActivity\nbtn_ingresar: Ingresar\n", output);
    }

    [Fact]
    public void EarlierPhotosAreKeptOnSi()
    {
        Png("DCIM/CAMPDF/E01/ev_0_a.png", 40);
        // The dialog opens right after Register, so the device refuses tap btnRegEv with a notice;
        // only Si reaches the app, which keeps the single photo.
        string output = Run(Enter, Register, "tap btnRegEv", "answer Si");
        Assert.Contains("0 Pisos limpios\n  1 Papeleras vacías\n  2 Vidrios limpios\n", output);
        Assert.Contains("dialog ATENCION!: Se han detectado evidencias previas", output);
        Assert.Contains("toast: Evidencias Conservadas", output);
        Assert.Single(Photos("E01"));
    }

    [Fact]
    public void NoDeletesOnlyThatServicesPhotos()
    {
        Png("DCIM/CAMPDF/E01/ev_0_a.png", 40);
        Png("DCIM/CAMPDF/E02/ev_0_a.png", 40);
        Png("Download/CAMPDF/r.pdf", 40);
        string output = Run(Enter, Register, "answer No");
        Assert.Contains("toast: Evidencias Eliminadas", output);
        Assert.Empty(Photos("E01"));
        Assert.Single(Photos("E02"));
        Assert.True(File.Exists(At("Download/CAMPDF/r.pdf")));
    }

    [Fact]
    public void ItemShowsItsPhotosOrNone()
    {
        Png("DCIM/CAMPDF/E01/ev_0_a.png", 40);
        string output = Run(Enter, Register, "answer Si", "pick mainList 0", "pick Lista 0", "back", "pick mainList 2");
        Assert.Contains("textView_ev: Pisos limpios\ntextView_resultados: Ya hay registradas unas Evidencias\nLista: \n  0 Evidencia #1\n", output);
        Assert.Contains("opens: " + At("DCIM/CAMPDF/E01/ev_0_a.png"), output);
        Assert.Contains("textView_ev: Vidrios limpios\ntextView_resultados: No hay Evidencias Registradas\n", output);
    }

    [Fact]
    public void ItemOneIsNotItemTen()
    {
        // ev_1_ is a prefix of ev_10_, so item 1 must list one photo; the report then has one page
        // per item: placeholders for items 0 and 2 and the ev_1 photo, three in all.
        Png("DCIM/CAMPDF/E01/ev_1_a.png", 40);
        Png("DCIM/CAMPDF/E01/ev_10_a.png", 40);
        string output = Run(Enter, Register, "answer Si", "pick mainList 1", "back", "tap btnRegEv");
        Assert.Contains("Lista: \n  0 Evidencia #1\nbtnCamera", output);
        Assert.Equal(3, Report().Length);
    }

    [Fact]
    public void PhotoIsSavedAsPngForItsItem()
    {
        // The camera stub reads the next script line, so the path Png returns names the picture,
        // which tap btnRegPhoto then saves.
        string output = Run(Enter, Register, "pick mainList 1", "tap btnCamera", Png("foto.png", 400), "tap btnRegPhoto");
        Assert.Contains("imageView3: image 400x200\nbtnRegPhoto: Registrar Foto\n", output);
        Assert.Contains("loading: Procesando foto\n== EvidencesActivity", output);
        string photo = Photos("E01").Single();
        Assert.Matches(@"/ev_1_\d\d_\d\d_\d{4}_\d\d-\d\d-\d\d\.png$", photo);
        Assert.Equal(400, SKBitmap.Decode(photo).Width);
    }

    [Fact]
    public void CancelledOrFailedCameraChangesNothing()
    {
        // An empty line cancels the first shot and the missing nada.png makes the second fail; the
        // register button stays hidden, so View.Tap ignores the final tap.
        string output = Run(Enter, Register, "pick mainList 0", "tap btnCamera", "", "tap btnCamera", "nada.png", "tap btnRegPhoto");
        Assert.Contains("toast: Error Usando la Camara", output);
        Assert.EndsWith("btnRegPhoto: Registrar Foto (hidden)\n", output);
        Assert.Empty(Photos("E01"));
    }

    [Fact]
    public void ReportIsWrittenOpenedAndPhotosDeleted()
    {
        Png("DCIM/CAMPDF/E01/ev_0_a.png", 40);
        string output = Run(Enter, Register, "answer Si", "tap btnRegEv");
        string report = Directory.GetFiles(At("Download/CAMPDF")).Single();
        Assert.Matches(@"/\d{4}_\d\d_\d\d_\d\d-\d\d\.pdf$", report);
        Assert.Contains("opens: " + report + "\n== MainActivity", output);
        Assert.Empty(Photos("E01"));
    }

    [Fact]
    public void PagePerPhotoPlaceholderAndSize()
    {
        // Two photos for item 0, none for item 1 and a wide one for item 2 give four pages: two
        // titled Pisos limpios, a title plus placeholder text, and the wide photo drawn 360 points
        // wide, to one decimal place.
        Png("DCIM/CAMPDF/E01/ev_0_a.png", 40);
        Png("DCIM/CAMPDF/E01/ev_0_b.png", 40);
        Png("DCIM/CAMPDF/E01/ev_2_a.png", 1800);
        Run(Enter, Register, "answer Si", "tap btnRegEv");
        var pages = Report();
        Assert.Equal(4, pages.Length);
        Assert.All(pages.Take(2), page => Assert.Equal("Pisos limpios", page.Text));
        Assert.Equal("Papeleras vacíasNo hay una foto de este Item", pages[2].Text);
        Assert.Equal(360, pages[3].GetImages().Single().BoundingBox.Width, 1);
    }

    [Fact]
    public void UnwritableReportKeepsPhotosAndScreen()
    {
        Png("DCIM/CAMPDF/E01/ev_0_a.png", 40);
        // Directory.Delete without recursion works because the report folder is still empty; the
        // Action runs after Si, so writing the PDF then fails.
        string output = Run(Enter, Register, "answer Si", (Action)(() => Directory.Delete(At("Download/CAMPDF"))), "tap btnRegEv");
        Assert.Contains("toast: Error Creando el archivo de Evidencia", output);
        Assert.EndsWith("== EvidencesActivity\nmainList: \n  0 Pisos limpios\n  1 Papeleras vacías\n  2 Vidrios limpios\nbtnRegEv: Generar PDF\n", output);
        Assert.Single(Photos("E01"));
    }

    /// <summary>
    /// Hands Device.Run and the camera stub the string steps in order, running each Action step in
    /// place; when the steps run out, ReadLine gives null.
    /// </summary>
    sealed class Script : TextReader
    {
        readonly IEnumerator<object> steps;

        public Script(IEnumerable<object> steps) => this.steps = steps.GetEnumerator();

        public override string ReadLine()
        {
            while (steps.MoveNext())
            {
                if (steps.Current is Action action)
                {
                    action();
                    continue;
                }
                return (string)steps.Current;
            }
            return null;
        }
    }
}
