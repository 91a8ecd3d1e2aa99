using System;
using System.IO;
using System.Security.Cryptography;
using System.Security;
using System.Text;

namespace ZenriNix
{
    class Ciphers
    {
        public const string DefaultRsaPublicKey = "assets/protected/telnotec-togo-pub.pem";


        public static System.Security.SecureString BuildSecureString(string str)
        {
            SecureString ss = new SecureString();

            if (str == null) throw new ArgumentNullException("Can't secure a null String");

            foreach(char c in str) ss.AppendChar(c);
            ss.MakeReadOnly();

            return ss;
        }
        public struct TelnotecAesResult
        {
            public byte[] cipherText;
            public byte[] aesKey;
            public byte[] aesIv;
        }

        /// <summary>
        /// Returns the ciphertext together with the generated key and IV; an empty string is
        /// refused as well as null.
        /// </summary>
        public static TelnotecAesResult AesEncrypt(string plainText)
        {
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");

            byte[] encrypted;
            AesCryptoServiceProvider aesCPS = new AesCryptoServiceProvider();
            var encryptor = aesCPS.CreateEncryptor(aesCPS.Key, aesCPS.IV);

            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write)) 
                {
                    // The writer must be disposed before ms is read, so that the final padded
                    // block has been flushed into the stream.
                    using (var sw = new StreamWriter(cs))
                        sw.Write(plainText);
                    encrypted = ms.ToArray();
                }
            }
            TelnotecAesResult result;
            result.cipherText = encrypted;
            result.aesKey = aesCPS.Key;
            result.aesIv = aesCPS.IV;
            encryptor.Dispose();
            aesCPS.Dispose();
            return result;
        }

        public static byte[] PasswordHash(string passwd)
        {
            var passwdData = UTF8Encoding.UTF8.GetBytes(passwd);
            SHA256 sha256 = new SHA256Managed();
            return sha256.ComputeHash(passwdData);
        }
        /// <summary>
        /// Loads and parses the PEM file on every call; PKCS#1 v1.5 padding is used, since OAEP is
        /// off.
        /// </summary>
        public static byte[] RsaEncrypt(byte[] plainText)
        {
            RSACryptoServiceProvider RSA = DecodeX509PublicKey(PemFileToBinary(DefaultRsaPublicKey));
            return RsaEncryptWithParams(plainText, RSA, false);
        }

        public static byte[] RsaEncrypt(string plainText)
        {
            var bytes = Encoding.UTF8.GetBytes(plainText);
            RSACryptoServiceProvider    RSA = DecodeX509PublicKey(PemFileToBinary(DefaultRsaPublicKey));
            return RsaEncryptWithParams(bytes, RSA, false);
        }

        public static byte[] RsaEncryptWithParams(byte[] dataToEncrypt,
                    RSACryptoServiceProvider rsa,
                    bool doOAEPPadding)
        {
            byte[] encryptedData = rsa.Encrypt(dataToEncrypt, doOAEPPadding);
            return encryptedData;
        }

        /// <summary>
        /// Parses an ASN.1 DER SubjectPublicKeyInfo by hand and returns null for any layout it does
        /// not expect.
        /// </summary>
        public static RSACryptoServiceProvider DecodeX509PublicKey(byte[] x509key)
        {

            // encoded OID sequence for  PKCS #1 rsaEncryption szOID_RSA_RSA = "1.2.840.113549.1.1.1"
            byte[] seqOid = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
            byte[] seq = new byte[15];

            // ---------  Set up stream to read the asn.1 encoded SubjectPublicKeyInfo blob  ------
            MemoryStream mem = new MemoryStream(x509key);
            BinaryReader binr = new BinaryReader(mem);    //wrap Memory Stream with BinaryReader

            byte bt = 0;
            ushort twobytes = 0;

            try
            {
                twobytes = binr.ReadUInt16();
                // ReadUInt16 is little-endian, so 0x8130 means bytes 30 81: a SEQUENCE with a
                // one-byte length; 0x8230 has a two-byte length.
                if (twobytes == 0x8130) //data read as little endian order (actual data order for Sequence is 30 81)
                    binr.ReadByte();    //advance 1 byte
                else if (twobytes == 0x8230)
                    binr.ReadInt16();   //advance 2 bytes
                else
                    return null;

                // Read Subject Public Key Info...
                seq = binr.ReadBytes(15);
                if (!CompareBytearrays(seq, seqOid)) return null;

                // Read cipher spec.
                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8103) binr.ReadByte();    //data read as little endian order (actual data order for Bit String is 03 81)
                else if (twobytes == 0x8203) binr.ReadInt16();  //advance 2 bytes
                else return null;

                bt = binr.ReadByte();
                if (bt != 0x00) return null;        // Expect Null byte at this point.

                // Read sequence ---
                twobytes = binr.ReadUInt16();       //data read as little endian order (actual data order for Sequence is 30 81)
                if (twobytes == 0x8130) binr.ReadByte();    //advance 1 byte
                else if (twobytes == 0x8230) binr.ReadInt16();  //advance 2 bytes
                else return null;

                // Read Modulus-------
                byte lowByte = 0;
                byte highByte = 0;

                twobytes = binr.ReadUInt16();
                if (twobytes == 0x8102)     //data read as little endian order (actual data order for Integer is 02 81)
                    lowByte = binr.ReadByte();  // read next byte, which is lowbyte
                else if (twobytes == 0x8202)
                {
                    highByte = binr.ReadByte(); //read next bytes which is highbyte
                    lowByte = binr.ReadByte();  //read next bytes which is lowbyte
                }
                else return null;

                // The DER length is big-endian, so the bytes are swapped here; for example 01 01
                // gives 257.
                byte[] mlen = { lowByte, highByte, 0x00, 0x00 };        //reverse byte order since asn.1 key uses bigendian order
                int modulusLen = BitConverter.ToInt32(mlen, 0);

                byte firstByte = binr.ReadByte();
                binr.BaseStream.Seek(-1, SeekOrigin.Current);

                // DER adds a leading zero byte when the top bit is set; RSAParameters needs the
                // modulus without it.
                if (firstByte == 0x00)  //if first byte (highest order) of modulus is zero, don't include it
                {
                    binr.ReadByte();    //skip this null byte
                    modulusLen--;      //reduce modulus buffer size by 1
                }

                byte[] modulus = binr.ReadBytes(modulusLen);    //read the modulus bytes

                if (binr.ReadByte() != 0x02)            //expect an Integer for the exponent data
                    return null;
                int expBytes = binr.ReadByte();        // should only need one byte for actual exponent data (for all useful values)
                byte[] exponent = binr.ReadBytes(expBytes);

                // ------- create RSACryptoServiceProvider instance and initialize with public key -----
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSAParameters RSAKeyInfo = new RSAParameters();
                RSAKeyInfo.Modulus = modulus;
                RSAKeyInfo.Exponent = exponent;
                RSA.ImportParameters(RSAKeyInfo);

                return RSA;
            }
            catch (Exception)
            {
                return null;
            }

            finally { binr.Close(); }

        }
        public static byte[] PemFileToBinary(string PemFileName)
        {
            var pemLines = new StringBuilder();
            using (var reader = File.OpenText(PemFileName))
                while (!reader.EndOfStream)
                {
                    var thisLine = reader.ReadLine();
                    // Skips the header and footer lines that start with "--" and joins the
                    // remaining base64 text.
                    if (!thisLine.StartsWith("--")) pemLines.Append(thisLine.Trim());
                }
            byte[] asnBin = Convert.FromBase64String(pemLines.ToString());
            return asnBin;
        }

        private static bool CompareBytearrays(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            int i = 0;
            foreach (byte c in a)
            {
                if (c != b[i])
                    return false;
                i++;
            }
            return true;
        }
    }
}
