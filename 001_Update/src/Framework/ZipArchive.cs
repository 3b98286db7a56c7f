/*
 * Extracts every file entry of a zip package into a directory with SharpZipLib and reports the
 * outcome as a bool. Every exception, including those raised here for a bad path, ends in false.
 * Client.UnZip is the caller, and Program passes the startup directory so extracted files replace
 * those beside it.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Update.Framework
{
    internal class ZipArchive
    {
        /// <summary>
        /// 解压一个 zip 文件。
        /// </summary>
        /// <param name="zipFilePath">要解压的 zip 文件。</param>
        /// <param name="unZipDir">要解压到的目录。</param>
        /// <returns>解压是否成功。</returns>
        public static bool UnZip(string zipFilePath, string unZipDir)
        {
            try
            {
                if (zipFilePath == string.Empty)
                {
                    throw new Exception("Zip文件路径为空！");
                }
                if (!File.Exists(zipFilePath))
                {
                    throw new FileNotFoundException("Zip文件不存在！");
                }
                if (unZipDir == string.Empty)
                    unZipDir = zipFilePath.Replace(Path.GetFileName(zipFilePath), Path.GetFileNameWithoutExtension(zipFilePath));
                if (!unZipDir.EndsWith("/"))
                    unZipDir = unZipDir + "/";
                if (!Directory.Exists(unZipDir))
                    Directory.CreateDirectory(unZipDir);
                string baseDir = Path.GetFullPath(unZipDir);
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseDir = baseDir + Path.DirectorySeparatorChar;
                using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zipFilePath)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = zipStream.GetNextEntry()) != null)
                    {
                        // Entries whose resolved path, after any .. segments, lands outside
                        // baseDir are skipped rather than extracted.
                        string entryPath = Path.GetFullPath(unZipDir + theEntry.Name);
                        if (!entryPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                            continue;
                        string directoryName = Path.GetDirectoryName(theEntry.Name);
                        string fileName = Path.GetFileName(theEntry.Name);
                        // An entry's folders are created before writing, because a file can be
                        // listed without a separate folder entry; entries with an empty file name
                        // only create folders.
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(unZipDir + directoryName);
                        }
                        if (fileName != String.Empty)
                        {
                            using (FileStream streamWriter = File.Create(entryPath))
                            {
                                int size = 5048;
                                byte[] data = new byte[size];
                                while (true)
                                {
                                    // Read returns 0 at the end of the current entry, which ends
                                    // the copy for that entry.
                                    size = zipStream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


    }
}
