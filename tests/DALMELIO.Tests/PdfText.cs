/*
 * Runs pdftotext with -layout and "-" as the output, so the text arrives on standard output. It
 * reads all of it as UTF-8 and splits it into pages at form feeds.
 */
using System.Diagnostics;
using System.Linq;

namespace DALMELIO.Tests
{
    static class PdfText
    {
        /// <summary>The text of each page, by pdftotext.</summary>
        public static string[] Read(string pdf)
        {
            var p = Process.Start(new ProcessStartInfo("pdftotext", $"-layout \"{pdf}\" -") { RedirectStandardOutput = true, UseShellExecute = false, StandardOutputEncoding = System.Text.Encoding.UTF8 });
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // A trailing form feed leaves an empty last segment. The filter drops it along with
            // any whitespace-only page.
            return text.Split('\f').Where(t => t.Trim().Length > 0).ToArray();
        }
    }
}
