/*
 * Dialog for picking source entries. Setting InputTextStylesCode builds the condition controls and
 * the grid and turns off the grid's blank insert row. The query button sends each filled condition
 * as a name/value row and shows the returned table. The select-all and clear-all buttons refill or
 * empty the grid. The OK button has no handler here, so a derived form must fill SelectData and
 * close.
 */
namespace ZENLEREX.Win.Frm{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;
	using ZENLEREX.Win.UserControl;

	/// <summary>
	/// 单据来源参照：按条件查询来源分录，Delete 键去掉不要的行，[确定]由派生窗体处理
	/// </summary>
	public class FrmBillDataSourceConsult : Form{
		protected Button QueryButton = new Button();
		protected Button AllSelectButton = new Button();
		protected Button AllClearButton = new Button();
		protected Button OkButton = new Button();
		protected Button CancelOperationButton = new Button();
		private readonly FlowLayoutPanel InputPanel = new FlowLayoutPanel();
		private readonly FlowLayoutPanel ButtonPanel = new FlowLayoutPanel();
		private readonly Panel GridPanel = new Panel();
		private List<Control> Inputs = new List<Control>();
		private string _InputTextStylesCode = "";
		/// <summary>
		/// The table from the last successful query, kept so select-all can refill the grid from
		/// it.
		/// </summary>
		private DataTable LastQueryData;

		/// <summary>
		/// 来源分录表格的名称
		/// </summary>
		public string GridName = "Grid";
		public string ConsignGridName = "";
		public string QueryReturnTableName = "";
		public string ServerQueryOperationObjectCode = "";
		/// <summary>
		/// 用户选定的数据；未确定时为 null
		/// </summary>
		public DataSet SelectData;

		public FrmBillDataSourceConsult(){
			StartPosition = FormStartPosition.CenterParent;
			GridPanel.Dock = DockStyle.Fill;
			InputPanel.Dock = DockStyle.Top;
			InputPanel.AutoSize = true;
			ButtonPanel.Dock = DockStyle.Bottom;
			ButtonPanel.FlowDirection = FlowDirection.RightToLeft;
			ButtonPanel.Height = 34;
			QueryButton.Text = "查询";
			AllSelectButton.Text = "全选";
			AllClearButton.Text = "全清";
			OkButton.Text = "确定";
			CancelOperationButton.Text = "取消";
			ButtonPanel.Controls.AddRange(new Control[]{ CancelOperationButton, OkButton, AllClearButton, AllSelectButton, QueryButton });
			Controls.Add(GridPanel);
			Controls.Add(InputPanel);
			Controls.Add(ButtonPanel);
			QueryButton.Click += new EventHandler(QueryButton_Click);
			// Does nothing until a query has succeeded.
			AllSelectButton.Click += delegate{ if(LastQueryData != null) Grid.GridDataSource = LastQueryData; };
			AllClearButton.Click += delegate{ Grid.GridDataSource = new DataTable(); };
			CancelOperationButton.Click += delegate{ Close(); };
		}

		private GridInput Grid{
			// Looked up by name on each use, so it follows whichever grid the style created under
			// GridName.
			get{ return (GridInput)FindControl(GridName); }
		}

		/// <summary>
		/// 录入样式：设置时建立条件控件和来源分录表格
		/// </summary>
		public string InputTextStylesCode{
			get{ return _InputTextStylesCode; }
			set{
				_InputTextStylesCode = value;
				Inputs = InputStyle.CreateInputs(value, InputPanel, GridPanel);
				foreach(Control c in Inputs)
					if(c is GridInput) ((GridInput)c).ShowInsert = false;
			}
		}

		public Control FindControl(string Name){
			return CommonFunction.FindControl(this, Name);
		}

		private void QueryButton_Click(object sender, EventArgs e){
			DataTable Condition = AccessDataSet.ConditionTable();
			foreach(Control c in Inputs)
				if(c is InputControl && ((InputControl)c).Value.Trim() != "") Condition.Rows.Add(c.Name, ((InputControl)c).Value.Trim());
			DataSet resultDataSet;
			if(!AccessDataSet.Execute(ServerQueryOperationObjectCode, out resultDataSet, Condition)){
				AccessDataSet.ShowMessage(resultDataSet);
				return;
			}
			// The result table is looked up by QueryReturnTableName, so that name must match what
			// the server operation returns.
			LastQueryData = resultDataSet.Tables[QueryReturnTableName];
			Grid.GridDataSource = LastQueryData;
		}
	}
}
