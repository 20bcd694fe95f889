/*
 * Holds the main window and an OCR self-test. f draws a fixed English sentence in black on white
 * into a temporary PNG and passes the file to ReadText. ReadText runs the external tesseract
 * program and returns what it prints. f then compares that text with the sentence.
 */
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SolbeTra.PochiTrans
{
    /// <summary>The main window.</summary>
    public class PochiTransForm : Form
    {
        const string OcrSample = "The quick brown fox jumps over the lazy dog";

        public PochiTransForm()
        {
            Text = Application.ProductName;
            ClientSize = new Size(640, 400);
        }
        /// <summary>The OCR self-test: whether the sample text drawn into a bitmap is read back.</summary>
        public bool f()
        {
            // The temporary file is deleted in finally, whether f returns a result or an exception
            // leaves it.
            string png = Path.GetTempFileName();
            try {
                using (Bitmap bitmap = new Bitmap(1300, 100))
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Font font = new Font(FontFamily.GenericSansSerif, 32)) {
                    g.Clear(Color.White);
                    g.DrawString(OcrSample, font, Brushes.Black, 10, 20);
                    bitmap.Save(png, ImageFormat.Png);
                }
                // All whitespace is stripped from both sides, so line breaks or trailing newlines
                // in the output don't decide the result.
                return Regex.Replace(ReadText(png), @"\s", "") == Regex.Replace(OcrSample, @"\s", "");
            } finally {
                File.Delete(png);
            }
        }
        /// <summary>Reads the text of an image with the tesseract program.</summary>
        static string ReadText(string imagePath)
        {
            // With "stdout" as the output name, tesseract prints the text instead of writing a
            // file. The path is quoted so that spaces survive.
            ProcessStartInfo info = new ProcessStartInfo("tesseract", "\"" + imagePath + "\" stdout");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            // If tesseract can't be started, Process.Start throws, and the exception passes out
            // through f.
            using (Process process = Process.Start(info)) {
                // Output is read to the end before WaitForExit, so a full output pipe can't hold
                // the child.
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return text;
            }
        }
    }
}
