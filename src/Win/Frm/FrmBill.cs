/*
 * Base form for editing one bill. Setting InputTextStylesCode builds the header controls and the
 * detail grid into Inputs, and OperationState then switches them between editable and read-only.
 * QueryCondition names the current bill and is what the query and delete calls send. Save, delete
 * and the first, previous, next and last moves repoint it using the rows of QueryData. GetBillData
 * and BillBrowseData move values between the controls and a DataSet holding MainTable and
 * DetailTable.
 */
namespace ZENLEREX.Win.Frm{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;
	using ZENLEREX.Win.UserControl;

	/// <summary>
	/// 单据窗体：表头控件和明细表格按录入样式建立；OperationState 0 新增、1 编辑、2 浏览
	/// </summary>
	public class FrmBill : Form{
		protected ToolBar toolBarBase = new ToolBar();
		protected ImageList imageListBase = new ImageList();
		private readonly FlowLayoutPanel HeadPanel = new FlowLayoutPanel();
		private readonly Panel GridPanel = new Panel();
		/// <summary>
		/// Holds the controls created from the input style. Code here treats each entry as either
		/// an InputControl or a GridInput.
		/// </summary>
		private List<Control> Inputs = new List<Control>();
		private string _InputTextStylesCode = "";
		private int _OperationState = 2;

		public event GridInput.RowChangeEventHandler InputGridCellEditChange;
		public event EventHandler InputTextTextChangedLeave;
		public event EventHandler OperationStateChange;

		public FrmBill(){
			KeyPreview = true;
			GridPanel.Dock = DockStyle.Fill;
			HeadPanel.Dock = DockStyle.Top;
			HeadPanel.AutoSize = true;
			toolBarBase.ImageList = imageListBase;
			toolBarBase.Appearance = ToolBarAppearance.Flat;
			toolBarBase.TextAlign = ToolBarTextAlign.Right;
			Controls.Add(GridPanel);
			Controls.Add(HeadPanel);
			Controls.Add(toolBarBase);
		}

		public string BillCodeObjectCode{ get; set; }
		public string BillIdNumberCode{ get; set; }
		public string BillIDObjectCode{ get; set; }
		public string CheckObjectCode{ get; set; }
		public string GetKyYearPeriodDateObjectCode{ get; set; }
		public string QueryConditionObjectCode{ get; set; }
		public string ServerAbandonCheckOperationObjectCode{ get; set; }
		public string ServerCheckOperationObjectCode{ get; set; }
		public string ServerDelOperationObjectCode{ get; set; }
		public string ServerInsertOperationObjectCode{ get; set; }
		public string ServerQueryOperationObjectCode{ get; set; }
		public string ServerUpdateOperationObjectCode{ get; set; }
		/// <summary>
		/// 明细表格的名称
		/// </summary>
		public string GridInputName = "Grid";
		/// <summary>
		/// 表头数据表的名称
		/// </summary>
		public string MainTableName = "MainTable";
		/// <summary>
		/// 是否复制当前单据来新增
		/// </summary>
		public bool Copy;
		/// <summary>
		/// 当前单据的条件：QueryConditionObjectCode 与单据id一行
		/// </summary>
		public DataTable QueryCondition;
		/// <summary>
		/// 列表窗体的查询结果，供首张、上张、下张、末张
		/// </summary>
		public DataTable QueryData;

		/// <summary>
		/// 录入样式：设置时建立表头控件和明细表格
		/// </summary>
		public string InputTextStylesCode{
			get{ return _InputTextStylesCode; }
			set{
				_InputTextStylesCode = value;
				Inputs = InputStyle.CreateInputs(value, HeadPanel, GridPanel);
				foreach(Control c in Inputs){
					// Forwards the child control events through this form's own events, so derived
					// forms subscribe once regardless of which controls the style created.
					if(c is MyInputText) ((MyInputText)c).TextChangedLeave += delegate(object s, EventArgs e){ if(InputTextTextChangedLeave != null) InputTextTextChangedLeave(s, e); };
					if(c is GridInput) ((GridInput)c).CellEditChange += delegate(object s, GridInput.RowChangeEventArgs e){ if(InputGridCellEditChange != null) InputGridCellEditChange(s, e); };
				}
				// Newly built controls take on the current state at once, so they are read-only
				// while browsing.
				SetEditable(_OperationState != 2);
			}
		}

