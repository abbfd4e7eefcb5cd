/*
 * Read-only query result grid: the constructor switches off editing of every cell.
 */
namespace ZENLEREX.Win.UserControl{
	/// <summary>
	/// 查询结果表格（只读）
	/// </summary>
	public class GridQuery : C1.Win.C1FlexGrid.C1FlexGrid{
		public GridQuery(){
			AllowEditing = false;
		}
	}
}
