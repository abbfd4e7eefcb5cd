/*
 * Text input that keeps its text on entry and, on leaving with changed text, fills other inputs of
 * the form from the reference table before raising TextChangedLeave. ValidityValue holds the
 * not-found message from that lookup until the text is set again or changed.
 */
namespace ZENLEREX.Win.UserControl{
	using System;
	using System.Data;
	using System.Windows.Forms;

	/// <summary>
	/// 文本录入控件：离开时若文本已变，按参照带出同名控件的值，再引发 TextChangedLeave
	/// </summary>
	public class MyInputText : InputControl{
		private readonly TextBox Box = new TextBox();
		private string EnterText = "";
		private string _ValidityValue = string.Empty;

		/// <summary>
		/// 文本改变后离开
		/// </summary>
		public event EventHandler TextChangedLeave;

		public MyInputText(){
			Box.Dock = DockStyle.Fill;
			Controls.Add(Box);
			Controls.Add(CaptionLabel);
			// This entry snapshot is what Box_Leave compares against; a leave with unchanged text
			// does nothing.
			Box.Enter += delegate{ EnterText = Box.Text; };
			Box.Leave += new EventHandler(Box_Leave);
		}

		public override string Text{
			get{ return Box.Text; }
			set{
				Box.Text = value;
				// Setting text in code clears any earlier not-found message.
				_ValidityValue = string.Empty;
			}
		}

		public string TextBoxText{
			get{ return Box.Text; }
			set{ Text = value; }
		}

		public bool ReadOnly{
			get{ return Box.ReadOnly; }
			set{ Box.ReadOnly = value; }
		}

		/// <summary>
		/// 为空或参照存在时为 string.Empty，否则为提示信息
		/// </summary>
		public string ValidityValue{
			get{ return _ValidityValue; }
		}

		internal override string Value{
			get{ return Text; }
			set{ Text = value; }
		}

		internal override bool Editable{
			set{ ReadOnly = !value || StyleReadOnly; }
		}

		private void Box_Leave(object sender, EventArgs e){
			if(Box.Text == EnterText) return;
			// Updated at once, so leaving again without typing does not repeat the lookup.
			EnterText = Box.Text;
			_ValidityValue = string.Empty;
			// Blank text skips the lookup, so the other inputs keep their values.
			if(Reference != "" && Box.Text.Trim() != "") ReferenceFill();
			if(TextChangedLeave != null) TextChangedLeave(this, EventArgs.Empty);
		}

		/// <summary>
		/// 按参照带出同名控件的值；参照不存在时这些控件恢复默认值
		/// </summary>
		private void ReferenceFill(){
			DataTable found = InputStyle.Lookup(Reference, Name, Box.Text.Trim());
			Form form = FindForm();
			foreach(DataColumn col in found.Columns){
				InputControl c = ZENLEREX.Win.Common.CommonFunction.FindControl(form, col.ColumnName) as InputControl;
				// The result column named after this control is skipped, so the typed text is not
				// overwritten.
				if(c == null || c == this) continue;
				if(found.Rows.Count > 0) c.Value = found.Rows[0][col].ToString();
				else c.Resume();
			}
			// The message quotes the caption and the trimmed text, e.g. caption 客户 and text A01
			// give "客户"[A01]不存在！.
			if(found.Rows.Count == 0) _ValidityValue = "\"" + Caption + "\"[" + Box.Text.Trim() + "]不存在！";
		}
	}
}
