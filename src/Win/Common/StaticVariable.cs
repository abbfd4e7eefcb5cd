/*
 * Process-wide state: the prompt title, the operator code, the service object, and a cache of
 * ledger parameters filled on the first lookup.
 */
namespace ZENLEREX.Win.Common{
	/// <summary>
	/// 全局变量
	/// </summary>
	public class StaticVariable{
		/// <summary>
		/// 提示窗口的标题
		/// </summary>
		public static string MessageBoxTitle = "销售订单";
		/// <summary>
		/// 当前操作员代码
		/// </summary>
		public static string OperationUserCode = "";
		/// <summary>
		/// 应用服务器
		/// </summary>
		public static ZENLEREX.WebService.ZENLEREXWebService sZENLEREXWebService;
		private static System.Data.DataTable AccInformation;

		/// <summary>
		/// 取账套参数（Gy_AccInformation，只读一次）；无此参数时为空串
		/// </summary>
		public static string GetAccInformation(string Code){
			if(AccInformation == null){
				System.Data.DataSet resultDataSet;
				// A failed query returns an empty string without caching, so the next call tries
				// the server again.
				if(!AccessDataSet.Execute("Gy_AccInformation", out resultDataSet)) return "";
				AccInformation = resultDataSet.Tables["ReturnTable"];
			}
			// Linear scan on Code; the first matching row's Value is returned.
			foreach(System.Data.DataRow dr in AccInformation.Rows)
				if(dr["Code"].ToString() == Code) return dr["Value"].ToString();
			return "";
		}
	}
}
