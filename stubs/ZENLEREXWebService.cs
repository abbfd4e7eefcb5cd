// A small working replacement that stands in for the application server behind the web
// service; it is NOT the real server. It keeps its data in one DataSet XML file (schema
// inside), answers every request from that data, and writes the file back after each change.
using System;
using System.Data;
using System.Linq;

namespace ZENLEREX.WebService{
	/// <summary>
	/// 应用服务器的替身：操作名为请求数据集的 DataSetName，结果表放入 outData
	/// </summary>
	public class ZENLEREXWebService{
		/// <summary>
		/// 拒绝请求：消息原样返回给客户端
		/// </summary>
		private class Refuse : Exception{
			public Refuse(string message) : base(message){}
		}
		private const string SalesOrder = "1430";    // 销售订单的单据编号代码
		private static readonly IFormatProvider Inv = System.Globalization.CultureInfo.InvariantCulture;
		private readonly string path;
		private readonly DataSet db = new DataSet();

		/// <summary>
		/// 载入数据文件（带架构的 DataSet XML）
		/// </summary>
		public ZENLEREXWebService(string dataFile){
			path = dataFile;
			db.ReadXml(dataFile);
			db.AcceptChanges();
		}

		/// <summary>
		/// 执行 inData.DataSetName 指定的操作；失败时返回 false，outData 的第一个表为 Exception(Message)
		/// </summary>
		public bool Execute(DataSet inData, ref DataSet outData){
			DataSet o = new DataSet();
			lock(db){
				try{
					if(inData == null) throw new Refuse("请求数据为空！");
					Run(inData.DataSetName, inData, o);
					o.AcceptChanges();
					outData = o;
					return true;
				}catch(Exception ex){
					db.RejectChanges();
					o = new DataSet();
					DataTable t = o.Tables.Add("Exception");
					t.Columns.Add("Message", typeof(string));
					t.Rows.Add(ex is Refuse ? ex.Message : "服务器处理出错：" + ex.Message);
					outData = o;
					return false;
				}
			}
		}

		/// <summary>
		/// 按操作名分派
		/// </summary>
		private void Run(string op, DataSet i, DataSet o){
			switch(op){
				case "Gy_AccInformation": Add(o, T("Gy_AccInformation").Copy(), "ReturnTable"); break;
				case "Gy_Security":
					if(!Rows(T("Gy_UserRight")).Any(r => S(r["UserCode"]) == Q(i, "UserCode") && S(r["MenuCode"]) == Q(i, "MenuCode")))
						throw new Refuse("您没有此功能的操作权限！");
					break;
				case "Gy_Reference": Reference(i, o); break;
				case "Gy_GetBillIdCode": BillIdCode(i, o); break;
				case "Gy_MultiCheck": MultiCheck(i, o); break;
				case "Xs_Order_QueryOne": QueryOne(i, o); break;
				case "Xs_Order_Insert": SaveOrder(i, true); break;
				case "Xs_Order_Update": SaveOrder(i, false); break;
				case "Xs_Order_Delete": DeleteOrder(i); break;
				case "Xs_Order_Check": CheckOrder(i); break;
				case "Xs_Order_AbandonCheck":{
					DataRow r = Order(Q(i, "OrderMainID"));
					foreach(string c in new[]{"Checker", "CheckerName", "CheckDate", "TCheckFlag"}) Set(r, c, null);
					Save();
					break;
				}
				case "Xs_Order_Close":{
					DataRow r = Order(Q(i, "OrderMainID"));
					if(Find("Xs_CloseReason", "CloseReasonCode", Q(i, "CloseReasonCode")) == null) throw new Refuse("关闭原因不存在！");
					Set(r, "CloseDownFlag", 2);
					Set(r, "Closer", Q(i, "Closer"));
					Set(r, "CloseReasonCode", Q(i, "CloseReasonCode"));
					Save();
					break;
				}
				case "Xs_Order_Open": Set(Order(Q(i, "OrderMainID")), "CloseDownFlag", 0); Save(); break;
				case "Xs_Order_GetCusMaterial":{
					DataTable c = i.Tables["QuoteCusMaterialCondition"];
					if(c == null || c.Rows.Count == 0) throw new Refuse("缺少客户产品查询条件！");
					string cus = Get(c.Rows[0], "CusCode"), mat = Get(c.Rows[0], "MaterialCode");
					Add(o, Select(T("Xs_CusMaterial"), r => S(r["CusCode"]) == cus && S(r["MaterialCode"]) == mat), "QuoteCusMaterial");
					break;
				}
				case "Xs_Order_PricePolicy": PricePolicy(i, o); break;
				case "Xs_OrderBalance_Query":{
					string cus = Q(i, "CusCode");
					Add(o, Select(T("Xs_CusBalance"), r => S(r["CusCode"]) == cus), "BillDataTable");
					break;
				}
				case "Xs_Order_ConditionQuery": ConditionQuery(i, o); break;
				case "Xs_OrderExeSList_Query": ExeSList(i, o); break;
				case "Xs_OrderReferQuotation_Query": ReferQuotation(i, o); break;
				default: throw new Refuse("服务器不支持此操作：" + op);
			}
		}

