/*
 * Shared helpers: rounding by the ledger's configured decimal places, a menu permission check
 * against the server, and a recursive search for a control by name.
 */
namespace ZENLEREX.Win.Common{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 公用函数
	/// </summary>
	public class CommonFunction{
		/// <summary>
		/// 金额按账套的金额小数位四舍五入
		/// </summary>
		public static decimal MoneyDeci(decimal Value){ return Deci(Value, "Gy_MoneyDecimalDigits"); }

		/// <summary>
		/// 单价按账套的单价小数位四舍五入
		/// </summary>
		public static decimal UnitPriceDeci(decimal Value){ return Deci(Value, "Gy_UnitPriceDecimalDigits"); }

		/// <summary>
		/// 数量按账套的数量小数位四舍五入
		/// </summary>
		public static decimal NumberDeci(decimal Value){ return Deci(Value, "Gy_NumberDecimalDigits"); }

		private static decimal Deci(decimal Value, string DigitsCode){
			// Digits come from the ledger parameters and midpoints round away from zero: 2.345
			// with two digits gives 2.35, and -2.345 gives -2.35.
			return Math.Round(Value, Int32.Parse(StaticVariable.GetAccInformation(DigitsCode)), MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 当前操作员是否有此菜单的权限；没有时提示并返回 false
		/// </summary>
		public static bool Security(string MenuCode){
			System.Data.DataSet resultDataSet;
			// Permission is granted exactly when the server operation succeeds. On failure the
			// server's message is shown.
			if(AccessDataSet.Execute("Gy_Security", out resultDataSet, AccessDataSet.ConditionTable("UserCode", StaticVariable.OperationUserCode, "MenuCode", MenuCode))) return true;
			AccessDataSet.ShowMessage(resultDataSet);
			return false;
		}

		/// <summary>
		/// 在控件及其所有子控件中按名称查找；找不到时为 null
		/// </summary>
		public static Control FindControl(Control Parent, string Name){
			// Depth-first search in child order; the first match wins, and Parent itself is never
			// compared.
			foreach(Control c in Parent.Controls){
				if(c.Name == Name) return c;
				Control found = FindControl(c, Name);
				if(found != null) return found;
			}
			return null;
		}
	}
}
