using System;
using System.Runtime.InteropServices;

namespace quabeRia.Model
{
    /// <summary>
    /// Declarations of the Windows CryptoAPI (crypt32, advapi32) used to sign with a smart card.
    /// </summary>
    internal static class Crypto
    {
        /// <summary>
        /// MY_ENCODING_TYPE combines both encodings because the signing call takes one value that
        /// covers the message and certificate encoding.
        /// </summary>
        public const int X509_ASN_ENCODING = 0x00000001;
        public const int PKCS_7_ASN_ENCODING = 0x00010000;
        public const int MY_ENCODING_TYPE = PKCS_7_ASN_ENCODING | X509_ASN_ENCODING;

        /// <summary>
        /// With this flag the provider must not show any UI. The PIN is supplied beforehand through
        /// CryptSetProvParam instead.
        /// </summary>
        public const int CRYPT_SILENT = 0x40;

        /// <summary>
        /// Key specifications (AT_KEYEXCHANGE, AT_SIGNATURE).
        /// </summary>
        public const int CExchange = 1;
        /// <summary>
        /// These values are compared with dwKeySpec from the certificate's provider info to decide
        /// which PIN parameter to set.
        /// </summary>
        public const int CSignature = 2;

        /// <summary>
        /// Parameter ids for CryptSetProvParam. Each one sets the PIN for the matching key,
        /// exchange or signature.
        /// </summary>
        public const int PP_KEYEXCHANGE_PIN = 32;
        public const int PP_SIGNATURE_PIN = 33;

        /// <summary>
        /// Object identifiers of the SHA-1 and SHA-256 hash algorithms, passed as ANSI strings in
        /// CRYPT_ALGORITHM_IDENTIFIER.
        /// </summary>
        public const string oidSHA1 = "1.3.14.3.2.26";
        public const string oidSHA256 = "2.16.840.1.101.3.4.2.1";

        public enum CertDataProperty
        {
            CERT_KEY_PROV_INFO_PROP_ID = 2
        }

        /// <summary>
        /// Field order and types must match the native structure exactly. Unicode is used because
        /// the container and provider names are wide strings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CRYPT_KEY_PROV_INFO
        {
            public string pwszContainerName;
            public string pwszProvName;
            public int dwProvType;
            public int dwFlags;
            public int cProvParam;
            public IntPtr rgProvParam;
            public int dwKeySpec;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_INTEGER_BLOB
        {
            public int cbData;
            public IntPtr pbData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_ALGORITHM_IDENTIFIER
        {
            /// <summary>
            /// The native field is a narrow string, so it is marshalled as LPStr and not with the
            /// default setting.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string pszObjId;
            public CRYPT_INTEGER_BLOB Parameters;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_SIGN_MESSAGE_PARA
        {
            /// <summary>
            /// cbSize must be set to Marshal.SizeOf of this structure before the call.
            /// </summary>
            public int cbSize;
            public int dwMsgEncodingType;
            public IntPtr pSigningCert;
            public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
            public IntPtr pvHashAuxInfo;
            public int cMsgCert;
            public IntPtr rgpMsgCert;
            public int cMsgCrl;
            public IntPtr rgpMsgCrl;
            public int cAuthAttr;
            public IntPtr rgAuthAttr;
            public int cUnauthAttr;
            public IntPtr rgUnauthAttr;
            public int dwFlags;
            public int dwInnerContentType;
        }

        /// <summary>
        /// Passing null for pbSignedBlob only returns the required size in pcbSignedBlob. A second
        /// call then fills the buffer.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSignMessage(ref CRYPT_SIGN_MESSAGE_PARA pSignPara, [MarshalAs(UnmanagedType.Bool)] bool fDetachedSignature,
            int cToBeSigned, IntPtr[] rgpbToBeSigned, int[] rgcbToBeSigned, byte[] pbSignedBlob, ref int pcbSignedBlob);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CertGetCertificateContextProperty(IntPtr pCertContext, CertDataProperty dwPropId, IntPtr pvData, ref int pcbData);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptAcquireContext(ref IntPtr hProv, string pszContainer, string pszProvider, int dwProvType, int dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptSetProvParam(IntPtr hProv, int dwParam, byte[] pbData, int dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CryptReleaseContext(IntPtr hProv, int dwFlags);
    }
}
