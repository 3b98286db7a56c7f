/*
 * Runs the update check with the first command-line argument, then opens an empty window whose
 * title shows the executable's file version.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Example
{
    /// <summary>
    /// 示例程序: 启动时检测更新
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Update.Framework.Client.Check(args[0], args[0]);
            Application.Run(new Form { Text = "Example v" + FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion });
        }
    }
}
