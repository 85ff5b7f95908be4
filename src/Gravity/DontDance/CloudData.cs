/*
 * Defines the data shapes for cloud sync: a full document (version, hash, data string) and a patch
 * (source and target versions, hash, diff string). Each kind is grouped per document type (player,
 * inventory, state, version) in a package.
 */
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 云端文档数据格式
	/// 特点：所有原始类型字段&在一个包内
	/// </summary>
	public class CloudDocument
	{
		public int docVersion;

		public string hash;

		public string data;
	}

	/// <summary>
	/// 云端补丁数据格式
	/// 特点：由源版本+目标版本+补丁字符串+哈希校验码构成
	/// </summary>
	public class CloudPatch
	{
		public int sourceDocVersion;

		public int targetDocVersion;

		public string hash;

		public string diff;
	}

	/// <summary>
	/// 云端文档数据包
	/// 特点：以文档类型分类文档
	/// </summary>
	public class CloudDocumentPackage
	{
		public CloudDocument player;

		public CloudDocument inventory;

		public CloudDocument state;

		public CloudDocument version;

		/// <summary>
		/// Every slot starts as an empty document rather than null, so callers can write fields
		/// right after construction.
		/// </summary>
		public CloudDocumentPackage()
		{
			this.player = new CloudDocument();
			this.inventory = new CloudDocument();
			this.state = new CloudDocument();
			this.version = new CloudDocument();
		}
	}

	/// <summary>
	/// 云端补丁数据包
	/// 特点：每个Cloud文档类型都会对应一个补丁
	/// </summary>
	public class CloudPatchPackage
	{
		public CloudPatch player;

		public CloudPatch inventory;

		public CloudPatch state;

		public CloudPatch version;

		/// <summary>
		/// Likewise every slot starts as an empty patch instead of null.
		/// </summary>
		public CloudPatchPackage()
		{
			this.player = new CloudPatch();
			this.inventory = new CloudPatch();
			this.state = new CloudPatch();
			this.version = new CloudPatch();
		}
	}
}
