/*
 * Reads and writes JSON save files encoded by an EncryptionService. The public Load and Save use
 * the Ex format: the encoded bytes followed by an HMAC of those bytes, which is checked before
 * decoding. LoadData and SaveData handle the format with no trailer, and LoadDataLegacy checks the
 * same layout as Ex using a cipher and keyed hash passed in by the caller. Every loader returns
 * default(T) instead of throwing when the file is missing, corrupt or fails the check.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Newtonsoft.Json;

namespace Gravity.DontDance {
	public static class SaveHelper {
		
		/// <summary>
		/// Loaders split the last 20 bytes off as the HMAC, so they accept only files whose saved
		/// HMAC was exactly this long.
		/// </summary>
		private const int HMAC_LENGTH = 20;
		
		public static T Load<T>(string path, EncryptionService encryptionService) {
			return LoadDataEx<T>(path, encryptionService);
		}

		public static void Save(object obj, string path, EncryptionService encryptionService, JsonConverter enumConverter) {
			SaveDataEx(obj, path, encryptionService, enumConverter);
		}
		
		public static T LoadDataLegacy<T>(string path, SymmetricAlgorithm codec, KeyedHashAlgorithm hmac) {
			try {
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {

					// A file shorter than 20 bytes gives a negative array size, which throws and
					// is caught below, so the caller gets default(T) without a log entry.
					var buf = new byte[fs.Length - HMAC_LENGTH];
					fs.Read(buf, 0, buf.Length);
					var hmacBuf = new byte[HMAC_LENGTH];
					fs.Read(hmacBuf, 0, HMAC_LENGTH);

					var actualHmac = hmac.ComputeHash(buf);

					// Comparing the Base64 forms compares the stored and computed hashes byte for
					// byte.
					var hmac1 = Convert.ToBase64String(hmacBuf);
					var hmac2 = Convert.ToBase64String(actualHmac);
					if(hmac1 != hmac2) {
						Debug.LogErrorFormat("File {0} verification failed", path);
						return default(T);
					}

					return EncryptionService.DecryptString(buf, codec).FromJson<T>();
				}
			} catch(Exception) {
				return default(T);
			}
		}

		static T LoadData<T>(string path, EncryptionService encryptionService) {
			try {
				using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
					var buf = new byte[fs.Length];
					fs.Read(buf, 0, buf.Length);
					return encryptionService.DecodeString(buf).FromJson<T>();
				}
			} catch(Exception e) {
				Debug.LogException(e);
				Debug.LogErrorFormat("File {0} corrupted", path);
				return default(T);
			}
		}
		
		static T LoadDataEx<T>(string path, EncryptionService encryptionService) {
			try {
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {

					var buf = new byte[fs.Length - HMAC_LENGTH];
					fs.Read(buf, 0, buf.Length);
					var hmacBuf = new byte[HMAC_LENGTH];
					fs.Read(hmacBuf, 0, HMAC_LENGTH);

					var actualHmac = encryptionService.GetHmac(buf);

					var hmac1 = Convert.ToBase64String(hmacBuf);
					var hmac2 = Convert.ToBase64String(actualHmac);
					if(hmac1 != hmac2) {
						Debug.LogErrorFormat("File {0} verification failed", path);
						return default(T);
					}

					return encryptionService.DecodeString(buf).FromJson<T>();
				}
			} catch(Exception e) {
				Debug.LogException(e);
				Debug.LogErrorFormat("File {0} corrupted", path);
				return default(T);
			}
		}
		
		static void SaveData(object obj, string path, EncryptionService encryptionService, JsonConverter enumConverter) {
			var json = JsonExtension.ToJson(obj, Formatting.Indented, new JsonConverter[] { enumConverter });
			var data = encryptionService.EncodeString(json);

			using(FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write)) {
				fs.Write(data, 0, data.Length);
			}
		}
		
		static void SaveDataEx(object obj, string path, EncryptionService encryptionService, JsonConverter enumConverter) {
			// Unlike SaveData, the JSON is written unindented, and the HMAC is computed over the
			// already encoded bytes, which is what LoadDataEx verifies.
			var json = JsonExtension.ToJson(obj, Formatting.None, new JsonConverter[] { enumConverter });
			var data = encryptionService.EncodeString(json);
			byte[] hmac = encryptionService.GetHmac(data);

			using(FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write)) {
				fs.Write(data, 0, data.Length);
				fs.Write(hmac, 0, hmac.Length);
			}
		}
	}
}
