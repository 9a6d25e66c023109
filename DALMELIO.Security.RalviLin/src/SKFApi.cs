/*
 * Binds the native SKFAPI USB key library through P/Invoke and defines the two ECC blob layouts
 * that its encrypt and decrypt calls exchange, with helpers that copy such structs to and from raw
 * bytes. Handles pass from call to call: the device handle from SKF_ConnectDev opens applications,
 * the application handle opens containers and verifies the PIN, and the container handle exports
 * keys and certificates and decrypts. Every import returns a uint status code, which callers must
 * check themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALMELIO.Security.RalviLin
{
    /// <summary>
    /// SKF（GM/T 0016）USB Key 接口，由 USB Key 驱动库 SKFAPI 提供
    /// </summary>
    public class SKFApi
    {
        /// <summary>
        /// Library name shared by every DllImport below; the runtime resolves the actual file, such
        /// as SKFAPI.dll on Windows.
        /// </summary>
        private const string SKF = "SKFAPI";

        /// <summary>
        /// ECC公钥：坐标各64字节，有效值在后32字节
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Struct_ECCPUBLICKEYBLOB
        {
            public uint BitLen;
            /// <summary>
            /// ByValArray embeds each coordinate inline at a fixed 64 bytes, so the managed array
            /// must have exactly that length when the struct is marshalled out, or marshalling
            /// throws.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] XCoordinate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] YCoordinate;
        }

        /// <summary>
        /// ECC密文
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Struct_ECCCIPHERBLOB
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] XCoordinate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] YCoordinate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] HASH;
            /// <summary>
            /// CipherLen is a separate count; Cipher below is always marshalled as a fixed 256-byte
            /// inline array, whatever this field holds.
            /// </summary>
            public uint CipherLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] Cipher;
        }

        /// <summary>
        /// szNameList and pulSize form an in/out pair: pulSize gives the buffer size and receives
        /// the length the library reports, and the names come back as ANSI bytes.
        /// </summary>
        [DllImport(SKF)]
        public static extern uint SKF_EnumDev(bool bPresent, byte[] szNameList, ref uint pulSize);

        /// <summary>
        /// string arguments marshal as ANSI, which is the DllImport default.
        /// </summary>
        [DllImport(SKF)]
        public static extern uint SKF_ConnectDev(string szName, ref uint phDev);

        [DllImport(SKF)]
        public static extern uint SKF_EnumApplication(uint hDev, byte[] szAppName, ref uint pulSize);

        [DllImport(SKF)]
        public static extern uint SKF_OpenApplication(uint hDev, string szAppName, ref uint phApplication);

        [DllImport(SKF)]
        public static extern uint SKF_EnumContainer(uint hApplication, byte[] szContainerName, ref uint pulSize);

        [DllImport(SKF)]
        public static extern uint SKF_OpenContainer(uint hApplication, string szContainerName, ref uint phContainer);

        /// <summary>
        /// The PIN is passed through a StringBuilder; pulRetryCount is written by the library.
        /// </summary>
        [DllImport(SKF)]
        public static extern uint SKF_VerifyPIN(uint hApplication, uint ulPINType, StringBuilder szPIN, ref uint pulRetryCount);

        [DllImport(SKF)]
        public static extern uint SKF_ExportPublicKey(uint hContainer, bool bSignFlag, byte[] pbBlob, ref uint pulBlobLen);

        [DllImport(SKF)]
        public static extern uint SKF_ExportCertificate(uint hContainer, bool bSignFlag, byte[] pbCert, ref uint pulCertLen);

        /// <summary>
        /// Encrypts under a public key that the caller supplies, which is why it takes the device
        /// handle rather than a container.
        /// </summary>
        [DllImport(SKF)]
        public static extern uint SKF_ExtECCEncrypt(uint hDev, ref Struct_ECCPUBLICKEYBLOB pECCPubKeyBlob, byte[] pbPlainText, uint ulPlainTextLen, ref Struct_ECCCIPHERBLOB pCipherText);

        [DllImport(SKF)]
        public static extern uint SKF_ECCPrvKeyDecryptEx(uint hContainer, bool bSignFlag, ref Struct_ECCCIPHERBLOB pCipherText, byte[] pbPlainText, ref uint pulPlainTextLen);

        /// <summary>
        /// 字节数组转结构体
        /// </summary>
        public static object BytesToStruct(byte[] bytes, Type type)
        {
            // Size comes from the marshalled layout, not from the input: 132 bytes for
            // Struct_ECCPUBLICKEYBLOB (4 + 64 + 64) and 420 for Struct_ECCCIPHERBLOB (64 + 64 + 32
            // + 4 + 256).
            int size = Marshal.SizeOf(type);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // A zeroed buffer of exactly size bytes pads short input and truncates long input,
                // so Marshal.Copy never reads past either array; for example, a 100-byte key blob
                // leaves its last 32 bytes zero.
                byte[] data = new byte[size];
                Array.Copy(bytes, data, Math.Min(size, bytes.Length));
                Marshal.Copy(data, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                // PtrToStructure has already copied the contents into managed arrays, so the
                // unmanaged buffer is released in finally, whether the copy succeeded or threw.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// 结构体转字节数组
        /// </summary>
        public static byte[] StructToBytes(object structure)
        {
            // structure must be a boxed instance of a layout struct like the two above; an
            // embedded array of the wrong length makes StructureToPtr throw.
            int size = Marshal.SizeOf(structure);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // false because the freshly allocated buffer holds no earlier structure whose
                // fields would need releasing.
                Marshal.StructureToPtr(structure, buffer, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
