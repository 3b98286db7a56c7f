/*
 * Handles both sides of a self-update handoff. In the host application, Check loads an XML
 * manifest and compares its version and MD5 with the running executable. When an update is due,
 * Update writes the Config as JSON to config.Update, starts Update.exe from the same folder and
 * kills the current process. In the updater, ReadConfig reads and deletes that file, Kill ends the
 * old executable, DownloadFile streams the package while driving the shared LoadForm progress bar,
 * and UnZip passes extraction to ZipArchive. The file name config.Update in the startup directory
 * is the only state the two processes share.
 */
using System;
using System.Text;
using System.Windows.Forms;

using System.Xml;
using System.Web.Script.Serialization;

using System.Net;
using System.Security.Cryptography;
using System.Diagnostics;

using System.Text.RegularExpressions;
using System.IO;

namespace Update.Framework
{
    /// <summary>
    /// 更新类
    /// </summary>
    public class Client
    {
        /// <summary>
        /// 进度显示窗口
        /// </summary>
        public static LoadingForm LoadForm { get; private set; }
        /// <summary>
        /// The static constructor runs before any member is first used, so the progress window is
        /// created once per process and LoadForm is never null.
        /// </summary>
        static Client()
        {
            LoadForm = new LoadingForm();
        }
        #region 公开方法

        /// <summary>
        /// 关闭进度条窗口
        /// </summary>
        public static void CloseForm()
        {
            // Only a visible form is closed; the updater shows it before downloading, but in the
            // host process it may never have been shown.
            if (LoadForm.Visible) LoadForm.Close();
        }

        /// <summary>
        /// 检测并下载更新包
        /// </summary>
        /// <param name="URL">升级配置XML文件</param>
        /// <param name="StartParam">启动参数</param>
        /// <param name="AutoUpdate">是否自动更新</param>
        /// <returns></returns>
        public static Config Check(string URL, string StartParam = null, bool AutoUpdate = true)
        {
            string ExePath = Application.ExecutablePath;


            // The current version comes from the file version resource of the running executable;
            // Version.Parse throws if that is missing or is not dotted numbers such as 1.2.3.4.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(ExePath);


            // 获取升级内容
            XmlDocument xml = new XmlDocument();
            // XmlDocument.Load accepts a URL or a local path, and a load or parse failure
            // propagates to the caller.
            xml.Load(URL);

            Config config = new Config()
            {
                OldVersion = Version.Parse(info.FileVersion),
                RunEXE = ExePath,
                StartParam = StartParam
            };


            // Only direct children of the root are read; unknown element names are ignored, and a
            // repeated element overwrites the earlier value. Values lose only leading and trailing
            // CR and LF, not spaces or tabs.
            foreach (XmlNode node in xml.DocumentElement)
            {
                if (node.Name == "Version")
                {
                    config.NewVersion = Version.Parse(node.InnerText.Trim(new char[] { '\r', '\n' }));
                }
                else if (node.Name == "Url")
                {
                    config.DownURL = node.InnerText.Trim(new char[] { '\r', '\n' });
                }
                else if (node.Name == "Msg")
                {
                    config.Message = node.InnerText.Trim(new char[] { '\r', '\n' });
                }
                else if (node.Name == "Title")
                    config.Title = node.InnerText.Trim(new char[] { '\r', '\n' });
                else if (node.Name == "FileMd5")
                    config.NewMD5 = node.InnerText.Trim(new char[] { '\r', '\n' });
            }

            // The local hash is uppercase hex, so the comparison below matches only when the
            // manifest's FileMd5 is also uppercase; if hashing fails, OldMD5 is empty.
            config.OldMD5 = GetFileMd5Code(config.RunEXE);

            if (AutoUpdate)
            {
                if (config.NewVersion > config.OldVersion && config.OldMD5 != config.NewMD5)
                {
                    Update(config);
                }
            }
            return config;
        }


        /// <summary>
        /// 获取文件MD5码
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal static string GetFileMd5Code(string filePath)
        {
            StringBuilder sb = new StringBuilder();
            using (MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider())
            {
                try
                {
                    // The hash is taken over a copy at path + ".MD5TEMP". A leftover copy is
                    // deleted first because File.Copy without overwrite fails when the target
                    // already exists.
                    if (System.IO.File.Exists(filePath + ".MD5TEMP"))
                    {
                        System.IO.File.Delete(filePath + ".MD5TEMP");
                    }

                    System.IO.File.Copy(filePath, filePath + ".MD5TEMP");
                    using (System.IO.FileStream file = new System.IO.FileStream(filePath + ".MD5TEMP", System.IO.FileMode.Open))
                    {
                        byte[] md5Data = md5Provider.ComputeHash(file);
                        for (int i = 0; i < md5Data.Length; i++)
                        {
                            // Each of the 16 hash bytes becomes two lowercase hex digits, giving
                            // 32 characters that are uppercased on return.
                            sb.Append(md5Data[i].ToString("x2"));
                        }
                    }

                    System.IO.File.Delete(filePath + ".MD5TEMP");
                }
                catch (Exception)
                {

                }
            }
            // Any failure in copying, hashing or deleting is swallowed. The result is therefore
            // empty, or a full hash if only the final delete failed.
            return sb.ToString().ToUpper();
        }



