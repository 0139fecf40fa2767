/*
 * Gets another process's XFA form data as an XmlDocument, either through an in-process
 * XmlXFADataExtractor or through a CPU.exe helper. FindXmlData checks the target's bitness with
 * kernel32 calls and sends 64-bit targets on x64 Windows to CPU.exe. Every other target goes to
 * the wrapped extractor. If that first attempt throws, it retries in-process and then through
 * CPU.exe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace quabeRia.Model
{
    public class XmlXFADataExtractorFacade : IXmlXFADataExtractor
    {
        private readonly string buttonPlaceholderId;
        private readonly Encoding encodingToUse;
        private readonly XmlXFADataExtractor extractor;

        #region Nativ DLL Import

        /// <summary>
        /// Reports whether a process runs under WOW64; the return value only tells whether the call
        /// itself succeeded.
        /// </summary>
        [DllImport("kernel32.dll", CallingConvention = CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWow64Process([In] IntPtr hProcess, [Out] out bool lpSystemInfo);

        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        [DllImport("kernel32.dll")]
        internal static extern void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Native code writes into this struct by reference, so field order and sizes must match
        /// the Win32 SYSTEM_INFO layout; only processorArchitecture is read.
        /// </summary>
        internal struct SYSTEM_INFO
        {
            public readonly ushort processorArchitecture;
            public readonly ushort reserved;
            public readonly uint pageSize;
            public readonly IntPtr minimumApplicationAddress;
            public readonly IntPtr maximumApplicationAddress;
            public readonly UIntPtr activeProcessorMask;
            public readonly uint numberOfProcessors;
            public readonly uint processorType;
            public readonly uint allocationGranularity;
            public readonly ushort processorLevel;
            public readonly ushort processorRevision;
        }

        #endregion

        public XmlXFADataExtractorFacade(string prefixToFind, Encoding encoding)
        {
            buttonPlaceholderId = prefixToFind;
            encodingToUse = encoding;
            extractor = new XmlXFADataExtractor(prefixToFind, encoding);
        }

        public enum Platform
        {
            X86,
            X64,
            IA64,
            Unknown
        }

        /// <summary>
        /// A null result from the first path is returned as is, because only exceptions trigger the
        /// retry chain; an exception from the final CPU.exe attempt reaches the caller.
        /// </summary>
        public XmlDocument FindXmlData(int processId)
        {
            XmlDocument result = null;
            try
            {
                Trace.WriteLine("Finding xml using CPU for process: " + processId);
                bool is64BitProcess;
                // GetProcessById throws when no process has this id, which sends control into the
                // catch block.
                using (Process target = Process.GetProcessById(processId))
                    is64BitProcess = Is64Bit(target);
                Trace.WriteLine("The process is " + (is64BitProcess ? "64bit": "32bit")
                    +" - choosing a process which will extract");
                // Only an x64 system with a target not under WOW64 uses CPU.exe here; on x86 or
                // IA64 systems every target goes in-process.
                if (is64BitProcess)
                {
                    Trace.WriteLine("Invoking CPU.exe in x64 mode");
                    result = GetXMLViaCPUBridge(processId);
                }
                else
                {
                    Trace.WriteLine("CPU.exe in x64 mode won't work - trying to in-processly extract xml");
                    result = extractor.FindXmlData(processId);
                }
            }
            catch (Exception ex)
            {
                // The retry order is fixed whichever path failed, so for a 32-bit target the
                // in-process extractor runs twice before CPU.exe is tried.
                Trace.WriteLine("First method failed with exception: " + ex.ToString());
                try
                {
                    Trace.WriteLine("CPU.exe in x64 mode won't work - trying to in-processly extract xml");
                    result = extractor.FindXmlData(processId);
                }
                catch
                {
                    Trace.WriteLine("Invoking CPU.exe in x64 mode");
                    result = GetXMLViaCPUBridge(processId);
                }
            }

            return result;
        }

        /// <summary>
        /// Starts CPU.exe from the executing assembly's directory with the arguments
        /// "&lt;processId&gt; &lt;prefix&gt;", then parses everything it writes to standard output
        /// as XML. The exit code is only logged.
        /// </summary>
        public XmlDocument GetXMLViaCPUBridge(int processId)
        {
            // Without the shell, the program is not looked up in the working directory.
            var cpuApp = Process.Start(new ProcessStartInfo(Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, "CPU.exe"), 
                processId.ToString() + " " + buttonPlaceholderId)
            { 
                WorkingDirectory =
                                   new FileInfo(
                                   Assembly.GetExecutingAssembly().Location).DirectoryName,
                RedirectStandardOutput = true, UseShellExecute = false
             });

            var sb = new StringBuilder();
            var buffer = new char[1024];

            // Output is drained before WaitForExit so the child cannot block on a full pipe, and a
            // read of 0 means end of stream; for example, 2500 characters could arrive as reads of
            // 1024, 1024 and 452.
            while (true)
            {
                int rc = cpuApp.StandardOutput.Read(buffer, 0, buffer.Length);
                if (rc <= 0)
                    break;
                sb.Append(buffer, 0, rc);
            }
            cpuApp.WaitForExit();
            string output = sb.ToString();
            int exitcode = cpuApp.ExitCode;
            cpuApp.Dispose();
            Trace.WriteLine("CPU extract exited with code: " + exitcode.ToString() + " "
                + (exitcode == 0 ? "(success)" : "(error)"));
            XmlDocument xmldoc = new XmlDocument();
                try
                {
                    // Empty or malformed output makes LoadXml throw, and the method then returns
                    // null instead of an exception.
                    xmldoc.LoadXml(output);
                }catch(Exception ex)
                {
			Trace.WriteLine("Exception while loading CPU.exe output = " + ex.ToString());
                    xmldoc = null;
                }


            return xmldoc;
        }

        /// <summary>
        /// Maps the Windows PROCESSOR_ARCHITECTURE codes: 9 is x64, 6 is Itanium, 0 is x86, and any
        /// other code gives Unknown.
        /// </summary>
        public static Platform GetPlatform()
        {
            SYSTEM_INFO si = new SYSTEM_INFO();
            // GetNativeSystemInfo exists from Windows XP (5.1) onward, so older systems fall back
            // to GetSystemInfo.
            if (Environment.OSVersion.Version.Major > 5
                || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1))
            {
                GetNativeSystemInfo(ref si);
            }
            else
            {
                GetSystemInfo(ref si);
            }

            switch (si.processorArchitecture)
            {
                case 9: return Platform.X64;
                case 6: return Platform.IA64;
                case 0: return Platform.X86;
                default: return Platform.Unknown;
            }
        }

        /// <summary>
        /// Gives true only when the version check passes, the native call succeeds and it reports
        /// WOW64.
        /// </summary>
        private static bool IsWow64(Process process)
        {
            bool retVal;

            if (Environment.OSVersion.Version.Major > 5
                || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1))
            {
                if (!IsWow64Process(process.Handle, out retVal))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// A process counts as 64-bit only on an x64 system when it is not under WOW64.
        /// </summary>
        private static bool Is64Bit(Process process)
        {
            return (GetPlatform() == Platform.X64) && (!IsWow64(process));
        }
    }
}