		/// <summary>
		/// 单据状态：改变时新增先重置录入、浏览置为只读，再引发 OperationStateChange
		/// </summary>
		public int OperationState{
			get{ return _OperationState; }
			set{
				// Setting the same value does nothing and raises no event.
				if(_OperationState == value) return;
				_OperationState = value;
				// New mode (0) clears the inputs before they become editable. Modes 0 and 1 are
				// editable and 2 is read-only.
				if(value == 0) BillInputControlResume();
				SetEditable(value != 2);
				if(OperationStateChange != null) OperationStateChange(this, EventArgs.Empty);
			}
		}

		private void SetEditable(bool Editable){
			foreach(Control c in Inputs){
				if(c is InputControl) ((InputControl)c).Editable = Editable;
				else ((GridInput)c).AllowEditing = Editable;
			}
		}

		public Control FindControl(string Name){
			return CommonFunction.FindControl(this, Name);
		}

		private bool Execute(string OperationCode, DataTable Condition, out DataSet resultDataSet){
			// A null condition returns false with a null result, and nothing is sent.
			if(Condition == null){
				resultDataSet = null;
				return false;
			}
			return AccessDataSet.Execute(OperationCode, out resultDataSet, Condition);
		}

		/// <summary>
		/// 按 QueryCondition 查询单据
		/// </summary>
		public bool QueryOperation(string OperationCode, out DataSet resultDataSet){
			return Execute(OperationCode, QueryCondition, out resultDataSet);
		}

		/// <summary>
		/// 保存单据；成功后 QueryCondition 指向所存单据
		/// </summary>
		public bool SaveOperation(string OperationCode, DataSet BillData, out DataSet resultDataSet){
			if(!AccessDataSet.Execute(OperationCode, out resultDataSet, BillData.Tables.Cast<DataTable>().ToArray())) return false;
			// The next query is pointed at the saved bill using the text of the bill id control,
			// so that control must hold the id when saving.
			QueryCondition = AccessDataSet.ConditionTable(QueryConditionObjectCode, FindControl(BillIDObjectCode).Text);
			return true;
		}

		/// <summary>
		/// 删除单据；成功后该行移出 QueryData，QueryCondition 移到下一张，否则上一张，否则为 null
		/// </summary>
		public bool DeleteOperation(string OperationCode, out DataSet resultDataSet){
			if(!Execute(OperationCode, QueryCondition, out resultDataSet)) return false;
			// The index is taken before the row is removed. Example with rows A, B, C: deleting B
			// moves to C, and deleting C moves to B. Deleting the only row, or a bill not in
			// QueryData, leaves QueryCondition null.
			int i = DataIndex();
			if(i >= 0) QueryData.Rows.RemoveAt(i);
			if(i >= 0 && i < QueryData.Rows.Count) PointAt(i);
			else if(i > 0) PointAt(i - 1);
			else QueryCondition = null;
			return true;
		}

		/// <summary>
		/// 审核类操作：发送给定的条件表
		/// </summary>
		public bool CheckOperation(string OperationCode, DataTable Condition, out DataSet resultDataSet){
			return Execute(OperationCode, Condition, out resultDataSet);
		}

		/// <summary>
		/// 公用的服务器操作：发送给定的表
		/// </summary>
		public bool PublicServerOperation(string OperationCode, DataTable Condition, out DataSet resultDataSet){
			return Execute(OperationCode, Condition, out resultDataSet);
		}

		/// <summary>
		/// 按公司、单据类型和日期取新的单据id和编号（后两个参数没有服务器规则使用）
		/// </summary>
		public bool GetBillIdCode(string CompanyID, string BillIdNumberCode, string BillDate, string CodeAppend, bool Reserve, out string BillID, out string BillCode){
			BillID = "";
			BillCode = "";
			DataSet resultDataSet;
			// Only the company, bill type and date go to the server. On failure the message is
			// shown and both outputs stay empty strings.
			if(!AccessDataSet.Execute("Gy_GetBillIdCode", out resultDataSet, AccessDataSet.ConditionTable("CompanyID", CompanyID, "BillIdNumberCode", BillIdNumberCode, "BillDate", BillDate))){
				AccessDataSet.ShowMessage(resultDataSet);
				return false;
			}
			BillID = resultDataSet.Tables["ReturnTable"].Rows[0]["BillID"].ToString();
			BillCode = resultDataSet.Tables["ReturnTable"].Rows[0]["BillCode"].ToString();
			return true;
		}

