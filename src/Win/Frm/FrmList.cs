/*
 * Base list form. The style code puts text controls into TitleBar and columns into gridQuery1.
 * QueryOperation sends the tables of QueryCondition and fills the grid from the named result
 * table. UpdateBrowseRowQueryCondition turns the current grid row into a one-row condition for
 * opening that record.
 */
namespace ZENLEREX.Win.Frm{
	using System;
	using System.Data;
	using System.Linq;
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;
	using ZENLEREX.Win.UserControl;

	/// <summary>
	/// 列表窗体：TitleBar 放样式的文本控件，gridQuery1 显示查询结果
	/// </summary>
	public class FrmList : Form{
		protected ToolBar toolBarBase = new ToolBar();
		protected ImageList imageListBase = new ImageList();
		protected FlowLayoutPanel TitleBar = new FlowLayoutPanel();
		protected GridQuery gridQuery1 = new GridQuery();
		private string _InputControlsStylesCode = "";

		/// <summary>
		/// 当前行查询条件所取的列
		/// </summary>
		public string BrowseQueryConditionColmnsCode = "";
		/// <summary>
		/// 当前行的查询条件：BrowseQueryConditionColmnsCode 与其值一行
		/// </summary>
		public DataTable BrowseRowQueryCondition = new DataTable("QueryCondition");
		/// <summary>
		/// 查询条件
		/// </summary>
		public DataSet QueryCondition;
		/// <summary>
		/// 查询结果
		/// </summary>
		public DataTable QueryReturnTable;
		public string QueryReturnTableName = "";
		public string ServerQueryOperationObjectCode = "";

		public FrmList(){
			KeyPreview = true;
			gridQuery1.Dock = DockStyle.Fill;
			TitleBar.Dock = DockStyle.Top;
			TitleBar.AutoSize = true;
			toolBarBase.ImageList = imageListBase;
			toolBarBase.Appearance = ToolBarAppearance.Flat;
			toolBarBase.TextAlign = ToolBarTextAlign.Right;
			Controls.Add(gridQuery1);
			Controls.Add(TitleBar);
			Controls.Add(toolBarBase);
		}

		/// <summary>
		/// 录入样式：设置时在 TitleBar 建立文本控件，并给 gridQuery1 加列
		/// </summary>
		public string InputControlsStylesCode{
			get{ return _InputControlsStylesCode; }
			set{
				_InputControlsStylesCode = value;
				// The returned list is not kept, so the form does not track these controls. The
				// form itself is passed as the grid's parent.
				InputStyle.CreateInputs(value, TitleBar, this);
				InputStyle.AddColumns(gridQuery1, value);
			}
		}

		/// <summary>
		/// 按当前行重建 BrowseRowQueryCondition
		/// </summary>
		public void UpdateBrowseRowQueryCondition(){
			object v = gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode];
			// The value comes from the current row's BrowseQueryConditionColmnsCode column. An
			// empty cell becomes an empty string, so the condition row is always built.
			BrowseRowQueryCondition = AccessDataSet.ConditionTable(BrowseQueryConditionColmnsCode, v == null ? "" : v.ToString());
		}

		/// <summary>
		/// 按 QueryCondition 查询并显示结果
		/// </summary>
		public void QueryOperation(){
			DataSet resultDataSet;
			// QueryCondition must be assigned before this call; its tables are sent as they are.
			// On failure the grid and QueryReturnTable keep their previous contents.
			if(!AccessDataSet.Execute(ServerQueryOperationObjectCode, out resultDataSet, QueryCondition.Tables.Cast<DataTable>().ToArray())){
				AccessDataSet.ShowMessage(resultDataSet);
				return;
			}
			QueryReturnTable = resultDataSet.Tables[QueryReturnTableName];
			InputStyle.Fill(gridQuery1, QueryReturnTable);
		}
	}
}
