/*
 * Runs the built program under mono as a child process with command-line switches and checks its
 * exit codes. One test instead calls LicenseManager directly against the current user's registry
 * and clears that key before and after the test. Run is the shared helper. It can replace PATH so
 * a test can hide programs from the child.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using SolbeTra.PochiTrans;
using Xunit;

public class LauncherTests
{
    /// <summary>Runs Launcher.exe with mono and returns its exit code.</summary>
    static int Run(string arguments, string path = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("/usr/bin/mono",
            "\"" + typeof(LicenseKeys).Assembly.Location + "\" " + arguments);
        info.UseShellExecute = false;
        // Only the child's PATH changes. mono is still found because its path is absolute.
        if (path != null) info.EnvironmentVariables["PATH"] = path;
        using (Process process = Process.Start(info)) {
            // If the child runs longer than 30 seconds, the test fails instead of waiting forever.
            Assert.True(process.WaitForExit(30000));
            return process.ExitCode;
        }
    }

    [Theory]
    [InlineData("\"\"")]
    [InlineData("AAAA1-BBBBB-CCCCC-DDDDD-EEEEE")]
    [InlineData("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE")]
    public void ValidateKeyRefusesKeysThatFail(string key)
    {
        // The second key holds '1', which is outside the alphabet. The third uses only valid
        // characters, so it can fail only on the fifth-group check.
        Assert.Equal(2, Run("--validate-key " + key));
    }

    [Fact]
    public void LicenseStatusFollowsStoredKeyAndNotice()
    {
        const string path = @"Software\SolbeTra\PochiTransEJ";
        // Passing false means no exception when the key doesn't exist yet.
        Registry.CurrentUser.DeleteSubKeyTree(path, false);
        try {
            LicenseStatus status = LicenseManager.GetLicenseStatus();
            Assert.False(status.A || status.B);
            Assert.True(status.a);
            using (RegistryKey store = Registry.CurrentUser.CreateSubKey(path))
                store.SetValue("SerialKey", "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE");
            Assert.True(LicenseManager.GetLicenseStatus().B);
            LicenseManager.MarkBindingNoticeShown();
            Assert.False(LicenseManager.GetLicenseStatus().B);
        } finally {
            Registry.CurrentUser.DeleteSubKeyTree(path, false);
        }
    }

    [Fact]
    public void ExportSplashWritesPngOfSplashSize()
    {
        string png = Path.GetTempFileName();
        try {
            // The splash size is compared with a new SplashForm. It is never shown, so its timer
            // interval doesn't matter.
            Assert.Equal(0, Run("--export-splash \"" + png + "\""));
            using (Image image = Image.FromFile(png))
            using (SplashForm splash = new SplashForm(1)) Assert.Equal(splash.Size, image.Size);
        } finally {
            File.Delete(png);
        }
    }

    [Theory]
    [InlineData("--splash-smoke")]
    [InlineData("--shutdown-smoke")]
    public void SmokeSwitchesEndByThemselves(string option)
    {
        Assert.Equal(0, Run(option));
    }

    [Fact]
    public void OcrSelfTestPassesAndThrowsWithoutTesseract()
    {
        Assert.Equal(0, Run("--self-test-ocr"));
        // With PATH pointing nowhere, tesseract can't be found, and the program is expected to
        // exit with 9.
        Assert.Equal(9, Run("--self-test-ocr", "/nonexistent"));
    }
}