		/// <summary>
		/// 通用引用：表 TableName 中列 KeyName 等于 KeyValue 的行；无 KeyValue 时全部行
		/// </summary>
		private void Reference(DataSet i, DataSet o){
			string name = Q(i, "TableName"), key = Q(i, "KeyName"), value = Q(i, "KeyValue");
			DataTable src = name == "" ? null : db.Tables[name];
			if(src == null) throw new Refuse("引用的数据表" + name + "不存在！");
			if(value != "" && !src.Columns.Contains(key)) throw new Refuse("引用的字段" + key + "不存在！");
			Add(o, Select(src, r => value == "" || S(r[key]) == value), "ReturnTable");
		}

		/// <summary>
		/// 取新单据ID和单据号：编号规则的 LastID + 1，单据号 = 前缀 + 公司 + 年月 + 4位流水
		/// </summary>
		private void BillIdCode(DataSet i, DataSet o){
			DataRow rule = Find("Gy_BillNumber", "BillIdNumberCode", Q(i, "BillIdNumberCode"));
			if(rule == null) throw new Refuse("未定义此单据的编号规则！");
			string day = Day(Q(i, "BillDate"));
			int id = (int)D(rule["LastID"]) + 1;
			rule["LastID"] = id;
			DataTable t = Make("ReturnTable", "BillID,BillCode");
			t.Rows.Add(id.ToString(Inv), S(rule["CodeHead"]) + Q(i, "CompanyID") + day.Substring(0, 4) + day.Substring(5, 2) + id.ToString("0000", Inv));
			Add(o, t, "ReturnTable");
			Save();
		}

		/// <summary>
		/// 单据的审核状态与用户的审核级别
		/// </summary>
		private void MultiCheck(DataSet i, DataSet o){
			string code = Q(i, "BillIdNumberCode");
			if(code != SalesOrder) throw new Refuse("不支持此单据类型的审核：" + code);
			// A bill not saved yet (the form's add state) has no audit done.
			DataRow r = Q(i, "BillID") == "" ? null : Find("Xs_OrderMain", "OrderMainID", Q(i, "BillID"));
			DataRow right = Rows(T("Gy_CheckRight")).FirstOrDefault(x => S(x["UserCode"]) == Q(i, "UserCode") && S(x["BillIdNumberCode"]) == code);
			DataTable t = Make("ReturnTable", "CheckLevels:i,CheckedLevel:i,RightLevel:i,CheckerName,CheckDate");
			t.Rows.Add(Levels(), r == null || S(r["Checker"]) == "" ? 0 : Flag(r) ? 2 : 1, right == null ? 0 : (int)D(right["RightLevel"]), r == null ? "" : S(r["CheckerName"]), r == null ? "" : S(r["CheckDate"]));
			Add(o, t, "ReturnTable");
		}

