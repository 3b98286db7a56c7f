using System;
using System.IO;
using System.Windows.Forms;
using Update.Framework;
using Xunit;

namespace Update.Tests
{
    public class ClientTests
    {
        [Fact]
        public void ReadConfigReadsBackWrittenConfigAndDeletesIt()
        {
            var file = Path.Combine(Application.StartupPath, "config.Update");
            File.WriteAllText(file, Client.ToSerializer(new Config
            {
                OldVersion = new Version(1, 0, 0, 0),
                NewVersion = new Version(2, 0, 1, 3),
                RunEXE = "/apps/demo.exe",
                StartParam = "http://127.0.0.1/update.xml",
                DownURL = "http://127.0.0.1/demo.zip",
                Message = "修复问题",
                Title = "标题",
                NewMD5 = "NEW",
                OldMD5 = "OLD"
            }));

            var config = Client.ReadConfig();

            Assert.Equal(new Version(1, 0, 0, 0), config.OldVersion);
            Assert.Equal(new Version(2, 0, 1, 3), config.NewVersion);
            Assert.Equal("/apps/demo.exe", config.RunEXE);
            Assert.Equal("http://127.0.0.1/update.xml", config.StartParam);
            Assert.Equal("http://127.0.0.1/demo.zip", config.DownURL);
            Assert.Equal("修复问题", config.Message);
            Assert.Equal("标题", config.Title);
            Assert.Equal("NEW", config.NewMD5);
            Assert.Equal("OLD", config.OldMD5);
            Assert.False(File.Exists(file));
        }
    }
}
