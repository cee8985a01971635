/*
 * Checks that XmlConfiguration reads dot-decimal coordinates from a file the same way while the
 * thread's culture writes decimals with a comma. It writes a one-wall file, switches the culture,
 * reads the wall back and compares its position.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Media.Media3D;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Configuration;
namespace ProjectorToolkitTests.Configuration
{
    /// <summary>
    ///This is a test class for XmlConfigurationTest and is intended
    ///to contain all XmlConfigurationTest Unit Tests
    ///</summary>
    [TestClass()]
    public class XmlConfigurationTest
    {
        private readonly Point3D wallPosition = new Point3D(0.5, 0, -61);

        [TestMethod()]
        public void CoordinatesShouldBeReadTheSameUnderACommaDecimalLocale()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><wall name=\"Wall\"><position x=\"0.5\" y=\"0\" z=\"-61\" />"
                + "<normal x=\"0\" y=\"0\" z=\"1\" /><up x=\"0\" y=\"1\" z=\"0\" /></wall></configuration>");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, a parse that follows the current culture would not give 0.5 for "0.5",
            // so the assert holds only if the reader ignores the culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.AreEqual(wallPosition, new XmlConfiguration(file).NamedElements["Wall"].Position);
            }
            finally
            {
                // This runs in finally so that a failing assert does not leave de-DE on the test
                // thread or the temp file on disk.
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }
    }
}
