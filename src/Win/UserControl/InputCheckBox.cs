/*
 * Check box input that shows its state as the text "True" or "False" and lets the style read-only
 * flag override bill-state editability.
 */
namespace ZENLEREX.Win.UserControl{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 复选控件：Text 为 "True" 或 "False"
	/// </summary>
	public class InputCheckBox : InputControl{
		private readonly CheckBox Box = new CheckBox();

		public InputCheckBox(){
			Box.Dock = DockStyle.Fill;
			Controls.Add(Box);
			Controls.Add(CaptionLabel);
		}

		public bool Checked{
			get{ return Box.Checked; }
			set{ Box.Checked = value; }
		}

		public override string Text{
			get{ return Box.Checked.ToString(); }
			// Any text other than "True" in any letter case unchecks the box, including null, so
			// only the bool.ToString form sets it.
			set{ Box.Checked = string.Equals(value, "True", StringComparison.OrdinalIgnoreCase); }
		}

		internal override string Value{
			get{ return Text; }
			set{ Text = value; }
		}

		internal override bool Editable{
			// Style read-only wins: such a box stays disabled even when the bill state allows
			// editing.
			set{ Box.Enabled = value && !StyleReadOnly; }
		}
	}
}
