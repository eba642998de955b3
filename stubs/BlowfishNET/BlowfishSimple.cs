// Stand-in for BlowfishNET.BlowfishSimple (not served by any registry), over Portable.BouncyCastle.
// Format: Base64 of an 8-byte IV followed by the Blowfish-CBC cipher text with PKCS7 padding;
// the key is the UTF-8 bytes of the key string, the plain text is UTF-8.
using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace BlowfishNET
{
    public class BlowfishSimple
    {
        private readonly byte[] key;

        public BlowfishSimple(string keyStr)
        {
            key = Encoding.UTF8.GetBytes(keyStr);
        }

        public string Decrypt(string dataStr)
        {
            byte[] data = Convert.FromBase64String(dataStr);
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new BlowfishEngine()), new Pkcs7Padding());
            cipher.Init(false, new ParametersWithIV(new KeyParameter(key), data, 0, 8));
            return Encoding.UTF8.GetString(cipher.DoFinal(data, 8, data.Length - 8));
        }
    }
}
