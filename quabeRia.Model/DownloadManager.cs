/*
 * Downloads one file over HTTP and can resume an interrupted transfer. Data goes to a temporary
 * ".tupd" file, beside a ".ver" file that holds the version being fetched. When the stored version
 * matches the requested one and partial data exists, only the remaining bytes are requested. When
 * the transfer ends, the data file is renamed to the target name and the version file to the
 * target name plus ".yupd", with progress reported through an optional reporter.
 */
using System;
using System.Net;
using System.IO;
using quabeRia.Common;
using quabeRia.Entities;

namespace quabeRia.Model
{
    public class DownloadManager
    {
		public DownloadManager()
		{
		}


        public void DownloadFile(FileVersionInformation fileVersion, string downloadFileName, 
            IProgressReporter reporter)
        {
            FileInfo saveFile = new FileInfo(downloadFileName);
            FileInfo finalUpdateFile = new FileInfo(saveFile.FullName + ".yupd");
            FileInfo downloadUpdateFile = new FileInfo(downloadFileName + ".tupd");
            FileInfo versionFileInfo = new FileInfo(saveFile.FullName + ".ver");

            // For example, 1000000 bytes already in ".tupd" with a matching version give startPos
            // 1000000. A version mismatch, an unreadable version file or a missing data file
            // deletes both files and starts at 0.
            int startPos = 0;
            System.Version downloadedVersion = GetTmpUpdateFileVersion(versionFileInfo);
            if (downloadedVersion != null && downloadedVersion == fileVersion.Version && downloadUpdateFile.Exists)
            {
                startPos = (int)downloadUpdateFile.Length;
            }
            else
            {
                if (downloadUpdateFile.Exists)
                    downloadUpdateFile.Delete();
                if (versionFileInfo.Exists)
                    versionFileInfo.Delete();
                // The version file is written before any data, so an interrupted download leaves
                // behind the version needed to resume it.
                StreamWriter sw = new StreamWriter(versionFileInfo.FullName, false, System.Text.Encoding.UTF8);
                try
                {
                    sw.Write(fileVersion.Version);
                }
                finally
                {
                    sw.Dispose();
                }
            } 

            byte[] buffer = new byte[4096];

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(fileVersion.URL);
            // With startPos 0 the range starts at the first byte.
            request.AddRange(startPos);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // A server that ignores the range sends the whole file again.
            if (response.StatusCode != HttpStatusCode.PartialContent)
                startPos = 0;

            if (reporter != null)
            {
                // The total is the bytes already on disk plus ContentLength, which for a ranged
                // reply counts only the rest. For example, 1000000 + 500000 gives 1500000, and the
                // first progress step covers the resumed part.
                reporter.ReportStartWork(startPos + (int)response.ContentLength);
                reporter.ReportProgress(startPos);
            }
            Stream responseStream = response.GetResponseStream();
            try
            {
                // Append continues the partial file only when resuming; otherwise Create truncates
                // it.
                FileStream writeStream = new FileStream(downloadUpdateFile.FullName, startPos > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write);
                try
                {
                    int bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                    while (bytesRead > 0)
                    {
                        // Progress is reported as increments, one per chunk of up to 4096 bytes.
                        if (reporter != null)
                            reporter.ReportProgress(bytesRead);
                        writeStream.Write(buffer, 0, bytesRead);
                        bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                    }
                }
                finally
                {
                    writeStream.Dispose();
                }
            }
            finally
            {
                responseStream.Dispose();
            }

            // Renaming waits until both streams are disposed. The old target and ".yupd" files are
            // deleted first because MoveTo throws when the destination exists.
            if (saveFile.Exists)
                saveFile.Delete();
            if (finalUpdateFile.Exists)
                finalUpdateFile.Delete();
            // Both files were written after their state was first read; Mono's MoveTo checks it.
            downloadUpdateFile.Refresh();
            versionFileInfo.Refresh();
            downloadUpdateFile.MoveTo(saveFile.FullName);
            // The version file no longer has its ".ver" name after this move, so a later call for
            // the same path starts from byte 0.
            versionFileInfo.MoveTo(finalUpdateFile.FullName);

            if (reporter != null)
                reporter.ReportEndWork();
        }

        /// <summary>
        /// Returns null when the file is missing or empty, or when its first line is not a valid
        /// version, which makes DownloadFile start over.
        /// </summary>
        private Version GetTmpUpdateFileVersion(FileInfo versionFileInfo)
        {
            Version result = null;
            if (versionFileInfo.Exists)
            {
                try
                {
                    using (StreamReader sr = versionFileInfo.OpenText())
                    {
                        result = new Version (sr.ReadLine());
                    }
                }
                catch
                {}
            }
            return result;
        }
	}
}