		/// <summary>
		/// 一张订单：表头（带客户名称、币种名称）与分录
		/// </summary>
		private void QueryOne(DataSet i, DataSet o){
			DataRow r = Order(Q(i, "OrderMainID"));
			DataTable m = T("Xs_OrderMain").Clone();
			m.Columns.Add("CusName");
			m.Columns.Add("ForeignCurrName");
			m.ImportRow(r);
			m.Rows[0]["CusName"] = Look("Gy_Customer", "CusCode", r["CusCode"], "CusName");
			m.Rows[0]["ForeignCurrName"] = Look("Gy_ForeignCurr", "ForeignCurrCode", r["ForeignCurrCode"], "ForeignCurrName");
			Add(o, m, "MainTable");
			DataTable d = T("Xs_OrderDetail").Clone();
			foreach(DataRow l in Lines(S(r["OrderMainID"]))) d.ImportRow(l);
			Add(o, d, "DetailTable");
		}

		/// <summary>
		/// 保存订单（新增或修改）：表头取 MainTable 第一行，分录取 DetailTable 中有产品编码的行
		/// </summary>
		private void SaveOrder(DataSet i, bool insert){
			DataTable mt = i.Tables["MainTable"];
			if(mt == null || mt.Rows.Count == 0) throw new Refuse("没有要保存的单据数据！");
			DataRow src = mt.Rows[0];
			string id = Get(src, "OrderMainID");
			if(id == "") throw new Refuse("单据ID不能为空！");
			int n;
			if(!int.TryParse(id, out n)) throw new Refuse("单据ID不正确：" + id);
			id = n.ToString(Inv);
			DataTable main = T("Xs_OrderMain");
			DataRow row = Find("Xs_OrderMain", "OrderMainID", id);
			if(insert){
				if(row != null) throw new Refuse("单据ID" + id + "已存在！");
				row = main.NewRow();
			}else{
				if(row == null) throw new Refuse("单据不存在！");
				if(S(row["Checker"]) != "") throw new Refuse("当前单据已审核,不能修改！");
			}
			string code = mt.Columns.Contains("OrderCode") ? Get(src, "OrderCode") : S(row["OrderCode"]);
			if(code != "" && Rows(main).Any(r => r != row && S(r["OrderCode"]) == code)) throw new Refuse("单据号" + code + "已存在！");
			Fill(row, src, insert, "OrderMainID");
			row["OrderMainID"] = n;
			if(insert) main.Rows.Add(row);
			foreach(DataRow l in Lines(id)) l.Delete();
			DataTable dt = i.Tables["DetailTable"];
			DataTable detail = T("Xs_OrderDetail");
			int no = 0;
			if(dt != null) foreach(DataRow s in dt.Rows){
				if(s.RowState == DataRowState.Deleted || Get(s, "MaterialCode") == "") continue;
				DataRow l = detail.NewRow();
				Fill(l, s, true, "OrderMainID", "RowNo");
				l["OrderMainID"] = n;
				l["RowNo"] = ++no;
				detail.Rows.Add(l);
			}
			Save();
		}

		/// <summary>
		/// 删除未审核的订单及其分录
		/// </summary>
		private void DeleteOrder(DataSet i){
			DataRow r = Order(Q(i, "OrderMainID"));
			if(S(r["Checker"]) != "") throw new Refuse("当前单据已审核,不能删除！");
			foreach(DataRow l in Lines(S(r["OrderMainID"]))) l.Delete();
			r.Delete();
			Save();
		}

		/// <summary>
		/// 审核下一级：一审设审核人、姓名、日期；二审设 TCheckFlag
		/// </summary>
		private void CheckOrder(DataSet i){
			DataRow r = Order(Q(i, "OrderMainID"));
			string user = Q(i, "Checker");
			if(S(r["Checker"]) == ""){
				if(user == "") throw new Refuse("审核人不能为空！");
				Set(r, "Checker", user);
				Set(r, "CheckerName", Look("Gy_User", "UserCode", user, "UserName"));
				Set(r, "CheckDate", DateTime.Today);
			}else if(Levels() >= 2 && !Flag(r)) Set(r, "TCheckFlag", true);
			else throw new Refuse("单据已审核完毕！");
			Save();
		}

