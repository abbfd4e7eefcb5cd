/*
 * Packs tables into a DataSet named after the operation code, passes it to the shared service, and
 * shows the first message from the Exception table on failure.
 */
namespace ZENLEREX.Win.Common{
	using System.Data;

	/// <summary>
	/// 与应用服务器交换的数据集
	/// </summary>
	public class AccessDataSet{
		/// <summary>
		/// 取得发往服务器的数据集：数据集名即操作代码
		/// </summary>
		public DataSet CreatInDataSet(string OperationCode){
			return new DataSet(OperationCode);
		}

		/// <summary>
		/// 条件表 QueryCondition：每对名称、值一行
		/// </summary>
		internal static DataTable ConditionTable(params string[] NameValues){
			DataTable Condition = new DataTable("QueryCondition");
			Condition.Columns.Add("Name");
			Condition.Columns.Add("Value");
			// Arguments are read as name/value pairs, and a trailing unpaired name is ignored.
			// With no arguments the table is empty and callers add rows themselves.
			for(int i = 0; i + 1 < NameValues.Length; i += 2) Condition.Rows.Add(NameValues[i], NameValues[i + 1]);
			return Condition;
		}

		/// <summary>
		/// 把各表（的副本）发往服务器执行操作
		/// </summary>
		internal static bool Execute(string OperationCode, out DataSet resultDataSet, params DataTable[] Tables){
			DataSet DataSetForServer = new DataSet(OperationCode);
			// Tables are copied because a DataTable can belong to only one DataSet. This keeps the
			// callers' own tables free to stay where they are.
			foreach(DataTable t in Tables) DataSetForServer.Tables.Add(t.Copy());
			resultDataSet = new DataSet();
			return StaticVariable.sZENLEREXWebService.Execute(DataSetForServer, ref resultDataSet);
		}

		/// <summary>
		/// 提示服务器返回的出错信息
		/// </summary>
		internal static void ShowMessage(DataSet resultDataSet){
			// Reads the first row of the returned Exception table, so it is meant for results of a
			// failed Execute.
			MessageWindow.Show(resultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
}
