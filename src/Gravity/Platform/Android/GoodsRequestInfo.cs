/*
 * Payment request sent to the Java side as JSON when a purchase starts.
 */
namespace Gravity.Platform.Android {
	public class GoodsRequestInfo {
		public int productId;
		public string productName;
		public int payType;
		public string productDesc;
		public int productPrice;
		public string userdata;
	}
}