        #endregion






        #region 独立方法



        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static T ToDeserialize<T>(string content)
        {
            JavaScriptSerializer jsonSerialize = new JavaScriptSerializer();
            return jsonSerialize.Deserialize<T>(content);
        }



        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        internal static string ToSerializer(object entity)
        {
            JavaScriptSerializer jsonSerialize = new JavaScriptSerializer();
            return jsonSerialize.Serialize(entity);
        }






        /// <summary>
        /// 通知升级程序
        /// </summary>
        /// <param name="config"></param>
        public static void Update(Config config)
        {
            // This JSON file in the startup directory is the only channel to Update.exe, which
            // reads and deletes it through ReadConfig, so it must be written before the updater
            // starts.
            var file = Application.StartupPath + "\\config.Update";
            try
            {
                File.WriteAllText(file, ToSerializer(config));
                if (!StartProcess(Application.StartupPath + @"\Update.exe", null)) throw new Exception("启动更新失败!");
                // The process is killed right after a successful start so the updater can replace
                // its files; Update therefore never returns on success.
                Process.GetCurrentProcess().Kill();

            }
            catch (Exception aex)
            {
                throw aex;
            }
        }

        /// <summary>
        /// 启动新的进程
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool StartProcess(string filename, string param = null)
        {
            try
            {
                // Returns false without trying when the file is missing, and false when
                // Process.Start throws. A null param starts the program without arguments.
                if (!File.Exists(filename)) return false;
                if (param != null)
                    Process.Start(filename, param);
                else
                    Process.Start(filename);

                System.Threading.Thread.Sleep(100);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// 读取解析升级文件
        /// </summary>
        /// <returns></returns>
        internal static Config ReadConfig()
        {
            string file = Application.StartupPath + "\\config.Update";
            try
            {
                // The file is deleted only after a successful read, so each handoff is consumed
                // once; a missing or malformed file rethrows to Main.
                var config = ToDeserialize<Config>(File.ReadAllText(file));
                File.Delete(file);
                return config;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 结束指定的进程 
        /// </summary>
        /// <param name="name">进程名</param>
        internal static void Kill(string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            // Takes the name before .exe from the path segment that ends in .exe,
            // case-insensitively: C:\App\Foo.exe gives Foo. That name is then compared with
            // ProcessName exactly, including case. A name without .exe kills nothing.
            Match match = Regex.Match(name, @"(?i)([^\\]+)\.exe", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                Process[] processes = Process.GetProcesses();
                foreach (Process process in processes)
                {
                    // Processes that cannot be inspected or killed are skipped.
                    try
                    {
                        if (match.Groups[1].Value == process.ProcessName)
                        {
                            process.Kill();
                        }
                    }
                    catch
                    {
                    }
                }
            }

        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="filename"></param>
        /// <param name="prog"></param>
        internal static void DownloadFile(string URL, string filename, ProgressBar prog)
        {
            try
            {
                if (System.IO.File.Exists(filename))
                    System.IO.File.Delete(filename);
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(URL);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // ContentLength is -1 when the server sends no length; the bar is then left
                    // untouched while the file still downloads.
                    long totalBytes = response.ContentLength;
                    if (totalBytes >= 0)
                        prog.Invoke(new MethodInvoker(delegate { prog.Maximum = (int)totalBytes; }));
                    using (System.IO.Stream responseStream = response.GetResponseStream(), fileStream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
                    {
                        long totalDownloadedByte = 0;
                        byte[] buffer = new byte[1024];
                        int readSize = responseStream.Read(buffer, 0, buffer.Length);
                        while (readSize > 0)
                        {
                            totalDownloadedByte = readSize + totalDownloadedByte;
                            // DoEvents pumps window messages between 1024-byte chunks, keeping the
                            // form painted while the download runs on the UI thread.
                            System.Windows.Forms.Application.DoEvents();
                            fileStream.Write(buffer, 0, readSize);
                            if (totalBytes >= 0)
                                prog.Invoke(new MethodInvoker(delegate { prog.Value = (int)totalDownloadedByte; }));
                            readSize = responseStream.Read(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="ZipFile">压缩文件</param>
        /// <param name="UnZipDir">解压目录</param>
        /// <returns></returns>
        internal static bool UnZip(string ZipFile, string UnZipDir)
        {
            return ZipArchive.UnZip(ZipFile, UnZipDir);
        }
        #endregion
    }
}
