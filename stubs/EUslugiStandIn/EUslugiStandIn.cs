// Stand-in for the vendor's eUslugi web service and its download host, which can't be had. It
// listens on 127.0.0.1 and speaks the SOAP of the EUslugiLog client at /LogService/euslugilog.asmx:
// EPodatnikLog appends what it received to usage.log in its folder; DajNajnowszaWersje and
// DajNajnowszeFormularze answer the highest version published as <folder>/<program>/<version>/<file>
// (Formularze for the forms) with the file's address on this server, or nothing when none is
// published; registration and licence update always refuse, as a licence server that can't be had.
// The published files are served over HTTP GET, from the offset of a Range header when one is given.
//
//   mono EUslugiStandIn.exe <port> <folder>
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace EUslugiStandIn
{
    public class EUslugiStandIn
    {
        public const string ServicePath = "/LogService/euslugilog.asmx";
        public const string UsageLogFileName = "usage.log";
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNamespace = "http://tempuri.org/";

        private readonly int port;
        private readonly string folder;
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        public EUslugiStandIn(int port, string folder)
        {
            this.port = port;
            this.folder = Path.GetFullPath(folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            new EUslugiStandIn(int.Parse(args[0], CultureInfo.InvariantCulture), args[1]).Start();
            Console.WriteLine("eUslugi stand-in: http://127.0.0.1:{0}{1}, folder {2}", args[0], ServicePath, args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == ServicePath)
                    {
                        AnswerSoap(context);
                    }
                    else
                    {
                        ServeFile(context);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void AnswerSoap(HttpListenerContext context)
        {
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNamespaceManager namespaces = new XmlNamespaceManager(request.NameTable);
            namespaces.AddNamespace("soap", SoapNamespace);
            XmlElement operation = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", namespaces);
            string[] values = operation.ChildNodes.OfType<XmlElement>().Select(e => e.InnerText).ToArray();

            MemoryStream response = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(response, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                writer.WriteStartElement("soap", "Body", SoapNamespace);
                writer.WriteStartElement(operation.LocalName + "Response", ServiceNamespace);
                string result = operation.LocalName + "Result";
                switch (operation.LocalName)
                {
                    case "EPodatnikLog":
                        File.AppendAllText(Path.Combine(folder, UsageLogFileName), string.Join("\t", values) + Environment.NewLine);
                        writer.WriteElementString(result, ServiceNamespace, string.Empty);
                        break;
                    case "DajNajnowszaWersje":
                        WriteLatestVersion(writer, result, values[0]);
                        break;
                    case "DajNajnowszeFormularze":
                        WriteLatestVersion(writer, result, "Formularze");
                        break;
                }
                writer.WriteEndDocument();
            }

            byte[] body = response.ToArray();
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// Writes nothing when no version folder holds a file.
        /// </summary>
        private void WriteLatestVersion(XmlWriter writer, string result, string name)
        {
            DirectoryInfo published = new DirectoryInfo(Path.Combine(folder, name));
            if (!published.Exists)
            {
                return;
            }
            var latest = published.GetDirectories()
                .Where(d => Version.TryParse(d.Name, out _) && d.GetFiles().Length > 0)
                .OrderByDescending(d => Version.Parse(d.Name))
                .FirstOrDefault();
            if (latest == null)
            {
                return;
            }
            string file = latest.GetFiles().OrderBy(f => f.Name, StringComparer.Ordinal).First().Name;
            writer.WriteStartElement(result, ServiceNamespace);
            writer.WriteElementString("Wersja", ServiceNamespace, latest.Name);
            writer.WriteElementString("AdresUrl", ServiceNamespace, string.Format("http://127.0.0.1:{0}/{1}/{2}/{3}",
                port, Uri.EscapeDataString(name), Uri.EscapeDataString(latest.Name), Uri.EscapeDataString(file)));
            writer.WriteEndElement();
        }

        private void ServeFile(HttpListenerContext context)
        {
            FileInfo file = new FileInfo(Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
            if (context.Request.HttpMethod != "GET" || !file.Exists)
            {
                context.Response.StatusCode = 404;
                return;
            }

            long offset = 0;
            string range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes=", StringComparison.Ordinal))
            {
                offset = long.Parse(range.Substring(6).Split('-')[0], CultureInfo.InvariantCulture);
                context.Response.StatusCode = 206;
                context.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", offset, file.Length - 1, file.Length));
            }
            using (FileStream stream = file.OpenRead())
            {
                stream.Seek(offset, SeekOrigin.Begin);
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = file.Length - offset;
                stream.CopyTo(context.Response.OutputStream);
            }
        }
    }
}
