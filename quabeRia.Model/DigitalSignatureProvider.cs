/*
 * Signs XML documents with an X509 certificate and finds the certificate to use. SignDocument and
 * SignDocuments open a DigitalSignatureContext when a PIN is given, so the card PIN is set on the
 * key's provider, then sign and release the context in a finally block. The three-argument
 * SignMessageDetach, which both of them call, returns the signed XML produced by the XAdES library
 * as UTF-8 bytes. Two other routines build CMS signatures, one through SignedCms and one through
 * CryptSignMessage. GetDefaultCertificate and FindCertificateViaUI pick certificates from the
 * current user's personal store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Threading;
using quabeRia.Common;
using quabeRia.Configurator;
using System.Diagnostics;
using Infra.Security.Xades;
using System.Windows.Forms;

namespace quabeRia.Model
{
    /// <summary>
    /// Interfejs dostawcy podpisu elektronicznego w systemie eDeklaracji.
    /// </summary>
    public class DigitalSignatureProvider : IDigitalSignatureProvider
    {

        private IExceptionLogger logger;

        #region konstruktory

        /// <summary>
        /// The logger is required because the contexts created here report native failures only
        /// through it.
        /// </summary>
        public DigitalSignatureProvider(IExceptionLogger logger)
        {
            if (logger == null)
                throw new ArgumentNullException("logger");
            this.logger = logger;
        }

        #endregion

        #region IDigitalSignatureProvider Members

        /// <summary>
        /// With a null or empty pinCode no context is opened and no PIN is set in advance.
        /// Exceptions from signing propagate, after the context has been released.
        /// </summary>
        public byte[] SignDocument(XmlDocument xmlDocument, X509Certificate2 certificate, string pinCode)
        {
            DigitalSignatureContext context = null;
            if (!string.IsNullOrEmpty(pinCode))
            {
                context = new DigitalSignatureContext(certificate, pinCode, logger);
                context.AcquireContext();
            }
            IntPtr pCertContext = certificate.Handle;

            try
            {
                return SignMessageDetach(xmlDocument, pCertContext, context);
            }
            finally
            {
                ReleaseContext(context);
            }
        }

        /// <summary>
        /// Signs the documents in order and returns the signatures in that same order, sharing one
        /// context across the batch. A document that still fails after any retries throws. The only
        /// partial list returned is after a CancelException, and it holds the signatures made so
        /// far.
        /// </summary>
        public List<byte[]> SignDocuments(List<XmlDocument> xmlDocuments, X509Certificate2 certificate, string pinCode, IProgressReporter reporter)
        {
            ProgressReportHelper.ReportStartWork(reporter, xmlDocuments.Count);

            List<byte[]> result = new List<byte[]>(xmlDocuments.Count);

            // One acquisition serves the whole batch, so the PIN is set once, though retries may
            // replace the context.
            DigitalSignatureContext context = AcquireContext(certificate, pinCode);

            IntPtr pCertContext = certificate.Handle;

            try
            {
                foreach (XmlDocument doc in xmlDocuments)
                {
                    ProgressReportHelper.ReportProgress(reporter);

                    Exception exception = null;
                    // A failure comes back as null plus the caught exception, so the retry logic
                    // below can run instead of unwinding.
                    byte[] signed = SignMessageDetach(doc, pCertContext, context, out exception);
                    if (signed == null)
                    {
                        if (exception != null)
                            Trace.WriteLine("Pierwszy:\r\n" + exception.ToString());
                        // Retries happen only when an earlier document in this batch has already
                        // been signed; a failure on the first document goes straight to the throw
                        // below.
                        if (result.Count > 0)
                        {
                            int count = 5;
                            // Attempts at index 1 and 4 release and reacquire the context first.
                            // Each attempt waits 2 seconds and a reacquiring attempt adds two more
                            // 2-second waits, so five failed attempts sleep 2 + 6 + 2 + 2 + 6 = 18
                            // seconds. count and the array length are both 5, so raising count
                            // alone would index past changeSlot.
                            bool[] changeSlot = new bool[5] { false, true, false, false, true };
                            Trace.WriteLine("Ponowne wielokrotne podpisywnaie " + count + " razy dla ostatniego dokumentu bez wywalania.");
                            for (int i = 0; signed == null && i < count; ++i)
                            {
                                Trace.WriteLine("Nieudana próba podpisu. Przerwa. Kolejna próba " + i + ".");
                                Thread.Sleep(2000);
                                try
                                {
                                    if (changeSlot[i])
                                    {
                                        Trace.WriteLine("Przeæ na kolejn¹ próbê " + i + ".");
                                        // The old context is released before a new one is
                                        // acquired. The variable then holds the newest context,
                                        // which is the one the finally block releases.
                                        ReleaseContext(context);
                                        Thread.Sleep(2000);
                                        context = AcquireContext(certificate, pinCode);
                                        Thread.Sleep(2000);
                                    }
                                    signed = SignMessageDetach(doc, pCertContext, context, out exception);
                                    if (signed == null)
                                        if (exception != null)
                                            Trace.WriteLine("Nieudana próba podpisu. " + i + "-ta. " + exception.ToString());
                                }
                                catch (Exception ex)
                                {
                                    // Exceptions raised here, for example by the reacquisition,
                                    // become the failure to report, and the loop goes on while
                                    // attempts remain.
                                    Trace.WriteLine("Podwójny Ex? " + ex.ToString());
                                    exception = ex;
                                }
                            }
                        }
                    }
                    if (signed != null)
                        result.Add(signed);
                    else
                    {
                        // The last recorded exception is rethrown; a null result with no exception
                        // becomes an InvalidOperationException.
                        if (exception != null)
                            throw exception;
                        else
                            throw new InvalidOperationException("Error during digital signing");
                    }
                }
            }
            catch (CancelException)
            { }
            finally
            {
                ReleaseContext(context);
            }

            // Runs after the loop completes or after a swallowed CancelException; any other
            // exception skips this end-of-work report.
            ProgressReportHelper.ReportEndWork(reporter);

            return result;
        }

        /// <summary>
        /// Returns null with the caught exception in the out parameter, or the signature with a
        /// null exception.
        /// </summary>
        private byte[] SignMessageDetach(XmlDocument doc, IntPtr pCertContext, DigitalSignatureContext context, out Exception exception)
        {
            byte[] result = null;
            try
            {
                result = SignMessageDetach(doc, pCertContext, context);
                exception = null;
            }
            catch (Exception ex)
            {
                result = null;
                exception = ex;
            }
            return result;
        }

        /// <summary>
        /// Returns null when pinCode is null or empty, and ReleaseContext accepts that null.
        /// </summary>
        private DigitalSignatureContext AcquireContext(X509Certificate2 certificate, string pinCode)
        {
            DigitalSignatureContext context = null;
            if (!string.IsNullOrEmpty(pinCode))
            {
                context = new DigitalSignatureContext(certificate, pinCode, logger);
                context.AcquireContext();
            }
            return context;
        }

        private void ReleaseContext(DigitalSignatureContext context)
        {
            if (context != null)
                context.ReleaseContext();
        }

        /// <summary>
        /// Builds a CMS SignedData message over the saved XML bytes with a SHA-256 digest. The
        /// one-argument SignedCms constructor embeds the content, and ComputeSignature's true
        /// argument makes it silent, so no prompt is shown.
        /// </summary>
        private byte[] SignMessageDetachCms(XmlDocument doc, IntPtr pCertContext, DigitalSignatureContext context)
        {
            // Metoda asymetryczna: wkorzystanie klasy SignedCms

            CmsSigner signer = new CmsSigner(new X509Certificate2(pCertContext));
            signer.DigestAlgorithm = new Oid(Crypto.oidSHA256);

            // Only the signer's own certificate is placed in the message, without its chain.
            signer.IncludeOption = X509IncludeOption.EndCertOnly;

            SignedCms signedCms = new SignedCms(new ContentInfo(GetSignableContent(doc)));
            signedCms.ComputeSignature(signer, true);
            return signedCms.Encode();
        }

        private byte[] SignMessageDetachXAdES(XmlDocument doc, IntPtr pCertContext, DigitalSignatureContext context)
        {
            XadesSignature xadesSignature = new XadesSignature();
            // A new certificate object is built from the native handle passed in.
            X509Certificate2 cert = new X509Certificate2(pCertContext);
            XmlDocument resultXml = xadesSignature.SignXmlDocumentWithXAdESEnvelopingSimple(doc, cert);
            // The signed XML is serialized with OuterXml and encoded as UTF-8 without a byte order
            // mark.
            return Encoding.UTF8.GetBytes(resultXml.OuterXml);
        }

        private byte[] SignMessageDetach(XmlDocument doc, IntPtr pCertContext, DigitalSignatureContext context)
        {
            // Both public signing methods come through here, so this route decides their output
            // format.
            return SignMessageDetachXAdES(doc, pCertContext, context);
        }

        /// <summary>
        /// Signs through CryptSignMessage using two calls: the first, with no output buffer, sets
        /// pcbSignedBlob, and the second fills a buffer of that size. When useSha256First is set
        /// and the size call fails, that call is repeated with SHA-1.
        /// </summary>
        private byte[] SignMessageDetach(XmlDocument doc, IntPtr pCertContext, DigitalSignatureContext context, bool useSha256First)
        {

            byte[] message = null;

            int messageSize = 0;

            IntPtr[] messagePointers = null;
            int[] messageSizes = null;


            Crypto.CRYPT_SIGN_MESSAGE_PARA signInfo = new Crypto.CRYPT_SIGN_MESSAGE_PARA();

            bool success = false;

            int pcbSignedBlob = 0;
            byte[] signedBlob = null;

            message = GetSignableContent(doc);

            messageSize = message.Length;

            messagePointers = new IntPtr[1];

            // The message is copied into unmanaged memory because the native call takes an array
            // of pointers. Both return paths below free it.
            messagePointers[0] = Marshal.AllocHGlobal(message.Length);
            Marshal.Copy(message, 0, messagePointers[0], message.Length);

            messageSizes = new int[1];
            messageSizes[0] = messageSize;

            // Initialize the signature structure.
            signInfo = new Crypto.CRYPT_SIGN_MESSAGE_PARA();

            // cbSize must hold the marshaled size of the structure for the native call to accept
            // it.
            signInfo.cbSize = Marshal.SizeOf(signInfo);
            signInfo.dwMsgEncodingType = Crypto.MY_ENCODING_TYPE;

            signInfo.pSigningCert = pCertContext;
            if (useSha256First)
            {
                signInfo.HashAlgorithm.pszObjId = Crypto.oidSHA256;
            }
            else
            {
                signInfo.HashAlgorithm.pszObjId = Crypto.oidSHA1;
            }

            signInfo.HashAlgorithm.Parameters.pbData = IntPtr.Zero;
            signInfo.HashAlgorithm.Parameters.cbData = 0;

            signInfo.pvHashAuxInfo = IntPtr.Zero;

            signInfo.cMsgCert = 1;

            // Pinning the boxed IntPtr gives the address of a one-element array holding the
            // certificate context pointer, which is what rgpMsgCert with cMsgCert = 1 expects.
            GCHandle certsHandle = GCHandle.Alloc(pCertContext, GCHandleType.Pinned);
            signInfo.rgpMsgCert = certsHandle.AddrOfPinnedObject();

            signInfo.cMsgCrl = 0;
            signInfo.rgpMsgCrl = IntPtr.Zero;

            signInfo.cAuthAttr = 0;
            signInfo.rgAuthAttr = IntPtr.Zero;

            signInfo.cUnauthAttr = 0;
            signInfo.rgUnauthAttr = IntPtr.Zero;

            signInfo.dwInnerContentType = 0;
            
            // A context means the PIN has already been set, so CRYPT_SILENT asks the call not to
            // show UI.
            if (context != null)
                signInfo.dwFlags = Crypto.CRYPT_SILENT;
            else
                signInfo.dwFlags = 0;

            // Get size of signed BLOB.
            success = Crypto.CryptSignMessage(
                                    ref signInfo,
                                    false,
                                    1,
                                    messagePointers,
                                    messageSizes,
                                    null,
                                    ref pcbSignedBlob);

            // Only the size call is retried with SHA-1. The algorithm then stays in signInfo for
            // the real signing call, so both calls use the same one.
            if (!success && useSha256First)
            {
                // SHA-1 is ok, but blocking specific security algorithm 
                // http://support.microsoft.com/kb/937124
                signInfo.HashAlgorithm.pszObjId = Crypto.oidSHA1;
                success = Crypto.CryptSignMessage(
                                        ref signInfo,
                                        false,
                                        1,
                                        messagePointers,
                                        messageSizes,
                                        null,
                                        ref pcbSignedBlob);
            }


            if (!success)
            {
                // Clean up
                Marshal.FreeHGlobal(messagePointers[0]);

                certsHandle.Free();
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to compute size of the signed BLOB.");
            }

            signedBlob = new byte[pcbSignedBlob];

            success = Crypto.CryptSignMessage(
                                    ref signInfo,
                                    false,
                                    1,
                                    messagePointers,
                                    messageSizes,
                                    signedBlob,
                                    ref pcbSignedBlob);

            // Clean up
            Marshal.FreeHGlobal(messagePointers[0]);

            certsHandle.Free();

            if (!success)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to get size of the signed BLOB.");
            }

            return signedBlob;
        }

        /// <summary>
        /// Metoda zwraca dokument XML zapisany do tablicy bajtów.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private byte[] GetSignableContent(XmlDocument doc)
        {
            // XmlDocument.Save writes the encoding named in the document's declaration, or UTF-8
            // when there is none, so the signed bytes follow that encoding.
            byte[] result;
            using (System.IO.MemoryStream mstream = new System.IO.MemoryStream())
            {
                doc.Save(mstream);
                result = mstream.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Metoda zwraca domyślny certyfikat użytkownika (ten, którego nazwa została
        /// wpisana w XML-u konfiguracji programu.
        /// </summary>
        /// <returns>certyfikat lub null, jeśli ten, którego nazwa wpisana jest w konfigu
        /// nie istnieje, lub następuje błąd odczytu certyfikatu za uszkodzoną kartą
        /// inteligentną</returns>
        public X509Certificate2 GetDefaultCertificate()
        {
            // Returns the certificate whose thumbprint is configured. If no thumbprint is
            // configured or it is not in the store, the store's first certificate is returned, and
            // null if the store is empty.
            X509Certificate2 certificate = null;

            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly makes Open throw if the store does not exist rather than creating
            // it. Open runs before the try, so Close only runs after a successful open.
            store.Open(OpenFlags.OpenExistingOnly);

            try
            {
                Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();

                X509Certificate2Collection findCertificates;
                if (!string.IsNullOrEmpty(configuration.DefaultCertificateThumbprint))
                {
                    // validOnly is false, so an expired or otherwise invalid certificate still
                    // matches.
                    findCertificates = store.Certificates.Find(X509FindType.FindByThumbprint, configuration.DefaultCertificateThumbprint, false);
                    if (findCertificates.Count == 0)
                        findCertificates = null;
                }
                else
                    findCertificates = null;

                if (findCertificates == null)
                {
                    // The fallback takes the store's first certificate, whatever its purpose or
                    // validity.
                    findCertificates = store.Certificates;
                }
                if (findCertificates.Count > 0)
                {
                    certificate = findCertificates[0];
                }

                return certificate;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Metoda wyświetla okno dialogowe, w którym użytkownik może wybrać certyfikat.
        /// </summary>
        /// <param name="windowTitle">tytuł okna wyboru certyfikatu</param>
        /// <param name="message">tekst opisujący skąd mają pochodzić  środki i co podpisać</param>
        /// <param name="parentWindow">okno nadrzędne - podawać this w kodzie WinForms/WPF</param>
        /// <returns>wybrany certyfikat lub null gdy użytkownik anulował operację lub wystąpił
        /// błąd odczytu certyfikatu za uszkodzoną kartą inteligentną</returns>
        public X509Certificate2 FindCertificateViaUI(string windowTitle, string message, IWin32Window parentWindow)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            try
            {
                // parentWindow must not be null because its Handle owns the dialog.
                // SingleSelection returns at most one certificate, and cancelling yields an empty
                // collection, which gives null.
                X509Certificate2Collection findCertificates = X509Certificate2UI.SelectFromCollection(
                            store.Certificates, windowTitle, message, X509SelectionFlag.SingleSelection, parentWindow.Handle);

                X509Certificate2 result = null;

                if (findCertificates.Count > 0)
                {
                    result = findCertificates[0];
                }

                return result;
            }
            finally
            {
                store.Close();
            }
        }

        #endregion
    }
}
