// Stand-in for ComponentOne's C1FlexGrid, which no package registry serves: a small working grid
// (a DataGridView inside) with only the members that GridInput, GridQuery and the forms call.
// Row 0 is the fixed header row; data rows start at Rows.Fixed.
namespace C1.Win.C1FlexGrid{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 编辑后事件的参数：行号与列号
	/// </summary>
	public class RowColEventArgs : EventArgs{
		public int Row;
		public int Col;
		public RowColEventArgs(int row, int col){ Row = row; Col = col; }
	}

	public delegate void RowColEventHandler(object sender, RowColEventArgs e);

	/// <summary>
	/// 表格
	/// </summary>
	public class C1FlexGrid : UserControl, System.ComponentModel.ISupportInitialize{
		internal readonly DataGridView View = new DataGridView();
		private readonly RowCollection _Rows;
		private readonly ColumnCollection _Cols;
		private int PendingRows;

		/// <summary>
		/// 单元格编辑完成后
		/// </summary>
		public event RowColEventHandler AfterEdit;

		public C1FlexGrid(){
			_Rows = new RowCollection(this);
			_Cols = new ColumnCollection(this);
			View.Dock = DockStyle.Fill;
			View.AllowUserToAddRows = false;
			View.AllowUserToDeleteRows = false;
			View.CellEndEdit += delegate(object s, DataGridViewCellEventArgs e){
				if(AfterEdit != null) AfterEdit(this, new RowColEventArgs(e.RowIndex + Rows.Fixed, e.ColumnIndex));
			};
			View.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e){ OnDoubleClick(e); };
			View.KeyDown += delegate(object s, KeyEventArgs e){ OnKeyDown(e); };
			Controls.Add(View);
		}

		public RowCollection Rows{ get{ return _Rows; } }
		public ColumnCollection Cols{ get{ return _Cols; } }

		/// <summary>
		/// 当前行（无当前行时为 Rows.Fixed - 1）
		/// </summary>
		public int Row{ get{ return View.CurrentCellAddress.Y + Rows.Fixed; } }

		/// <summary>
		/// 表格是否可编辑
		/// </summary>
		public bool AllowEditing{
			get{ return !View.ReadOnly; }
			set{
				View.ReadOnly = !value;
				// DataGridView resets a column's ReadOnly with the grid's; the columns keep their own.
				foreach(Column c in _Cols.List) c.AllowEditing = c.AllowEditing;
			}
		}

		/// <summary>
		/// 单元格的值；空单元格为 null
		/// </summary>
		public object this[int row, string col]{
			get{ return this[row, Cols[col].Index]; }
			set{ this[row, Cols[col].Index] = value; }
		}

		public object this[int row, int col]{
			get{
				if(row < Rows.Fixed || row >= Rows.Count) return null;
				object v = View.Rows[row - Rows.Fixed].Cells[col].Value;
				if(v == null || v is DBNull || (v is string && (string)v == "")) return null;
				return v;
			}
			set{ View.Rows[row - Rows.Fixed].Cells[col].Value = value; }
		}

		public void BeginInit(){}
		public void EndInit(){}

		/// <summary>
		/// 行集合
		/// </summary>
		public class RowCollection{
			private readonly C1FlexGrid Grid;
			private int _Fixed = 1;
			internal RowCollection(C1FlexGrid grid){ Grid = grid; }
			public int Fixed{ get{ return _Fixed; } set{ _Fixed = value; } }
			/// <summary>
			/// 总行数（含固定行）；无列时先记下，加列后生效
			/// </summary>
			public int Count{
				get{ return Grid.View.Rows.Count + _Fixed; }
				set{
					if(Grid.View.ColumnCount == 0) Grid.PendingRows = value - _Fixed;
					else{
						while(Grid.View.Rows.Count > value - _Fixed) Grid.View.Rows.RemoveAt(Grid.View.Rows.Count - 1);
						if(Grid.View.Rows.Count < value - _Fixed) Grid.View.Rows.Add(value - _Fixed - Grid.View.Rows.Count);
					}
				}
			}
			/// <summary>
			/// 删除一行
			/// </summary>
			public void Remove(int row){ Grid.View.Rows.RemoveAt(row - _Fixed); }
		}

		/// <summary>
		/// 列集合（按名称查找时不区分大小写）
		/// </summary>
		public class ColumnCollection{
			private readonly C1FlexGrid Grid;
			internal readonly System.Collections.Generic.List<Column> List = new System.Collections.Generic.List<Column>();
			internal ColumnCollection(C1FlexGrid grid){ Grid = grid; }
			public int Count{ get{ return List.Count; } }
			public Column this[int index]{ get{ return List[index]; } }
			public bool Contains(string name){
				return List.Exists(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
			}
			public Column this[string name]{
				get{
					if(!Contains(name)) throw new ArgumentException("列不存在：" + name);
					return List.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
				}
			}
			/// <summary>
			/// 加一列
			/// </summary>
			public Column Add(string name){
				DataGridViewTextBoxColumn view = new DataGridViewTextBoxColumn();
				view.Name = name;
				view.HeaderText = name;
				view.SortMode = DataGridViewColumnSortMode.NotSortable;
				Grid.View.Columns.Add(view);
				// Columns here are numbered from 0 with no fixed column, whereas C1FlexGrid by
				// default keeps one fixed header column at index 0.
				Column c = new Column(view, List.Count);
				List.Add(c);
				if(Grid.PendingRows > 0){
					Grid.View.Rows.Add(Grid.PendingRows);
					Grid.PendingRows = 0;
				}
				return c;
			}
		}

		/// <summary>
		/// 列
		/// </summary>
		public class Column{
			private readonly DataGridViewColumn View;
			private bool _AllowEditing = true;
			internal Column(DataGridViewColumn view, int index){ View = view; Index = index; }
			public int Index{ get; private set; }
			public string Name{ get{ return View.Name; } }
			public string Caption{ get{ return View.HeaderText; } set{ View.HeaderText = value; } }
			public bool Visible{ get{ return View.Visible; } set{ View.Visible = value; } }
			public Type DataType{ get{ return View.ValueType; } set{ View.ValueType = value; } }
			public bool AllowEditing{
				get{ return _AllowEditing; }
				set{
					_AllowEditing = value;
					View.ReadOnly = !value || View.DataGridView.ReadOnly;
				}
			}
		}
	}
}
