/*
 * Helpers for network object ids: creating an object with a given id, re-keying a dictionary after
 * ids change, and drawing random positive ids that avoid the given key sets.
 */
using System;
using System.Collections.Generic;

namespace Gravity.DontDance {
	public static class NetworkObjectUtility {
		
		const int UniqueKeyMaxIterationCount = 10;

		public static T CreateObject<T>(int instanceID) where T : INetworkObject, new() {
			var obj = new T();	
			obj.InstanceID = instanceID;
			return obj;
		}
		
		/// <summary>フィールドのキーをすべて書き換えます。参照は維持されます。</summary>
		public static void RebuildDictionary<T>(IDictionary<int, T> dictionary) where T : INetworkObject {
			// Values are copied out first because Clear would otherwise drop them; if two objects
			// now share an InstanceID, Add throws ArgumentException and the dictionary keeps only
			// the entries added before the clash.
			var values = new List<T>(dictionary.Values);
			dictionary.Clear();
			foreach(var value in values) {
				dictionary.Add(value.InstanceID, value);
			}
		}
		/// <summary>指定した辞書とキー重複のない乱数を生成します</summary>
		public static int GenerateKey(ICollection<int> keys) {
			int id;
			int count = 0;
			do {
				if(count >= UniqueKeyMaxIterationCount) {
					throw new ApplicationException("Key generation failed");
				}
				// Masking the sign bit keeps ids in 0..int.MaxValue, so -5 becomes 2147483643; the
				// loop rejects 0, and after ten failed draws an ApplicationException is thrown.
				id = Utility.GenerateRandomInt32() & 0x7fffffff;
				count += 1;
			} while(keys.Contains(id) || id == 0);
			return id;
		}
		/// <summary>指定した辞書とキー重複のない乱数を生成します</summary>
		public static int GenerateKey(ICollection<int> keys, ICollection<int> cacheKeys) {
			int id;
			int count = 0;
			do {
				if(count >= UniqueKeyMaxIterationCount) {
					throw new ApplicationException("Key generation failed");
				}
				id = Utility.GenerateRandomInt32() & 0x7fffffff;
				count += 1;
			} while(keys.Contains(id) || cacheKeys.Contains(id) || id == 0);
			return id;
		}
		
		/// <summary>0以外の乱数を生成します</summary>
		public static int GenerateKey() {
			int id;
			int count = 0;
			do {
				if(count >= UniqueKeyMaxIterationCount) {
					throw new ApplicationException("Key generation failed");
				}
				id = Utility.GenerateRandomInt32() & 0x7fffffff;
				count += 1;
			} while(id == 0);
			return id;
		}
	}
}
