/*
 * Entry point: it reads the operator code and the data file from the app settings, builds the
 * shared service object and then runs the order list form.
 */
namespace ZENLEREX.Client.Xs{
	using System;
	using System.Configuration;
	using System.Windows.Forms;

	/// <summary>
	/// 程序入口：操作员与数据文件取自 App.config（本程序没有登录窗体）
	/// </summary>
	public class Program{
		[STAThread]
		public static void Main(){
			string dataFile = ConfigurationManager.AppSettings["DataFile"];
			// If the DataFile setting is missing or empty, the default file is used, resolved
			// against the application's base directory.
			if(string.IsNullOrEmpty(dataFile)) dataFile = "ZENLEREXData.xml";
			ZENLEREX.Win.Common.StaticVariable.OperationUserCode = ConfigurationManager.AppSettings["OperationUserCode"];
			// This must be set before the first form runs, because every server call goes through
			// this static service object.
			ZENLEREX.Win.Common.StaticVariable.sZENLEREXWebService = new ZENLEREX.WebService.ZENLEREXWebService(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile));
			Application.Run(new Xs_OrderList());
		}
	}
}