		/// <summary>
		/// 价格政策：每个条件行返回一行 Price，无适用政策时为 0
		/// </summary>
		private void PricePolicy(DataSet i, DataSet o){
			DataTable c = i.Tables["QueryCondition"];
			if(c == null) throw new Refuse("缺少价格政策查询条件！");
			DataTable t = Make("DataTable", "Price:d");
			foreach(DataRow q in c.Rows){
				string mat = Get(q, "MaterialCode"), date = Get(q, "BillDate");
				DateTime bd;
				string day = DateTime.TryParse(date, out bd) ? bd.ToString("yyyy-MM-dd", Inv) : null;
				decimal qty = D(q.Table.Columns.Contains("Quantity") ? q["Quantity"] : null);
				DataRow best = mat == "" || day == null ? null : Rows(T("Xs_PricePolicy")).Where(p => S(p["MaterialCode"]) == mat
					&& (Match(p, q, "CusCode") || Match(p, q, "CusPriceCode"))
					&& (S(p["BeginDate"]) == "" || string.CompareOrdinal(S(p["BeginDate"]), day) <= 0)
					&& (S(p["EndDate"]) == "" || string.CompareOrdinal(day, S(p["EndDate"])) <= 0)
					&& qty >= D(p["MinQuantity"])
					&& new[]{"GradeCode", "PackageCode", "TransferWayCode"}.All(k => S(p[k]) == "" || Match(p, q, k)))
					.OrderBy(p => Match(p, q, "CusCode") ? 0 : 1).ThenByDescending(p => D(p["MinQuantity"])).FirstOrDefault();
				t.Rows.Add(best == null ? 0m : D(best["Price"]));
			}
			Add(o, t, "DataTable");
		}

		/// <summary>
		/// 订单列表：每张订单一行，金额为分录含税金额合计，再按条件过滤
		/// </summary>
		private void ConditionQuery(DataSet i, DataSet o){
			DataTable t = Make("ReturnTable", "OrderMainID:i,OrderCode,BillDate,CusCode,CusName,ForeignCurrName,CheckerName,CloseDownFlag:i,WholeMoney:d");
			foreach(DataRow r in Rows(T("Xs_OrderMain")).OrderBy(r => D(r["OrderMainID"])))
				t.Rows.Add(r["OrderMainID"], r["OrderCode"], r["BillDate"], r["CusCode"],
					Look("Gy_Customer", "CusCode", r["CusCode"], "CusName"),
					Look("Gy_ForeignCurr", "ForeignCurrCode", r["ForeignCurrCode"], "ForeignCurrName"),
					r["CheckerName"], r["CloseDownFlag"], Lines(S(r["OrderMainID"])).Sum(l => D(l["WholeMoney"])));
			Filter(i, t);
			Add(o, t, "ReturnTable");
		}

		/// <summary>
		/// 订单执行情况：每条分录的订货数量、已发货数量、未发货数量
		/// </summary>
		private void ExeSList(DataSet i, DataSet o){
			string id = S(Order(Q(i, "OrderMainID"))["OrderMainID"]);
			DataTable t = Make("ReturnTable", "RowNo:i,MaterialCode,MaterialName,Quantity:d,ExeQuantity:d,NoExeQuantity:d");
			foreach(DataRow l in Lines(id)){
				decimal qty = D(l["Quantity"]);
				decimal exe = Rows(T("Xs_Delivery")).Where(x => S(x["OrderMainID"]) == id && S(x["RowNo"]) == S(l["RowNo"])).Sum(x => D(x["Quantity"]));
				t.Rows.Add(l["RowNo"], l["MaterialCode"], l["MaterialName"], qty, exe, qty - exe);
			}
			Add(o, t, "ReturnTable");
		}

