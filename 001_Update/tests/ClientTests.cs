/*
 * Exercises the updater client against real files and a local HTTP listener. One test writes a
 * config into the startup folder and reads it back. One parses an update XML and measures the
 * running test executable. One extracts a built zip into a temporary folder. One downloads from a
 * one-shot server while watching a progress bar.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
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
            // ReadConfig consumes the file, so after reading it, config.Update no longer exists in
            // the startup folder.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void CheckReadsUpdateXmlAndOwnVersionAndMd5()
        {
            var xml = Path.GetTempFileName();
            File.WriteAllText(xml, "<Update>\r\n<Version>9.1.0.0</Version><Url>http://127.0.0.1/a.zip</Url><Msg>修复问题</Msg><Title>标题</Title><FileMd5>ABC</FileMd5></Update>");

            var config = Client.Check(xml, null, false);

            Assert.Equal(new Version(9, 1, 0, 0), config.NewVersion);
            Assert.Equal("http://127.0.0.1/a.zip", config.DownURL);
            Assert.Equal("修复问题", config.Message);
            Assert.Equal("标题", config.Title);
            Assert.Equal("ABC", config.NewMD5);
            // OldVersion and OldMD5 describe the running executable, here the test host, and not
            // the XML.
            Assert.Equal(Version.Parse(FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion), config.OldVersion);
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(File.ReadAllBytes(Application.ExecutablePath));
                // The hash is expected as uppercase hex without dashes, which is what
                // BitConverter.ToString gives once "-" is removed.
                Assert.Equal(BitConverter.ToString(hash).Replace("-", ""), config.OldMD5);
            }
        }

        [Fact]
        public void UnZipExtractsNestedEntriesAndSkipsEntriesOutsideTheFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var zip = dir + ".zip";
            using (var stream = new ZipOutputStream(File.Create(zip)))
            {
                // The third entry climbs one level above the target. Since dir sits directly in
                // the temp folder, following that entry would write evil.txt into the temp folder
                // itself.
                foreach (var name in new[] { "a.txt", "sub/b.txt", "../evil.txt" })
                {
                    stream.PutNextEntry(new ZipEntry(name));
                    var data = System.Text.Encoding.UTF8.GetBytes(name);
                    stream.Write(data, 0, data.Length);
                }
            }

            Assert.True(ZipArchive.UnZip(zip, dir));
            Assert.Equal("a.txt", File.ReadAllText(Path.Combine(dir, "a.txt")));
            Assert.Equal("sub/b.txt", File.ReadAllText(Path.Combine(dir, "sub", "b.txt")));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "evil.txt")));
            // An empty path and a missing archive both make UnZip return false instead of
            // throwing.
            Assert.False(ZipArchive.UnZip("", dir));
            Assert.False(ZipArchive.UnZip(dir + "-missing.zip", dir));
        }

        [Fact]
        public void DownloadFileWritesBytesAndMovesProgressBar()
        {
            // Random.Next excludes the upper bound, so the port falls in 20000 to 29999. A random
            // port lowers the chance of clashing with another listener.
            var port = new Random().Next(20000, 30000);
            var content = new byte[5000];
            new Random().NextBytes(content);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The background task serves exactly one request and declares Content-Length, so the
            // full size of 5000 bytes is known before the body is read.
            Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.ContentLength64 = content.Length;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            });
            var file = Path.GetTempFileName();
            var bar = new ProgressBar();
            bar.CreateControl();

            Client.DownloadFile("http://127.0.0.1:" + port + "/u.zip", file, bar);
            listener.Stop();

            Assert.Equal(content, File.ReadAllBytes(file));
            // After the download, Maximum and Value should both equal the response length, 5000
            // here.
            Assert.Equal(content.Length, bar.Maximum);
            Assert.Equal(content.Length, bar.Value);
        }
    }
}
