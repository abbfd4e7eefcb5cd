/*
 * Builds entry screens from the Control rows of InputStyles.xml. Rows with a blank Parent become
 * the header inputs or a grid, and rows whose Parent is that grid's name become its columns.
 * Matching is by style code on every row. Fill then copies a data table into a grid by column
 * name, and Lookup fetches reference rows from the server for combo lists and text lookups.
 */
namespace ZENLEREX.Win.UserControl{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Windows.Forms;
	using C1.Win.C1FlexGrid;

	/// <summary>
	/// 录入样式（InputStyles.xml）：按样式代码建立录入控件和表格列
	/// </summary>
	internal static class InputStyle{
		/// <summary>
		/// Loaded on the first Rows call and never reloaded, so changes to the XML take effect only
		/// on the next start.
		/// </summary>
		private static DataTable Styles;

		/// <summary>
		/// 样式行的属性值；没有时为空串
		/// </summary>
		internal static string Get(DataRow Row, string Attribute){
			return Row.Table.Columns.Contains(Attribute) ? Row[Attribute].ToString() : "";
		}

		/// <summary>
		/// 样式中属于 Parent 的行（Parent 为空串时为表头控件）
		/// </summary>
		internal static List<DataRow> Rows(string StylesCode, string Parent){
			if(Styles == null){
				DataSet ds = new DataSet();
				ds.ReadXml(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputStyles.xml"));
				Styles = ds.Tables["Control"];
			}
			List<DataRow> rows = new List<DataRow>();
			foreach(DataRow dr in Styles.Rows)
				if(Get(dr, "StylesCode") == StylesCode && Get(dr, "Parent") == Parent) rows.Add(dr);
			return rows;
		}

		/// <summary>
		/// 建立样式的表头控件放入 Container，表格放入 GridContainer；返回全部录入控件
		/// </summary>
		internal static List<Control> CreateInputs(string StylesCode, Control Container, Control GridContainer){
			List<Control> inputs = new List<Control>();
			foreach(DataRow dr in Rows(StylesCode, "")){
				string type = Get(dr, "Type");
				if(type == "Grid"){
					GridInput grid = new GridInput();
					grid.Name = Get(dr, "Name");
					grid.Dock = DockStyle.Fill;
					grid.ColumnStyles = AddColumns(grid, StylesCode);
					GridContainer.Controls.Add(grid);
					inputs.Add(grid);
					continue;
				}
				// Any type other than Grid, Combo or Check, a blank one included, gives a text
				// input.
				InputControl c = type == "Combo" ? new InputComboBox() : type == "Check" ? (InputControl)new InputCheckBox() : new MyInputText();
				c.Name = Get(dr, "Name");
				c.Caption = Get(dr, "Caption");
				c.Required = Get(dr, "Required") == "1";
				c.StyleReadOnly = Get(dr, "ReadOnly") == "1";
				c.DefaultValue = Get(dr, "Default");
				c.Reference = Get(dr, "Reference");
				c.Visible = Get(dr, "Visible") != "0";
				// The list must be loaded before Resume so that the default value can select an
				// item; Editable true then leaves only the style read-only flag in force.
				if(c is InputComboBox) ((InputComboBox)c).SetList(Lookup(c.Reference, c.Name, ""));
				c.Editable = true;
				c.Resume();
				Container.Controls.Add(c);
				inputs.Add(c);
			}
			return inputs;
		}

		/// <summary>
		/// 按样式中 Parent 为表格名的 Column 行加列；返回这些样式行
		/// </summary>
		internal static List<DataRow> AddColumns(C1FlexGrid Grid, string StylesCode){
			List<DataRow> rows = Rows(StylesCode, Grid.Name);
			foreach(DataRow dr in rows){
				C1FlexGrid.Column col = Grid.Cols.Add(Get(dr, "Name"));
				col.Caption = Get(dr, "Caption");
				col.Visible = Get(dr, "Visible") != "0";
				col.AllowEditing = Get(dr, "ReadOnly") != "1";
				// DataType names a System type without its namespace, e.g. Decimal gives
				// System.Decimal.
				if(Get(dr, "DataType") != "") col.DataType = Type.GetType("System." + Get(dr, "DataType"));
			}
			return rows;
		}

		/// <summary>
		/// 用数据表的同名列填满表格
		/// </summary>
		internal static void Fill(C1FlexGrid Grid, DataTable Data){
			// One grid row per data row after the fixed rows; cells of grid columns that the data
			// lacks are not written, and DBNull is stored as null.
			Grid.Rows.Count = Grid.Rows.Fixed + Data.Rows.Count;
			for(int r = 0; r < Data.Rows.Count; r++)
				for(int c = 0; c < Grid.Cols.Count; c++)
					if(Data.Columns.Contains(Grid.Cols[c].Name)){
						object v = Data.Rows[r][Grid.Cols[c].Name];
						Grid[Grid.Rows.Fixed + r, c] = v is DBNull ? null : v;
					}
		}

		/// <summary>
		/// 参照：表 Table 中列 KeyName 等于 KeyValue 的行（KeyValue 为空时为全部行）
		/// </summary>
		internal static DataTable Lookup(string Table, string KeyName, string KeyValue){
			DataSet resultDataSet;
			// On failure the server message is shown and an empty table is returned, so callers
			// get no rows instead of null.
			if(ZENLEREX.Win.Common.AccessDataSet.Execute("Gy_Reference", out resultDataSet, ZENLEREX.Win.Common.AccessDataSet.ConditionTable("TableName", Table, "KeyName", KeyName, "KeyValue", KeyValue)))
				return resultDataSet.Tables["ReturnTable"];
			ZENLEREX.Win.Common.AccessDataSet.ShowMessage(resultDataSet);
			return new DataTable();
		}
	}
}