		/// <summary>
		/// 可引用的报价单分录（带客户名称、币种名称、本位币标志），按条件过滤
		/// </summary>
		private void ReferQuotation(DataSet i, DataSet o){
			DataTable t = T("Xs_Quotation").Copy();
			t.Columns.Add("CusName");
			t.Columns.Add("ForeignCurrName");
			t.Columns.Add("StandardFlag", typeof(int));
			foreach(DataRow r in t.Rows){
				r["CusName"] = Look("Gy_Customer", "CusCode", r["CusCode"], "CusName");
				DataRow f = Find("Gy_ForeignCurr", "ForeignCurrCode", r["ForeignCurrCode"]);
				if(f != null){
					r["ForeignCurrName"] = f["ForeignCurrName"];
					r["StandardFlag"] = f["StandardFlag"];
				}
			}
			Filter(i, t);
			Add(o, t, "ReturnTable");
		}

		/// <summary>
		/// 按 QueryCondition 过滤结果表：名称以 Begin/End 结尾为下限/上限（含），其余为相等
		/// </summary>
		private static void Filter(DataSet i, DataTable t){
			DataTable c = i.Tables["QueryCondition"];
			if(c == null) return;
			foreach(DataRow q in c.Rows){
				string name = Get(q, "Name"), value = Get(q, "Value"), col = name;
				if(value == "") continue;
				int side = 0;
				if(!t.Columns.Contains(name)){
					if(name.EndsWith("Begin")){ side = 1; col = name.Substring(0, name.Length - 5); }
					else if(name.EndsWith("End")){ side = -1; col = name.Substring(0, name.Length - 3); }
					if(col == "" || !t.Columns.Contains(col)) throw new Refuse("查询条件" + name + "无效！");
				}
				DateTime d;
				if(col.EndsWith("Date") && DateTime.TryParse(value, out d)) value = d.ToString("yyyy-MM-dd", Inv);
				foreach(DataRow r in Rows(t).ToArray()){
					string x = S(r[col]);
					if(side == 0 ? x != value : x == "" || side * Compare(x, value) < 0) t.Rows.Remove(r);
				}
			}
		}

		/// <summary>
		/// 比较：两边都是数字时按数值，否则按序号比较字符串
		/// </summary>
		private static int Compare(string a, string b){
			decimal x, y;
			return decimal.TryParse(a, out x) && decimal.TryParse(b, out y) ? x.CompareTo(y) : string.CompareOrdinal(a, b);
		}

		/// <summary>
		/// 把来源行的同名列按目标列类型写入；新行中来源没有的列取空值
		/// </summary>
		private static void Fill(DataRow dst, DataRow src, bool isNew, params string[] skip){
			foreach(DataColumn c in dst.Table.Columns){
				if(skip.Contains(c.ColumnName)) continue;
				if(src.Table.Columns.Contains(c.ColumnName)) dst[c] = Conv(c, src[c.ColumnName]);
				else if(isNew) dst[c] = Conv(c, null);
			}
		}

		/// <summary>
		/// 转换为列类型：空值为 DBNull（CloseDownFlag 为 0，TCheckFlag 为 false），日期为 yyyy-MM-dd
		/// </summary>
		private static object Conv(DataColumn c, object v){
			string s = S(v);
			if(s == "") return c.ColumnName == "CloseDownFlag" ? 0 : c.ColumnName == "TCheckFlag" ? (object)false : DBNull.Value;
			Type type = c.DataType;
			if(type == typeof(string)) return c.ColumnName.EndsWith("Date") ? Day(v) : s;
			if(type.IsInstanceOfType(v)) return v;
			try{
				if(type == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
				decimal d = v is string ? decimal.Parse(s) : Convert.ToDecimal(v);
				return type == typeof(int) ? (object)(int)d : d;
			}catch(Exception){
				throw new Refuse(c.ColumnName + "的值不正确：" + s);
			}
		}

		/// <summary>
		/// 日期文本规范为 yyyy-MM-dd
		/// </summary>
		private static string Day(object v){
			DateTime d;
			if(v is DateTime) d = (DateTime)v;
			else if(!DateTime.TryParse(S(v), out d)) throw new Refuse("日期不正确：" + S(v));
			return d.ToString("yyyy-MM-dd", Inv);
		}

