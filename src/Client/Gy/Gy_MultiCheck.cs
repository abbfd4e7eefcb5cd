/*
 * Shows a bill's multi-level check and can perform the next check. CheckStatusDeal asks the server
 * operation Gy_MultiCheck for one state row for the bill and the current operator. It keeps that
 * row in State and derives the three public status flags from it. GetCheckRight and the Load
 * handler both call CheckStatusDeal first, so they read a fresh row. On load, the list gets one
 * line per level. Clicking the button runs the caller's check operation and then closes the form.
 */
namespace ZENLEREX.Client.Gy{
	using System;
	using System.Data;
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;

	/// <summary>
	/// 多级审核：读取单据的审核状态和操作员的审核权限；显示时列出各级审核，[审核]做下一级
	/// </summary>
	public class Gy_MultiCheck : Form{
		private readonly int BillID;
		private readonly string BillIdNumberCode;
		private readonly string CheckOperationCode;
		private readonly ListView LevelList = new ListView();
		private readonly Button CheckButton = new Button();
		/// <summary>
		/// Holds the last state row from the server. It stays null until a query succeeds, and a
		/// failed query keeps the previous row.
		/// </summary>
		private DataRow State;

		/// <summary>
		/// 1：还有待审的级
		/// </summary>
		public int CheckStatus;
		/// <summary>
		/// 1：已有审核过的级，可弃审
		/// </summary>
		public int AbandonCheckStatus;
		/// <summary>
		/// 1：尚未审核，可修改、删除
		/// </summary>
		public int EditDeleteStatus;
		/// <summary>
		/// 0：审核
		/// </summary>
		public int OperationState = 2;

		public Gy_MultiCheck(int BillID, string BillIdNumberCode, string CheckOperationCode){
			this.BillID = BillID;
			this.BillIdNumberCode = BillIdNumberCode;
			this.CheckOperationCode = CheckOperationCode;
			Text = "多级审核";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(360, 180);
			LevelList.Dock = DockStyle.Fill;
			LevelList.View = View.Details;
			LevelList.Columns.Add("审核级", 80);
			LevelList.Columns.Add("审核人", 120);
			LevelList.Columns.Add("审核日期", 120);
			CheckButton.Text = "审核";
			CheckButton.Dock = DockStyle.Bottom;
			CheckButton.Click += new EventHandler(CheckButton_Click);
			Controls.Add(LevelList);
			Controls.Add(CheckButton);
			Load += new EventHandler(Gy_MultiCheck_Load);
		}

		/// <summary>
		/// 读取单据的审核状态
		/// </summary>
		public void CheckStatusDeal(){
			DataSet resultDataSet;
			if(!AccessDataSet.Execute("Gy_MultiCheck", out resultDataSet, AccessDataSet.ConditionTable("BillID", BillID.ToString(), "BillIdNumberCode", BillIdNumberCode, "UserCode", StaticVariable.OperationUserCode))){
				AccessDataSet.ShowMessage(resultDataSet);
				return;
			}
			State = resultDataSet.Tables["ReturnTable"].Rows[0];
			int checkedLevel = (int)State["CheckedLevel"];
			// Example: CheckLevels 3 and CheckedLevel 1 give CheckStatus 1, AbandonCheckStatus 1
			// and EditDeleteStatus 0, while CheckedLevel 0 gives EditDeleteStatus 1 and
			// AbandonCheckStatus 0.
			CheckStatus = checkedLevel < (int)State["CheckLevels"] ? 1 : 0;
			AbandonCheckStatus = checkedLevel > 0 ? 1 : 0;
			EditDeleteStatus = checkedLevel == 0 ? 1 : 0;
		}

		/// <summary>
		/// 操作员对此类单据的审核权限是否达到 Level；否则提示并返回 false
		/// </summary>
		public bool GetCheckRight(int Level){
			CheckStatusDeal();
			// An operator with RightLevel 2 passes for levels 1 and 2. If State is still null
			// after the query, the no-right message is shown.
			if(State != null && (int)State["RightLevel"] >= Level) return true;
			MessageWindow.Show("您没有审核此单据的权限！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}

		private void Gy_MultiCheck_Load(object sender, EventArgs e){
			CheckStatusDeal();
			if(State == null) return;
			int checkedLevel = (int)State["CheckedLevel"];
			for(int level = 1; level <= (int)State["CheckLevels"]; level++){
				ListViewItem item = LevelList.Items.Add("第" + level + "级");
				// Only level 1 shows the checker's name and date from the state row. Other checked
				// levels show 已审, and levels above CheckedLevel show 未审.
				item.SubItems.Add(level > checkedLevel ? "未审" : level == 1 ? State["CheckerName"].ToString() : "已审");
				item.SubItems.Add(level == 1 && checkedLevel > 0 ? State["CheckDate"].ToString() : "");
			}
			// OperationState starts at 2, so the caller must set it to 0 before the form loads, or
			// the button stays disabled.
			CheckButton.Enabled = OperationState == 0 && CheckStatus > 0;
		}

		private void CheckButton_Click(object sender, EventArgs e){
			DataSet resultDataSet;
			if(!AccessDataSet.Execute(CheckOperationCode, out resultDataSet, AccessDataSet.ConditionTable("OrderMainID", BillID.ToString(), "Checker", StaticVariable.OperationUserCode)))
				AccessDataSet.ShowMessage(resultDataSet);
			// The form closes whether or not the check succeeded.
			Close();
		}
	}
}
