/*
 * Holds the data of one update: the old and new versions, the executable to run, its start
 * parameter, the download link, the message, the title and both MD5 hashes, in a shape
 * JavaScriptSerializer can write and read back. The two Version properties are hidden from the
 * serializer and travel as their paired text properties, which rebuild them on read.
 */
using System;
using System.Web.Script.Serialization;

namespace Update.Framework
{
    /// <summary>
    /// 升级配置
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 当前版本
        /// </summary>
        [ScriptIgnore]
        public Version OldVersion { get; set; }

        /// <summary>
        /// 新版本
        /// </summary>
        [ScriptIgnore]
        public Version NewVersion { get; set; }

        /// <summary>
        /// 当前版本文本(序列化用)
        /// </summary>
        public string OldVersionText
        {
            get { return OldVersion?.ToString(); }
            set { OldVersion = value == null ? null : Version.Parse(value); }
        }

        /// <summary>
        /// 新版本文本(序列化用)
        /// </summary>
        public string NewVersionText
        {
            get { return NewVersion?.ToString(); }
            set { NewVersion = value == null ? null : Version.Parse(value); }
        }

        public string RunEXE { get; set; }
        public string StartParam { get; set; }
        public string DownURL { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
        public string NewMD5 { get; set; }
        public string OldMD5 { get; set; }
    }
}
