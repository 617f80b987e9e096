/*
 * Reversibly scrambles strings. Encode turns UTF-8 text into Base64 after XOR-ing each byte with
 * the repeating key and with the previous output byte, and Decode undoes both steps. Both methods
 * must use the same key string, or Decode returns garbled text.
 */
using UnityEngine;
using System;
using System.Text;

namespace GalroVo {
	public  class ElneZa
	{
	public ElneZa()
	{

	}

        public static string Encode( string param )
        {
			string key = "ENCODE_KEY_PLACEHOLDER";
            byte[] bin = Encoding.GetEncoding("UTF-8").GetBytes(param);
			byte[] bKey = Encoding.GetEncoding("UTF-8").GetBytes(key);
            byte cur = 0;
            byte prev = 0;
            int lKey = bKey.Length;
            byte[] encBinary = new byte[bin.Length];

            for (int i = 0; i < bin.Length; i++)
            {
                // Each output byte also mixes in the previous output byte, which is zero for the
                // first, so changing one input byte alters every later output byte.
                cur = Convert.ToByte((int)bin[i] ^ (int)bKey[i % lKey] ^ (int)prev);
                prev = cur;
                encBinary[i] = cur;
            }
            return Convert.ToBase64String(encBinary);
        }

        public static string Decode( string param )
        {
			string key = "ENCODE_KEY_PLACEHOLDER";
			byte[] binBase64 = Convert.FromBase64String(param);
			byte[] bKey = Encoding.GetEncoding("UTF-8").GetBytes(key);
            byte cur = 0;
            byte prev = 0;
            int lKey = bKey.Length;
            byte[] encBinary = new byte[binBase64.Length];

            for (int i = 0; i < binBase64.Length; i++)
            {
                cur = Convert.ToByte((int)binBase64[i] ^ (int)bKey[i % lKey] ^ (int)prev);
                // Feeds back the incoming encoded byte, not the decoded one, which mirrors the
                // chaining that Encode used.
                prev = Convert.ToByte((int)binBase64[i]);
                encBinary[i] = cur;
            }
            return Encoding.GetEncoding("UTF-8").GetString(encBinary);
        }
    }
}
