using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class BackupRestoreTests
{
    [Fact]
    public void BackAccountWritesZipThatRestoreChooseReadsBack()
    {
        Site site = Site.SignIn("manager");
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        Directory.CreateDirectory(folder);
        JArray result = (JArray)site.Value(typeof(AccBackTip), "BackAccount", new { backPath = folder });
        Assert.True(File.Exists((string)result[4]));
        Assert.Equal("001", (string)site.Value(typeof(RestoreChoose), "CheckAccount", new { backPath = folder, fileName = (string)result[1] }));
    }
}
