/*
 * Detail grid built on C1FlexGrid. ColumnStyles holds one style row per column and drives
 * reference fill-in, totals and required checks. HasInsertRow tracks a trailing blank row that
 * EnsureInsertRow adds or removes whenever ShowInsert, ShowFixedRowInput, AllowEditing or the data
 * changes. AvailabilityDataRows and every loop over data rows exclude that blank row.
 */
namespace ZENLEREX.Win.UserControl{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Windows.Forms;

	/// <summary>
	/// 明细录入表格：列来自录入样式；可在末尾空行新增，Delete 键删除当前行
	/// </summary>
	public class GridInput : C1.Win.C1FlexGrid.C1FlexGrid{
		public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

		/// <summary>
		/// 行字段值改变的参数
		/// </summary>
		public class RowChangeEventArgs : EventArgs{
			/// <summary>
			/// A grid row index, so it counts the fixed header rows.
			/// </summary>
			public int Row;
			public string ColumnName;
			public RowChangeEventArgs(int Row, string ColumnName){
				this.Row = Row;
				this.ColumnName = ColumnName;
			}
		}

		/// <summary>
		/// 单元格编辑（及其参照带出）之后
		/// </summary>
		public event RowChangeEventHandler CellEditChange;

		internal List<DataRow> ColumnStyles = new List<DataRow>();
		private readonly Label SumLabel = new Label();
		private bool _ShowInsert = true;
		private bool _ShowFixedRowInput;
		private bool HasInsertRow;

		public GridInput(){
			SumLabel.Dock = DockStyle.Bottom;
			SumLabel.Height = 20;
			Controls.Add(SumLabel);
			AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(GridInput_AfterEdit);
		}

		/// <summary>
		/// 引用数据时置为 true
		/// </summary>
		public bool ReferenceDataOperation{ get; set; }

		/// <summary>
		/// 末尾是否有一空行用于新增
		/// </summary>
		public bool ShowInsert{
			get{ return _ShowInsert; }
			set{ _ShowInsert = value; EnsureInsertRow(); }
		}

		/// <summary>
		/// 只能修改已有行，不能新增或删除
		/// </summary>
		public bool ShowFixedRowInput{
			get{ return _ShowFixedRowInput; }
			set{ _ShowFixedRowInput = value; EnsureInsertRow(); }
		}

		/// <summary>
		/// Hides the base property, so the insert row is updated only when the property is set
		/// through a GridInput reference.
		/// </summary>
		public new bool AllowEditing{
			get{ return base.AllowEditing; }
			set{ base.AllowEditing = value; EnsureInsertRow(); }
		}

		/// <summary>
		/// 数据行数（不含末尾的新增空行）
		/// </summary>
		public int AvailabilityDataRows{
			// Example: with 1 fixed row, 3 data rows and the blank row, Rows.Count is 5 and the
			// result is 3.
			get{ return Rows.Count - Rows.Fixed - (HasInsertRow ? 1 : 0); }
		}

		/// <summary>
		/// 数据行组成的表
		/// </summary>
		public DataTable GridDataSource{
			get{
				DataTable table = new DataTable(Name);
				// Columns are typed object and named after the grid columns; empty cells become
				// DBNull.
				for(int c = 0; c < Cols.Count; c++) table.Columns.Add(Cols[c].Name, typeof(object));
				for(int r = Rows.Fixed; r < Rows.Fixed + AvailabilityDataRows; r++){
					DataRow dr = table.NewRow();
					for(int c = 0; c < Cols.Count; c++) dr[c] = this[r, c] ?? DBNull.Value;
					table.Rows.Add(dr);
				}
				return table;
			}
			set{
				InputStyle.Fill(this, value);
				// Clearing the flag first makes EnsureInsertRow append a fresh blank row after the
				// filled rows when one should be shown.
				HasInsertRow = false;
				EnsureInsertRow();
				SumOperation();
			}
		}

		private void EnsureInsertRow(){
			// The blank row exists only when inserting is on, fixed-row mode is off and editing is
			// allowed.
			bool show = _ShowInsert && !_ShowFixedRowInput && AllowEditing;
			if(show && !HasInsertRow){
				Rows.Count = Rows.Count + 1;
				HasInsertRow = true;
			}else if(!show && HasInsertRow){
				Rows.Remove(Rows.Count - 1);
				HasInsertRow = false;
			}
		}

		private void GridInput_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e){
			string name = Cols[e.Col].Name;
			DataRow style = ColumnStyles.Find(delegate(DataRow dr){ return InputStyle.Get(dr, "Name") == name; });
			// For a column with a Reference style and a non-empty cell, the referenced record is
			// looked up by the entered value.
			if(style != null && InputStyle.Get(style, "Reference") != "" && this[e.Row, name] != null){
				DataTable found = InputStyle.Lookup(InputStyle.Get(style, "Reference"), name, this[e.Row, name].ToString().Trim());
				foreach(DataColumn col in found.Columns)
					if(col.ColumnName != name && Cols.Contains(col.ColumnName))
						this[e.Row, col.ColumnName] = found.Rows.Count > 0 && !(found.Rows[0][col] is DBNull) ? found.Rows[0][col] : null;
			}
			// Typing into the blank row turns it into a data row, and a new blank row is appended
			// after it.
			if(HasInsertRow && e.Row == Rows.Count - 1 && this[e.Row, e.Col] != null){
				HasInsertRow = false;
				EnsureInsertRow();
			}
			// Raised after the reference fill-in, so handlers see the filled-in columns. Totals
			// are refreshed last.
			if(CellEditChange != null) CellEditChange(this, new RowChangeEventArgs(e.Row, name));
			SumOperation();
		}

		protected override void OnKeyDown(KeyEventArgs e){
			base.OnKeyDown(e);
			// Only data rows can be deleted, not fixed rows or the blank insert row, and only
			// while editing is allowed outside fixed-row mode.
			if(e.KeyCode == Keys.Delete && AllowEditing && !_ShowFixedRowInput && Row >= Rows.Fixed && Row < Rows.Fixed + AvailabilityDataRows){
				Rows.Remove(Row);
				SumOperation();
			}
		}

		/// <summary>
		/// 计算合计列（样式 Sum="1"）并显示在表格下方
		/// </summary>
		public void SumOperation(){
			string text = "";
			foreach(DataRow style in ColumnStyles){
				if(InputStyle.Get(style, "Sum") != "1") continue;
				decimal sum = 0;
				for(int r = Rows.Fixed; r < Rows.Fixed + AvailabilityDataRows; r++)
					if(this[r, InputStyle.Get(style, "Name")] != null) sum += Decimal.Parse(this[r, InputStyle.Get(style, "Name")].ToString());
				text += "  " + InputStyle.Get(style, "Caption") + ": " + sum.ToString();
			}
			SumLabel.Text = text == "" ? "" : "合计" + text;
		}

		/// <summary>
		/// 每个数据行的必录列（样式 Required="1"）都已填写；否则提示并返回 false
		/// </summary>
		public bool DataValidity(){
			for(int r = Rows.Fixed; r < Rows.Fixed + AvailabilityDataRows; r++)
				foreach(DataRow style in ColumnStyles)
					if(InputStyle.Get(style, "Required") == "1" && this[r, InputStyle.Get(style, "Name")] == null){
						// The reported number is the grid row index r. With one fixed row, the
						// first data row is reported as row 1.
						ZENLEREX.Win.Common.MessageWindow.Show("第" + r.ToString() + "行\"" + InputStyle.Get(style, "Caption") + "\"不能为空！", ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
			return true;
		}
	}
}
