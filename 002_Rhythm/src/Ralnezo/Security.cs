/*
 * Turns strings into cipher text and back in three modes. NONE returns the input unchanged. X_OR
 * combines the UTF-8 bytes with the bytes of the "Ralnezo/public" resource and writes the result
 * as Base64 with '/' replaced by '_'. RSA encrypts with the public key parsed from that same
 * resource and decrypts with the private key of a caller-supplied RSAKey. RSAKey makes a new key
 * pair, and its pem property exports the public half in a DER structure of the same shape that
 * publicKey parses. Any other mode value gives null.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ralnezo
{
	public class Security
	{
		#region API
		public enum Mode
		{
			NONE,
			X_OR,
			RSA
		}

		public static string encrypt( Ralnezo.Security.Mode mode, string data )
		{
			if(mode == Security.Mode.NONE)
			{
				return data;
			}

			if(mode == Ralnezo.Security.Mode.X_OR)
			{
				byte[] targetByteBuffer = System.Text.Encoding.UTF8.GetBytes( data );

				byte[] key = getKeyFile();
				int len = targetByteBuffer.Length;
				int keyLen = key.Length;

				byte[] xorBuffer = new byte[len];

				for(int i=0;i<len;++i)
				{
					// The key repeats across the data. With 5 data bytes and a 3-byte key, the key
					// indices used are 0, 1, 2, 0, 1.
					xorBuffer[i] = (byte)(targetByteBuffer[i]^key[i%keyLen]) ;
				}

				// Replacing '/' with '_' keeps the output free of slashes, for example when it is
				// used as a URL path segment. decrypt reverses this before Base64 decoding.
				return System.Convert.ToBase64String( xorBuffer ).Replace("/","_");
			}

			if(mode == Ralnezo.Security.Mode.RSA)
			{
                RSACryptoServiceProvider publicRSA = Security.publicKey();
                // 117 bytes is the PKCS#1 v1.5 payload limit for a 128-byte modulus, since that
                // padding takes 11 bytes. The split counts characters, so it matches the limit in
                // bytes when the text is ASCII.
                int maxBlockSize = 117;
                List<byte> result = new List<byte>();

                int start = 0;
                while (start < data.Length)
                {
                    int iLen = data.Length - start;
                    // Example: a 250-character string is split into chunks of 117, 117 and 16, and
                    // the encrypted blocks are joined in order.
                    string splitString = data.Substring(start, (maxBlockSize > iLen ? iLen : maxBlockSize));
                    start += maxBlockSize;

                    // Passing false selects PKCS#1 v1.5 padding rather than OAEP.
                    byte[] r = publicRSA.Encrypt(System.Text.Encoding.UTF8.GetBytes(splitString), false);
                    for (int i = 0, im = r.Length; i < im; i++)
                    {
                        result.Add(r[i]);
                    }
                }

                return System.Convert.ToBase64String(result.ToArray()).Replace("/", "_");
			}


			return null;
		}

		public static string decrypt( Mode mode, byte[] data, RSAKey RSA = null )
		{
			// Decodes the bytes as UTF-8 and hands them to the string overload, which expects
			// Base64 text.
			return decrypt(mode,System.Text.Encoding.UTF8.GetString(data),RSA);
		}

		public static string decrypt( Ralnezo.Security.Mode mode, string data, RSAKey RSA = null )
		{
			if(mode == Ralnezo.Security.Mode.NONE)
			{
				return data;
			}

			if(mode == Ralnezo.Security.Mode.X_OR)
			{
				byte[] base64decoded = System.Convert.FromBase64String( data.Replace("_","/") );
				byte[] key = getKeyFile();
				int len = base64decoded.Length;
				int keyLen = key.Length;

				byte[] xorBuffer = new byte[len];

				for(int i=0;i<len;++i)
				{
					xorBuffer[i] = (byte)(base64decoded[i]^key[i%keyLen]) ;
				}

				return System.Text.Encoding.UTF8.GetString( xorBuffer );
			}

			if(mode == Ralnezo.Security.Mode.RSA)
			{
                // RSA decryption needs the private key, which only a caller-supplied RSAKey holds.
                // Without one the method logs an error and returns null.
                if (RSA == null)
                {
                    Dorbetor.Log.e("Ralnezo.Security.decrypt mode RSA. argument[2] is invalid value.");
                    return null;
                }

                RSACryptoServiceProvider privateRSA = RSA.org;

                // Each encrypted block is as long as the modulus, so 128 assumes a 128-byte key;
                // 384 bytes of input decrypt as three blocks.
                int maxBlockSize = 128;
                byte[] sorceByteBuffer = System.Convert.FromBase64String(data.Replace("_", "/"));

                string strResult = string.Empty;
                int start = 0;
                while (start < sorceByteBuffer.Length)
                {
                    int iLen = sorceByteBuffer.Length - start;
                    iLen = (maxBlockSize > iLen ? iLen : maxBlockSize);
                    byte[] sousceBlockBuffer = new byte[iLen];
                    Array.Copy(sorceByteBuffer, start, sousceBlockBuffer, 0, iLen);
                    start += maxBlockSize;

                    byte[] r = privateRSA.Decrypt(sousceBlockBuffer, false);
                    // Each block is decoded by itself, which matches encrypt, because encrypt
                    // encrypted each chunk by itself.
                    strResult += System.Text.Encoding.UTF8.GetString(r);
                }

                return strResult;
			}

			return null;
		}


		public static RSAKey createKey()
		{
			return new RSAKey();
		}
		#endregion
	
		/// <summary>
		/// Reads the PEM public key stored in the resource and takes apart its DER encoding by hand
		/// to get the modulus and exponent. It returns null if any expected tag or the SeqOID
		/// prefix does not match, or if reading throws.
		/// </summary>
		static RSACryptoServiceProvider publicKey()
		{
			string pem = System.Text.Encoding.ASCII.GetString(getKeyFile());
			 
			byte[] publickey = Convert.FromBase64String(pem.Replace("-----BEGIN PUBLIC KEY-----", string.Empty).Replace("-----END PUBLIC KEY-----", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty));
			byte[] SeqOID = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
			byte[] seq = new byte[15];
			MemoryStream ms = new MemoryStream(publickey);
			BinaryReader reader = new BinaryReader(ms);
			byte bt = 0;
			ushort twobytes = 0;
 
			try
			{
				// ReadUInt16 is little-endian, so 0x8130 matches the bytes 30 81: a SEQUENCE whose
				// length fits in one byte, which is skipped. 0x8230 means two length bytes.
				twobytes = reader.ReadUInt16();
				if (twobytes == 0x8130)
				{
					reader.ReadByte();
				}
				else if (twobytes == 0x8230)
				{
					reader.ReadInt16();				
				}
				else
				{
					return null;
				}
 
 
				seq = reader.ReadBytes(15);
				if (!CompareBytearrays(seq, SeqOID))
				{
					return null;
				}
 
				// Bytes 03 81 or 03 82 open the BIT STRING that wraps the key; the length bytes
				// that follow are skipped.
				twobytes = reader.ReadUInt16();
				if (twobytes == 0x8103)
				{
					reader.ReadByte();    //advance 1 byte
				}
				else if (twobytes == 0x8203)
				{
					reader.ReadInt16();   //advance 2 bytes
				}
				else
				{
					return null;
				}
 
				bt = reader.ReadByte();
				if (bt != 0x00)     //expect null byte next
				{
					return null;
				}
 
				twobytes = reader.ReadUInt16();
				if (twobytes == 0x8130)
				{
					reader.ReadByte();
				}
				else if (twobytes == 0x8230)
				{
					reader.ReadInt16();
				}
				else
				{
					return null;
				}
 
				twobytes = reader.ReadUInt16();
				byte lowbyte = 0x00;
				byte highbyte = 0x00;
 
				// For an INTEGER tag 02, one length byte fills only lowbyte, while two length
				// bytes fill highbyte and then lowbyte. Example: 02 82 01 01 gives modsize 257.
				if (twobytes == 0x8102)
				{
					lowbyte = reader.ReadByte();
				}
				else if (twobytes == 0x8202)
				{
					highbyte = reader.ReadByte();
					lowbyte = reader.ReadByte();
				}
				else
				{
					return null;
				}
				byte[] modint = { lowbyte, highbyte, 0x00, 0x00 };   //reverse byte order since asn.1 key uses big endian order
				int modsize = BitConverter.ToInt32(modint, 0);
 
				byte firstbyte = reader.ReadByte();
				reader.BaseStream.Seek(-1, SeekOrigin.Current);
				// DER puts a leading 0x00 before a modulus whose top bit is set; it is dropped
				// here, so a modsize of 257 reads 256 bytes.
				if (firstbyte == 0x00)
				{  
					reader.ReadByte();    //skip this null byte
					modsize -= 1;   //reduce modulus buffer size by 1
				}
 
				byte[] modulus = reader.ReadBytes(modsize);   //read the modulus bytes
 
				if (reader.ReadByte() != 0x02)     //expect an Integer for the exponent data
				{
					return null;
				}
				int expbytes = (int)reader.ReadByte();     // should only need 1 byte for the exponent
				byte[] exponent = reader.ReadBytes(expbytes);
 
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
			finally { reader.Close(); }
		}

		/// <summary>
		/// Compares the arrays byte by byte; it returns false as soon as the lengths differ or any
		/// byte differs.
		/// </summary>
		private static bool CompareBytearrays(byte[] a, byte[] b)
		{
			if (a.Length != b.Length)
				return false;
 
			int i=0;
			foreach(byte c in a)
			{
				if (c != b[i])
				{
					return false;
				}
				i++;
			}
			return true;
		}
 
		/// <summary>
		/// Loads the same resource on every call. X_OR uses its raw bytes as the key, and publicKey
		/// parses them as PEM text.
		/// </summary>
		private static byte[] getKeyFile()
		{
            return (Resources.Load("Ralnezo/public") as TextAsset).bytes;
		}

		/// <summary>
		/// Prepends a DER long-form length for the list's current contents. It always uses 0x81 for
		/// counts up to 255, even below 128. Example: a count of 300 gives 82 01 2C.
		/// </summary>
		private static void CalculateAndAppendLength(ref List<byte> arrBinaryData)
		{
			int nLenSize = arrBinaryData.Count;
			if (nLenSize <= 0xff)
			{
				arrBinaryData.Insert(0, Convert.ToByte(nLenSize));
				arrBinaryData.Insert(0, Convert.ToByte(0x81));
			}
			else
			{
				arrBinaryData.Insert(0, Convert.ToByte(nLenSize % 0x0100));
				arrBinaryData.Insert(0, Convert.ToByte(nLenSize / 0x0100));
				arrBinaryData.Insert(0, Convert.ToByte(0x82));
			}
		}

		/// <summary>
		/// Owns a new RSACryptoServiceProvider, whose key pair is made when the object is created.
		/// org gives the provider itself for decryption, and pem exports only the public modulus
		/// and exponent.
		/// </summary>
		public class RSAKey
		{
			RSACryptoServiceProvider _inner = new RSACryptoServiceProvider();

			public string pem
			{
				get
				{
					// The structure is built from the inside out: each Insert at index 0 puts a
					// tag or length in front of what is already there.
					byte[] SeqOID = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };

					List<byte> innerContent = new List<byte>();
					RSAParameters rsaInfo = _inner.ExportParameters(true);
					innerContent.AddRange(rsaInfo.Exponent);
					innerContent.Insert(0, (byte)rsaInfo.Exponent.Length);
					innerContent.Insert(0, (byte)0x02);
					innerContent.InsertRange(0, rsaInfo.Modulus);
					innerContent.Insert(0, (byte)0x00);

					int nLen = rsaInfo.Modulus.Length + 1;
					if (nLen > 0xff)
					{
						byte lowbyte = (byte)(nLen % 0x100);
						byte highbyte = (byte)(nLen / 0x100);		//高位

						innerContent.Insert(0, lowbyte);
						innerContent.Insert(0, highbyte);
						innerContent.Add(0x82);
					}
					else
					{
						// Example: a 128-byte modulus plus the leading zero gives nLen 129,
						// written as 81 81.
						innerContent.Insert(0, (byte)(nLen % 0x100));
						innerContent.Insert(0, (byte)0x81);			//0x81 后面表示1个字节 0x82 后面表示两个字节
					}

					innerContent.Insert(0, (byte)0x02);
					CalculateAndAppendLength(ref innerContent);	//计算innercontent的长度
					innerContent.Insert(0, (byte)0x30);			//Full Length
					// The 0x00 in front of the sequence is the unused-bits byte of the BIT STRING
					// being built around it.
					innerContent.Insert(0, (byte)0x00);

					CalculateAndAppendLength(ref innerContent);	//计算innercontent的长度
					innerContent.Insert(0, (byte)0x03);

					innerContent.InsertRange(0, SeqOID);		//公钥序列

					CalculateAndAppendLength(ref innerContent);	//计算innercontent的长度
					innerContent.Insert(0, (byte)0x30);

					string pem = "-----BEGIN PUBLIC KEY-----";
					string b64 = Convert.ToBase64String(innerContent.ToArray());
					// Breaks the Base64 text into lines of 64 characters. At i = 0 this also puts
					// the newline after the BEGIN line.
					for (int i = 0; i < b64.Length; i++)
					{
						if (i % 64 == 0)
						{
							pem += '\n';
						}

						pem += b64[i];
					}
					pem += '\n' + "-----END PUBLIC KEY-----" + '\n';
					// The PEM text itself is Base64-encoded again, with '/' changed to '_', so it
					// can be carried as one token.
					return Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(pem)).Replace("/", "_");
				}
			}

			public RSACryptoServiceProvider org
			{
				get { return _inner; }
			}
		}
	}
}
