/*
 * Dialog for entering query conditions. The style code builds the input controls into one panel.
 * CreateQueryConditionString checks required fields and packs each filled value into a
 * QueryCondition table. The OK and default buttons are left for derived forms to wire.
 */
namespace ZENLEREX.Win.Frm{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;
	using ZENLEREX.Win.UserControl;

	/// <summary>
	/// 条件录入对话框：录入控件来自样式，[确定]由派生窗体处理
	/// </summary>
	public class FrmQueryConditionInput : Form{
		protected Button OkButton = new Button();
		protected Button DefaultButton = new Button();
		private readonly Label ExplainLabel = new Label();
		private readonly FlowLayoutPanel InputPanel = new FlowLayoutPanel();
		private List<Control> Inputs = new List<Control>();
		private string _InputControlsStylesCode = "";

		/// <summary>
		/// 录入的条件：表 QueryCondition，每个已填控件一行 Name/Value；确定之前为 null
		/// </summary>
		public DataSet QueryCondition;

		public FrmQueryConditionInput(){
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			InputPanel.Dock = DockStyle.Top;
			InputPanel.AutoSize = true;
			ExplainLabel.Dock = DockStyle.Bottom;
			ExplainLabel.Text = "说明：录入条件后按[确定]。";
			OkButton.Text = "确定";
			DefaultButton.Text = "默认";
			OkButton.Anchor = DefaultButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.Add(OkButton);
			Controls.Add(DefaultButton);
			Controls.Add(InputPanel);
			Controls.Add(ExplainLabel);
			Layout += delegate{
				// Places the default button 10 pixels from the right edge and 6 pixels above the
				// explanation label, and puts OK 8 pixels to its left on the same line. The
				// label's height is counted even when it is hidden.
				DefaultButton.Location = new System.Drawing.Point(ClientSize.Width - DefaultButton.Width - 10, ClientSize.Height - DefaultButton.Height - ExplainLabel.Height - 6);
				OkButton.Location = new System.Drawing.Point(DefaultButton.Left - OkButton.Width - 8, DefaultButton.Top);
			};
		}

		/// <summary>
		/// 是否显示底部的说明
		/// </summary>
		public bool StateExplain{
			get{ return ExplainLabel.Visible; }
			set{ ExplainLabel.Visible = value; }
		}

		/// <summary>
		/// 录入样式：设置时建立录入控件
		/// </summary>
		public string InputControlsStylesCode{
			get{ return _InputControlsStylesCode; }
			set{
				_InputControlsStylesCode = value;
				Inputs = InputStyle.CreateInputs(value, InputPanel, InputPanel);
			}
		}

		public Control FindControl(string Name){
			return CommonFunction.FindControl(this, Name);
		}

		/// <summary>
		/// 录入控件恢复默认值
		/// </summary>
		public void InputControlResume(){
			// Every created input is cast to InputControl.
			foreach(Control c in Inputs) ((InputControl)c).Resume();
		}

		/// <summary>
		/// 生成 QueryCondition；必录项为空时提示并返回 false
		/// </summary>
		public bool CreateQueryConditionString(){
			DataTable Condition = AccessDataSet.ConditionTable();
			foreach(Control c in Inputs){
				InputControl input = (InputControl)c;
				// The first empty required field stops the build, and QueryCondition keeps its
				// previous value.
				if(input.Required && input.Value.Trim() == ""){
					MessageWindow.Show("\"" + input.Caption + "\"不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				// Example: a field holding " x " adds the row (its name, "x"), while blank
				// optional fields add nothing.
				if(input.Value.Trim() != "") Condition.Rows.Add(input.Name, input.Value.Trim());
			}
			QueryCondition = new DataSet();
			QueryCondition.Tables.Add(Condition);
			return true;
		}
	}
}