		/// <summary>
		/// 显示单据：表头取 MainTable 第一行，明细取 DetailTable（引用时不取）；引用或复制时保留单据id、编号、审核和关闭字段
		/// </summary>
		public void BillBrowseData(DataSet BillData, bool Reference){
			List<string> kept = new List<string>();
			// Kept fields are not written, so their controls keep the values they already had.
			if(Reference || Copy) kept.AddRange(new string[]{ BillIDObjectCode, BillCodeObjectCode, CheckObjectCode, "CheckerName", "CheckDate", "TCheckFlag", "CloseDownFlag" });
			DataTable main = BillData.Tables[MainTableName];
			if(main != null && main.Rows.Count > 0)
				foreach(DataColumn col in main.Columns){
					InputControl c = FindControl(col.ColumnName) as InputControl;
					// Columns with no matching InputControl are skipped.
					if(c != null && !kept.Contains(col.ColumnName)) c.Value = main.Rows[0][col].ToString();
				}
			if(!Reference && BillData.Tables["DetailTable"] != null)
				((GridInput)FindControl(GridInputName)).GridDataSource = BillData.Tables["DetailTable"];
		}

		/// <summary>
		/// 单据数据：MainTable 为表头各控件的值，DetailTable 为明细数据行
		/// </summary>
		public DataSet GetBillData{
			get{
				DataSet BillData = new DataSet();
				DataTable main = new DataTable(MainTableName);
				DataRow dr = main.NewRow();
				// Each InputControl becomes a column named after the control, and its value goes
				// into the single header row.
				foreach(Control c in Inputs){
					if(!(c is InputControl)) continue;
					main.Columns.Add(c.Name);
					dr[c.Name] = ((InputControl)c).Value;
				}
				main.Rows.Add(dr);
				BillData.Tables.Add(main);
				DataTable detail = ((GridInput)FindControl(GridInputName)).GridDataSource;
				// The grid builds a new table on each read, so renaming it does not affect the
				// grid.
				detail.TableName = "DetailTable";
				BillData.Tables.Add(detail);
				return BillData;
			}
		}

		/// <summary>
		/// 校验单据：表头必录项、参照是否存在，以及明细表格的必录列
		/// </summary>
		public bool BillDataValidity(){
			foreach(Control c in Inputs){
				InputControl input = c as InputControl;
				if(input == null){
					if(!((GridInput)c).DataValidity()) return false;
					continue;
				}
				string message = "";
				// Validation stops at the first failure. An empty required field is reported
				// before the control's own ValidityValue is consulted, and grids report through
				// their own DataValidity.
				if(input.Required && input.Value.Trim() == "") message = "\"" + input.Caption + "\"不能为空！";
				else if(input is MyInputText) message = ((MyInputText)input).ValidityValue;
				if(message != ""){
					MessageWindow.Show(message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 录入控件恢复默认值，明细清空
		/// </summary>
		public void BillInputControlResume(){
			foreach(Control c in Inputs){
				if(c is InputControl) ((InputControl)c).Resume();
				else ((GridInput)c).GridDataSource = new DataTable();
			}
		}

		private int DataIndex(){
			if(QueryData == null || QueryCondition == null || QueryCondition.Rows.Count == 0) return -1;
			for(int i = 0; i < QueryData.Rows.Count; i++)
				if(QueryData.Rows[i][QueryConditionObjectCode].ToString() == QueryCondition.Rows[0]["Value"].ToString()) return i;
			return -1;
		}

		private bool PointAt(int Index){
			// Out-of-range indexes return false and leave QueryCondition unchanged.
			if(QueryData == null || Index < 0 || Index >= QueryData.Rows.Count) return false;
			QueryCondition = AccessDataSet.ConditionTable(QueryConditionObjectCode, QueryData.Rows[Index][QueryConditionObjectCode].ToString());
			return true;
		}

		/// <summary>
		/// 首张
		/// </summary>
		public bool HeadPage(){ return PointAt(0); }

		/// <summary>
		/// 末张
		/// </summary>
		public bool EndPage(){ return QueryData != null && PointAt(QueryData.Rows.Count - 1); }

		/// <summary>
		/// 上张
		/// </summary>
		public bool TopPage(){ return DataIndex() > 0 && PointAt(DataIndex() - 1); }

		/// <summary>
		/// 下张
		/// </summary>
		public bool DownPage(){ return DataIndex() >= 0 && PointAt(DataIndex() + 1); }
	}
}
