/*
 * Shows update progress. Each string property reads and writes the text of one designer label, so
 * callers set the executable, old version, new version and change notes directly, while they drive
 * the public progressBar1 field from outside.
 */
using System.Windows.Forms;

namespace Update.Framework
{
    /// <summary>
    /// 更新进度窗口
    /// </summary>
    public partial class LoadingForm : Form
    {
        public LoadingForm()
        {
            InitializeComponent();
        }

        public string NewEXE
        {
            get { return labelExe.Text; }
            set { labelExe.Text = value; }
        }

        public string OldVersion
        {
            get { return labelOldVersion.Text; }
            set { labelOldVersion.Text = value; }
        }

        public string NewVersion
        {
            get { return labelNewVersion.Text; }
            set { labelNewVersion.Text = value; }
        }

        public string NewRecord
        {
            get { return labelRecord.Text; }
            set { labelRecord.Text = value; }
        }
    }
}
