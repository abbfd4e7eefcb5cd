/*
 * Drop-down list input whose items pair a stored value with a shown text; SetList loads the items
 * from a reference table, and SelectedValue and Value find and pick an item by its stored value,
 * while Text works only on the shown text.
 */
namespace ZENLEREX.Win.UserControl{
	using System.Data;
	using System.Windows.Forms;

	/// <summary>
	/// 下拉选择控件：列表取自参照，值为与控件同名的列，显示其后一列
	/// </summary>
	public class InputComboBox : InputControl{
		private readonly ComboBox Box = new ComboBox();

		private class Item{
			public string Value;
			public string Display;
			public override string ToString(){ return Display; }
		}

		public InputComboBox(){
			Box.Dock = DockStyle.Fill;
			Box.DropDownStyle = ComboBoxStyle.DropDownList;
			Controls.Add(Box);
			Controls.Add(CaptionLabel);
		}

		/// <summary>
		/// 设置列表
		/// </summary>
		internal void SetList(DataTable List){
			Box.Items.Clear();
			// The shown text comes from the column right after the control's own name, e.g.
			// columns CusCode,CusName show CusName; if that column is the last one, column 0 is
			// shown.
			int display = List.Columns.IndexOf(Name) + 1;
			foreach(DataRow dr in List.Rows)
				Box.Items.Add(new Item{ Value = dr[Name].ToString(), Display = dr[display < List.Columns.Count ? display : 0].ToString() });
		}

		public object SelectedValue{
			get{
				Item i = Box.SelectedItem as Item;
				return i == null ? null : i.Value;
			}
			set{
				// Cleared first, so a null value or one matching no item leaves nothing selected;
				// with duplicate values the last match stays selected.
				Box.SelectedIndex = -1;
				foreach(Item i in Box.Items)
					if(value != null && i.Value == value.ToString()) Box.SelectedItem = i;
			}
		}

		public override string Text{
			get{ return Box.Text; }
			set{ Box.Text = value; }
		}

		internal override string Value{
			get{ return SelectedValue == null ? "" : SelectedValue.ToString(); }
			set{ SelectedValue = value; }
		}

		internal override bool Editable{
			set{ Enabled = value && !StyleReadOnly; }
		}
	}
}