		/// <summary>
		/// 按列类型给一个字段赋值
		/// </summary>
		private static void Set(DataRow r, string col, object v){
			r[col] = Conv(r.Table.Columns[col], v);
		}

		/// <summary>
		/// 写回数据文件
		/// </summary>
		private void Save(){
			db.WriteXml(path, XmlWriteMode.WriteSchema);
			db.AcceptChanges();
		}

		private DataTable T(string name){
			DataTable t = db.Tables[name];
			if(t == null) throw new Refuse("数据表" + name + "不存在！");
			return t;
		}

		private static System.Collections.Generic.IEnumerable<DataRow> Rows(DataTable t){
			return t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted);
		}

		/// <summary>
		/// 复制表结构并带入满足条件的行
		/// </summary>
		private static DataTable Select(DataTable src, Func<DataRow, bool> fit){
			DataTable t = src.Clone();
			foreach(DataRow r in Rows(src).Where(fit)) t.ImportRow(r);
			return t;
		}

		/// <summary>
		/// 新建结果表，列定义如 "A,B:i,C:d"（i 整数，d 数值，其余文本）
		/// </summary>
		private static DataTable Make(string name, string columns){
			DataTable t = new DataTable(name);
			foreach(string c in columns.Split(',')){
				string[] p = c.Split(':');
				t.Columns.Add(p[0], p.Length == 1 ? typeof(string) : p[1] == "i" ? typeof(int) : typeof(decimal));
			}
			return t;
		}

		private static void Add(DataSet o, DataTable t, string name){
			t.TableName = name;
			o.Tables.Add(t);
		}

		private static string S(object v){
			return v == null || v is DBNull ? "" : Convert.ToString(v).Trim();
		}

		private static decimal D(object v){
			decimal d;
			if(v == null || v is DBNull) return 0;
			if(v is string) return decimal.TryParse((string)v, out d) ? d : 0;
			return Convert.ToDecimal(v);
		}

		/// <summary>
		/// 条件行某列的文本（没有此列时为空）
		/// </summary>
		private static string Get(DataRow r, string col){
			return r.Table.Columns.Contains(col) ? S(r[col]) : "";
		}

		/// <summary>
		/// QueryCondition 中名为 name 的第一个非空值
		/// </summary>
		private static string Q(DataSet i, string name){
			DataTable t = i.Tables["QueryCondition"];
			return t == null ? "" : Rows(t).Where(r => Get(r, "Name") == name).Select(r => Get(r, "Value")).FirstOrDefault(v => v != "") ?? "";
		}

		/// <summary>
		/// 政策行的列非空且等于条件行的同名列
		/// </summary>
		private static bool Match(DataRow policy, DataRow q, string col){
			return S(policy[col]) != "" && S(policy[col]) == Get(q, col);
		}

		private DataRow Find(string table, string key, object value){
			string s = S(value);
			return Rows(T(table)).FirstOrDefault(r => S(r[key]) == s);
		}

		private string Look(string table, string key, object value, string col){
			DataRow r = Find(table, key, value);
			return r == null ? "" : S(r[col]);
		}

		private DataRow Order(string id){
			DataRow r = id == "" ? null : Find("Xs_OrderMain", "OrderMainID", id);
			if(r == null) throw new Refuse("单据不存在！");
			return r;
		}

		/// <summary>
		/// 订单的分录，按行号排序
		/// </summary>
		private DataRow[] Lines(string id){
			return Rows(T("Xs_OrderDetail")).Where(r => S(r["OrderMainID"]) == id).OrderBy(r => D(r["RowNo"])).ToArray();
		}

		/// <summary>
		/// 销售订单的审核级数（未定义时为 1）
		/// </summary>
		private int Levels(){
			DataRow f = Find("Gy_CheckFlow", "BillIdNumberCode", SalesOrder);
			int n = f == null ? 0 : (int)D(f["CheckLevels"]);
			return n < 1 ? 1 : n;
		}

		private static bool Flag(DataRow r){
			return r["TCheckFlag"] is bool && (bool)r["TCheckFlag"];
		}
	}
}
