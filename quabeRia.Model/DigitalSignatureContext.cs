/*
 * Holds a CryptoAPI provider handle for a certificate's private key. The handle is opened without
 * UI and has the card PIN set in advance, so signing done while it is open does not need to ask
 * for it. AcquireContext reads the certificate's key-provider property, opens that provider, sets
 * the PIN and stores the handle in hCryptProv; ReleaseContext frees it. Callers acquire before
 * signing and release afterwards. Native failures are logged through the supplied logger instead
 * of being thrown.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Runtime.InteropServices;
using quabeRia.Common;

namespace quabeRia.Model
{
    public class DigitalSignatureContext
    {
        /// <summary>
        /// Stays zero until an acquisition returns a handle; the release helper ignores zero.
        /// </summary>
        private IntPtr hCryptProv = IntPtr.Zero;
        private IExceptionLogger logger;
        private X509Certificate2 certificate;
        /// <summary>
        /// Kept as given, and turned into a null-terminated ASCII byte array when the context is
        /// acquired.
        /// </summary>
        private string pinCode;

        public DigitalSignatureContext(X509Certificate2 certificate, string pinCode, IExceptionLogger logger)
        {
            this.certificate = certificate;
            this.pinCode = pinCode;
            this.logger = logger;
        }

        public void AcquireContext()
        {
            hCryptProv = CryptAcquireContextAndSetSecPin(certificate, pinCode);
        }

        public void ReleaseContext()
        {
            CryptReleaseContextNoEx(hCryptProv);
        }

        public override string ToString()
        {
            // Shows the raw handle value, which is "0" when nothing is held.
            return hCryptProv.ToString();
        }

        private IntPtr CryptAcquireContextAndSetSecPin(X509Certificate2 certificate, string pinCode)
        {
            // The native certificate context pointer that the CryptoAPI calls below expect.
            IntPtr pCertContext = certificate.Handle;

            // Pobierz wartość właściwości CERT_KEY_PROV_INFO_PROP_ID
            int cbData = 0;

            // Size query: with a null buffer the call only writes the needed byte count into
            // cbData. The second call then fills a buffer of that size.
            if (!Crypto.CertGetCertificateContextProperty(
                                    pCertContext,
                                    Crypto.CertDataProperty.CERT_KEY_PROV_INFO_PROP_ID,
                                    IntPtr.Zero,
                                    ref cbData))
            {
                // The error code is read before logging, so no later native call can replace the
                // last-error value.
                Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
                logger.LogException(exception, "CertGetCertificateContextProperty: ");
                return IntPtr.Zero;
            }

            IntPtr providerInfoPtr = Marshal.AllocHGlobal(cbData);
            if (!Crypto.CertGetCertificateContextProperty(
                                    pCertContext,
                                    Crypto.CertDataProperty.CERT_KEY_PROV_INFO_PROP_ID,
                                    providerInfoPtr,
                                    ref cbData))
            {
                // The error is captured before FreeHGlobal, so freeing the buffer cannot change
                // the code being reported.
                Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
                Marshal.FreeHGlobal(providerInfoPtr);
                logger.LogException(exception, "CertGetCertificateContextProperty: ");
                return IntPtr.Zero;
            }

            // dwKeySpec and the container and provider names used below all come from this
            // structure.
            Crypto.CRYPT_KEY_PROV_INFO providerInfo = (Crypto.CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(providerInfoPtr, typeof(Crypto.CRYPT_KEY_PROV_INFO));
            Marshal.FreeHGlobal(providerInfoPtr);

            // Pobierz uchwyt dostawcy kryptograficznego
            IntPtr provHandle = IntPtr.Zero;

            // CRYPT_SILENT stops the provider from showing any UI, so a missing key or card fails
            // here instead of prompting.
            if (!Crypto.CryptAcquireContext(ref provHandle, providerInfo.pwszContainerName, providerInfo.pwszProvName, providerInfo.dwProvType, Crypto.CRYPT_SILENT))
            {
                Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
                logger.LogException(exception, "CryptAcquireContext: ");
                return provHandle;
            }

            // Ustaw PINCODE od karty, tam gdzie to konieczne (PP_KEYEXCHANGE_PIN i PP_SIGNATURE_PIN)
            int keySpec = providerInfo.dwKeySpec;
            // The provider reads the PIN as a null-terminated string.
            byte[] password = new ASCIIEncoding().GetBytes(pinCode + "\0");
            // The PIN goes into the parameter that matches the key's use: exchange keys take
            // PP_KEYEXCHANGE_PIN and signature keys take PP_SIGNATURE_PIN. Any other key spec
            // returns the handle with no PIN set.
            switch (keySpec)
            {
                case Crypto.CExchange:
                    if (!Crypto.CryptSetProvParam(provHandle, Crypto.PP_KEYEXCHANGE_PIN, password, 0))
                    {
                        Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
                        logger.LogException(exception, "CryptSetProvParam(Exchange): ");
                        // When the PIN is refused, the handle is released and zero is returned, so
                        // this path leaves no provider open.
                        CryptReleaseContextNoEx(provHandle);
                        provHandle = IntPtr.Zero;
                        return provHandle;
                    }
                    break;
                case Crypto.CSignature:
                    if (!Crypto.CryptSetProvParam(provHandle, Crypto.PP_SIGNATURE_PIN, password, 0))
                    {
                        Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
                        logger.LogException(exception, "CryptSetProvParam(Signature): ");
                        CryptReleaseContextNoEx(provHandle);
                        provHandle = IntPtr.Zero;
                        return provHandle;
                    }
                    break;
                default:
                    break;
            }

            return provHandle;

        }

        private void CryptReleaseContextNoEx(IntPtr provHandle)
        {
            // A zero handle, from a failed or skipped acquisition, is ignored, so release can be
            // called unconditionally.
            if (provHandle == IntPtr.Zero)
                return;
            // Release failures, whether returned or thrown, are logged and not rethrown. This lets
            // callers release inside finally blocks without masking another exception.
            try
            {
                if (!Crypto.CryptReleaseContext(provHandle, 0))
                {
                    Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
                    logger.LogException(exception, "CryptReleaseContext: ");
                }
            }
            catch (Exception)
            {
                Win32Exception exception = new Win32Exception(Marshal.GetLastWin32Error());
                logger.LogException(exception, "CryptReleaseContext: ");
            }
        }
    }

}
