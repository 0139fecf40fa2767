/*
 * Prints a PDF file by launching the Adobe Reader executable with a /t command line for the file
 * and printer. Instance fields hold the file, printer and working directory. Static fields hold
 * the reader path, the default printer and one background reader process that all instances share.
 * Print chooses a launch path from the version reported by AdobeReaderHelper; each path checks its
 * settings, confirms the file exists, makes sure the background process is running, then starts a
 * print process and waits for it, killing it on timeout. AdobeReaderPath must be set before Print.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace quabeRia.Model
{
    public class PdfFilePrinter
    {
        private string _fileName;
        private string _printerName;
        private string _workingDirectory;

        /// <summary>
        /// Static, so a single background reader process is tracked for every PdfFilePrinter
        /// instance.
        /// </summary>
        private static Process _hiddenProcess = null;
        private static string _adobeReaderPath = null;
        private static string _defaultPrinter = null;

        #region Constructors

        public PdfFilePrinter()
        {
        }
        public PdfFilePrinter(string pdfFileName)
        {
            this.PdfFileName = pdfFileName;
        }
        public PdfFilePrinter(string pdfFileName, string printerName)
        {
            _fileName = pdfFileName;
            _printerName = printerName;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets current PDF file name
        /// </summary>
        public string PdfFileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        /// <summary>
        /// Gets/Sets the printer name for PDF file printing
        /// </summary>
        public string PrinterName
        {
            get { return _printerName; }
            set { _printerName = value; }
        }
        /// <summary>
        /// Gets/Sets the working directory for the printer engine.
        /// </summary>
        /// <remarks>
        /// When set to null, application current directory is used.
        /// </remarks>
        public string WorkingDirectory
        {
            get { return _workingDirectory; }
            set { _workingDirectory = value; }
        }
        
        /// <summary>
        /// Gets/Sets the path to Adobe Reader executable
        /// </summary>
        public static string AdobeReaderPath
        {
            get { return _adobeReaderPath; }
            set {
				// Surrounding quotes and spaces are stripped, so a value such as "\"AcroRd32.exe\"
				// " is stored as AcroRd32.exe; null or empty values are stored as given.
				if (!string.IsNullOrEmpty(value)) {
					_adobeReaderPath = value.Trim(new char[] { '"', ' ' });
				}
				else
				{
					_adobeReaderPath = value;
				}
			}
        }
        /// <summary>
        /// Used only on the pre-11 path, and only when no printer name was set on the instance.
        /// </summary>
        public static string DefaultPrinterName
        {
            get { return _defaultPrinter; }
            set { _defaultPrinter = value; }
        }
        #endregion

        #region Printer functions

        /// <summary>
        /// Starts printing without maximum time for printing. 
        /// </summary>
        public void Print()
        {
            // A timeout of -1 makes WaitForExit wait without limit, so the print process is never
            // killed.
            Print(-1);
        }

        /// <summary>
        /// Starts printing 
        /// </summary>
        /// <remarks>
        /// Program execution will halt for up to N milliseconds, where N is a positive integer.
        /// </remarks>
        public void Print(int milliseconds)
        {
            AdobeReaderHelper helper = new AdobeReaderHelper();
            int readerVersion = helper.GetReaderVersion();
            // A reported version of 0, or 11 and above, takes the /n path; any other value takes
            // the older path.
            if (readerVersion == 0 || readerVersion >= 11)
            {
                PrintAdobeReader11(milliseconds);
            }
            else
            {
                PrintAdobeReader10(milliseconds);
            }
        }

        /// <summary>
        /// Unlike the older path, this one does not fall back to DefaultPrinterName, so a missing
        /// printer name throws.
        /// </summary>
        private void PrintAdobeReader11(int milliseconds) {
            if (_adobeReaderPath == null || _adobeReaderPath.Length == 0) {
                throw new InvalidOperationException("Ścieżka do programu Adobe Reader nie została podana");
            }

            if (_printerName == null || _printerName.Length == 0) {
                throw new InvalidOperationException("Nazwa drukarki nie została podana");
            }
            string fullPath = string.Empty;
            if (_workingDirectory != null && _workingDirectory.Length != 0) {
                fullPath = System.IO.Path.Combine(_workingDirectory, _fileName);
            } else {
                // Path.Combine returns the file name unchanged when it is already rooted, so a
                // full path passed in skips both directories.
                fullPath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), _fileName);
            }

            if (!File.Exists(fullPath)) {
                throw new InvalidOperationException(string.Format("Plik PDF [{0}] nie istnieje", fullPath));
            }

            _startHiddenProcess();
            try {
                //Declarate a ProcessInfo for telling Windows what will done
                ProcessStartInfo pInfo = new ProcessStartInfo();
                pInfo.FileName = _adobeReaderPath;

                //You can set different parameters for the argument
                string argument = string.Format(@"/n /t ""{0}"" ""{1}""",
                                                _fileName,
                                                _printerName
                                               );
                pInfo.Arguments = argument;
                pInfo.CreateNoWindow = true;
                pInfo.ErrorDialog = false;
                pInfo.UseShellExecute = true;
                if (_workingDirectory != null && _workingDirectory.Length != 0) {
                    pInfo.WorkingDirectory = _workingDirectory;
                }

                Process p = Process.Start(pInfo);
                // WaitForExit returns false when the timeout elapses, and the still-running print
                // process is then killed.
                if (!p.WaitForExit(milliseconds)) { //Block the program for a moment
                    p.Kill();
                }
            } catch (Exception ex) {
                throw ex;
            }
        }

        private void PrintAdobeReader10(int milliseconds) {
            // The fallback is stored in the instance field, so later prints from the same instance
            // keep using it.
            if (_printerName == null || _printerName.Length == 0)
                _printerName = _defaultPrinter;

            if (_adobeReaderPath == null || _adobeReaderPath.Length == 0)
                throw new InvalidOperationException("Ścieżka do programu Adobe Reader nie została podana");
            if (_printerName == null || _printerName.Length == 0)
                throw new InvalidOperationException("Nazwa drukarki nie została podana");
            string fullPath = string.Empty;
            if (_workingDirectory != null && _workingDirectory.Length != 0)
            {
                fullPath = System.IO.Path.Combine(_workingDirectory, _fileName);
            }
            else
            {
                fullPath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), _fileName);
            }

            if (!File.Exists(fullPath))
                throw new InvalidOperationException(string.Format("Plik PDF [{0}] nie istnieje", fullPath));

            try
            {
                _startHiddenProcess();

                //Declarate a ProcessInfo for telling Windows what will done
                ProcessStartInfo pInfo = new ProcessStartInfo();
                pInfo.FileName = _adobeReaderPath;

                //You can set different parameters for the argument
                string argument = string.Format(@"/t ""{0}"" ""{1}""",
                                                _fileName,
                                                _printerName
                                               );
                pInfo.Arguments = argument;
                pInfo.CreateNoWindow = true;
                pInfo.ErrorDialog = false;
                // Unlike the /n path, this one launches the executable directly instead of through
                // the shell.
                pInfo.UseShellExecute = false;
                if (_workingDirectory != null && _workingDirectory.Length != 0)
                    pInfo.WorkingDirectory = _workingDirectory;

                Process p = Process.Start(pInfo);
                if (!p.WaitForExit(milliseconds))//Block the program for a moment
                    p.Kill();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Makes sure an Adobe Reader process is running, reusing an existing one or starting a new minimized one.
        /// </summary>
        private void _startHiddenProcess()
        {
            // A tracked process that has exited is disposed and forgotten so a new one can be
            // found or started; one that is still running is reused as it is.
            if (_hiddenProcess != null)
            {
                if (_hiddenProcess.HasExited)
                {
                    _hiddenProcess.Dispose();
                    _hiddenProcess = null;
                }
                else
                {
                    return;
                }
            }

            Process[] processes = Process.GetProcesses();
            for (int count = processes.Length, i = 0; i < count; i++)
            {
                try
                {
                    Process p = processes[i];
                    // A process matches when its name starts with AcroRd32 and its executable file
                    // name equals that of the configured path, ignoring case and directory.
                    // Reading MainModule can throw for processes this user cannot inspect, and
                    // those are skipped one by one.
                    if (p.ProcessName.StartsWith("AcroRd32", StringComparison.CurrentCultureIgnoreCase)
                        && string.Compare(Path.GetFileName(p.MainModule.FileName), Path.GetFileName(_adobeReaderPath),true)==0) {
                            _hiddenProcess = p;
                            break;
                        }
                }
                catch { }
            }
            if (_hiddenProcess == null) {
                // With no match, the reader is started minimized, and WaitForInputIdle blocks
                // until it is ready for input before the print process is launched.
                _hiddenProcess = Process.Start(new ProcessStartInfo
                {
                    FileName = _adobeReaderPath,
                    WindowStyle = ProcessWindowStyle.Minimized
                });
                _hiddenProcess.WaitForInputIdle();
            }
        }
        #endregion
    }
}
