/*
 * Runs as Update.exe after the host application hands over. It reads the Config left in
 * config.Update, ends the running host, and downloads the package to a uniquely named zip while
 * the progress form shows the versions and message. It then extracts the package over the startup
 * directory and restarts the host with its original start parameter. A failure in download or
 * extraction removes the zip and writes a note to losterror.txt instead of showing an error.
 */
using System;
using System.Windows.Forms;

namespace Update
{
    class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var config = Update.Framework.Client.ReadConfig();
            // A null config leaves nothing to update.
            if (config == null)
            {
                Application.Exit();
                return;
            }

            Update.Framework.Client.Kill(config.RunEXE);

            // Process.Kill does not wait for the process to exit, so this pause gives the old
            // process time to release its files before they are overwritten.
            System.Threading.Thread.Sleep(500);
            if (config != null)
            {
                // A new GUID name each run keeps the package from clashing with earlier files; the
                // delete below is retried once after a second.
                var zipfile = Application.StartupPath + @"\" + Guid.NewGuid().ToString() + ".zip";
                try
                {
                    if (System.IO.File.Exists(zipfile))
                        System.IO.File.Delete(zipfile);
                }
                catch
                {
                    System.Threading.Thread.Sleep(1000);
                    if (System.IO.File.Exists(zipfile))
                        System.IO.File.Delete(zipfile);
                }

                try
                {
                    // The form fields are set before Show so the window opens with the file name,
                    // versions and message.
                    Update.Framework.Client.LoadForm.NewEXE = System.IO.Path.GetFileName(config.RunEXE);
                    Update.Framework.Client.LoadForm.OldVersion = "v" + config.OldVersion.ToString();
                    Update.Framework.Client.LoadForm.NewVersion = "v" + config.NewVersion.ToString();
                    Update.Framework.Client.LoadForm.NewRecord = config.Message;
                    Update.Framework.Client.LoadForm.Show();

                    Update.Framework.Client.DownloadFile(config.DownURL, zipfile, Update.Framework.Client.LoadForm.progressBar1);

                    // Extracts into the updater's own folder, which is the host's startup folder,
                    // since the host started Update.exe from there.
                    if (!Update.Framework.Client.UnZip(zipfile, Application.StartupPath))
                        throw new Exception("解压更新包失败！");
                    try
                    {
                        System.IO.File.Delete(zipfile);
                    }
                    catch
                    {
                    }
                    // The form is closed before the host restarts; a failed start only shows a
                    // message and writes no error file.
                    Update.Framework.Client.CloseForm();

                    if (!Update.Framework.Client.StartProcess(config.RunEXE, config.StartParam))
                    {
                        MessageBox.Show("程序启动失败,请找系统管理员解决问题!");
                    }
                }
                catch
                {
                    if (System.IO.File.Exists(zipfile))
                        System.IO.File.Delete(zipfile);

                    System.IO.File.WriteAllText(Application.StartupPath + @"\losterror.txt", "程序更新失败，下次重新更新。");
                }

            }

        }
    }
}
