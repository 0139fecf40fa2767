using System;
using System.Text;
using System.Xml;
using quabeRia.Model;

namespace quabeRia.CPU
{
    /// <summary>
    /// The 64-bit bridge that XmlXFADataExtractorFacade starts as "CPU.exe pid prefix" to read a
    /// 64-bit process; the XML found is written to standard output.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            XmlDocument document = new XmlXFADataExtractor(args[1], Encoding.Unicode).FindXmlData(int.Parse(args[0]));
            if (document == null)
            {
                return 1;
            }
            Console.Out.Write(document.OuterXml);
            return 0;
        }
    }
}
