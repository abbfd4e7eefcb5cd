/*
 * Drives the sales order form (Xs_Order) through Ui, against a fresh copy of the data in each
 * test. Open reproduces what the list does: it queries every order through the shared service,
 * then gives the form the chosen row's ID as its condition, an operation state and the whole
 * result for navigation. The tests use the states as 0 add, 1 edit and 2 browse. Tests type into
 * header inputs, edit grid cells and press toolbar buttons or keys. They then check the form's
 * fields, button states and recorded messages, and through Stored, what the server's data file now
 * holds.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Xs;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Tests
{
    public class OrderTests
    {
        /// <summary>Answers the audit dialog with its 审核 button.</summary>
        private static readonly Func<Form, bool> Audit = Ui.On<ZENLEREX.Client.Gy.Gy_MultiCheck>(check => ((Button)Ui.Field(check, "CheckButton")).PerformClick());

        /// <summary>Opens the order form as the list does for its row (0 = the first order).</summary>
        private static Xs_Order Open(int state, int row = 0)
        {
            // Lists every order through the shared client service, as the list would; an empty
            // CusCode condition matches every customer.
            DataSet all = new DataSet();
            DataSet request = new DataSet("Xs_Order_ConditionQuery");
            request.Tables.Add(Condition("CusCode", ""));
            Assert.True(StaticVariable.sZENLEREXWebService.Execute(request, ref all));
            Xs_Order order = new Xs_Order();
            // The form gets the chosen row's ID as its condition, a state, and the whole result as
            // QueryData; its row buttons and delete walk through QueryData.
            order.QueryCondition = Condition("OrderMainID", all.Tables["ReturnTable"].Rows[row]["OrderMainID"].ToString());
            order.OperationState = state;
            order.QueryData = all.Tables["ReturnTable"];
            order.Show();
            return order;
        }

        private static DataTable Condition(string name, string value)
        {
            // Builds a one-row Name/Value table named QueryCondition. Callers can add rows; the
            // audit request in EditSavesAsUpdateAndAnAuditedOrderCannotBeEditedOrDeleted adds
            // Checker.
            DataTable t = new DataTable("QueryCondition");
            t.Columns.Add("Name");
            t.Columns.Add("Value");
            t.Rows.Add(name, value);
            return t;
        }

        private static string Text(Xs_Order order, string name)
        {
            return order.FindControl(name).Text;
        }

        private static GridInput Grid(Xs_Order order)
        {
            return (GridInput)order.FindControl("Grid");
        }

        /// <summary>The order as the server now has it, read from the data file anew.</summary>
        private static DataSet Stored(string file, string id)
        {
            DataSet result = new DataSet();
            DataSet request = new DataSet("Xs_Order_QueryOne");
            request.Tables.Add(Condition("OrderMainID", id));
            // Uses a new service on the same file instead of StaticVariable.sZENLEREXWebService,
            // so the result shows what was saved. A failed query yields a table named Exception,
            // which DeleteAsksThenShowsTheNextOrder checks.
            new ZENLEREX.WebService.ZENLEREXWebService(file).Execute(request, ref result);
            return result;
        }

        [Fact]
        public void AddGetsANewCodeAndEachGridEditRecomputesTheAmounts()
        {
            Ui.Start();
            Xs_Order order = Open(0);
            // Add state gives the next ID, 3, and a code made of the prefix, the year and month,
            // and sequence 0003.
            Assert.Equal("3", Text(order, "OrderMainID"));
            Assert.Equal("XD01" + DateTime.Today.ToString("yyyyMM") + "0003", Text(order, "OrderCode"));
            // Leaving CusCode looks up the customer and fills in its name.
            Ui.Type(order.FindControl("CusCode"), "C001");
            Assert.Equal("上海华东贸易有限公司", Text(order, "CusName"));
            GridInput grid = Grid(order);
            Ui.Edit(grid, 1, "MaterialCode", "M001");
            // Picking M001 fills in the unit, a 13% tax rate and a tax unit price of 11.3, and
            // locks AssiQuantity for this material.
            Assert.Equal(new object[] { "件", 0.13m, 11.3m, false }, new[] { grid[1, "UnitName"], grid[1, "TaxRate"], grid[1, "TaxUnitPrice"], grid.Cols["AssiQuantity"].AllowEditing });
            Assert.Equal(3, grid.Rows.Count);
            Ui.Edit(grid, 1, "Quantity", 10m);
            // Quantity 10 at 11.3 gives WholeMoney 113. At 13%, BillMoney is 113 / 1.13 = 100,
            // TaxMoney is 13 and UnitPrice is 100 / 10 = 10. The Cap amounts equal these, matching
            // a rate of 1 (compare 113 × 7 = 791 in the next test).
            Assert.Equal(new object[] { 113m, 100m, 13m, 10m, 113m, 13m }, new[] { grid[1, "WholeMoney"], grid[1, "BillMoney"], grid[1, "TaxMoney"], grid[1, "UnitPrice"], grid[1, "CapWholeMoney"], grid[1, "CapTaxMoney"] });
            Ui.Edit(grid, 1, "WholeMoney", 226m);
            // Editing WholeMoney works backwards: 226 / 10 = 22.6 per unit, 226 / 1.13 = 200
            // before tax, and 26 tax.
            Assert.Equal(new object[] { 22.6m, 200m, 26m }, new[] { grid[1, "TaxUnitPrice"], grid[1, "BillMoney"], grid[1, "TaxMoney"] });
            Ui.Edit(grid, 1, "TaxRate", 0m);
            // With a zero rate the whole amount counts as before tax: 226, with no tax.
            Assert.Equal(new object[] { 226m, 0m, 226m }, new[] { grid[1, "BillMoney"], grid[1, "TaxMoney"], grid[1, "CapBillMoney"] });
            Ui.Edit(grid, 1, "TaxUnitPrice", 0m);
            // A zero tax unit price clears WholeMoney to null, not to 0.
            Assert.Null(grid[1, "WholeMoney"]);

            Ui.Edit(grid, 2, "MaterialCode", "M002");
            Ui.Edit(grid, 2, "Quantity", 20m);
            // 20 units of M002 show 2 in AssiQuantity, so M002 converts at 10 units per auxiliary
            // unit.
            Assert.Equal(2m, grid[2, "AssiQuantity"]);
            Ui.Edit(grid, 2, "AssiQuantity", 3m);
            // Entering 3 auxiliary units works back to 30 units, and 1500 / 30 = 50 per unit.
            Assert.Equal(new object[] { 30m, 1500m }, new[] { grid[2, "Quantity"], grid[2, "WholeMoney"] });
            Ui.Edit(grid, 3, "MaterialCode", "M003");
            Ui.Edit(grid, 3, "Quantity", 40m);
            Ui.Edit(grid, 3, "AssiQuantity", 4m);
            // For M003 both quantities stay as entered, and the rate is derived from them instead:
            // 40 / 4 = 10.
            Assert.Equal(new object[] { 40m, 10m }, new[] { grid[3, "Quantity"], grid[3, "ConverRate"] });
            // The sum label adds the lines' quantities: 10 + 30 + 40 = 80.
            Assert.Contains("数量: 80", ((Control)Ui.Field(grid, "SumLabel")).Text);
            order.Close();
        }

        [Fact]
        public void HeaderLeaveEventsRepriceAndRecomputeTheLocalAmounts()
        {
            Ui.Start();
            Xs_Order order = Open(2);
            Ui.Click(order, "UpdateButton");
            GridInput grid = Grid(order);
            Assert.Equal("KH-001", grid[1, "CusMaterialCode"]);
            // AccRate stays read-only until a non-standard currency is chosen. USD brings its
            // name, rate 7 and StandardFlag 0, and unlocks the rate.
            Assert.True(((MyInputText)order.FindControl("AccRate")).ReadOnly);
            Ui.Type(order.FindControl("ForeignCurrCode"), "USD");
            Assert.Equal(new[] { "美元", "7", "0" }, new[] { Text(order, "ForeignCurrName"), Text(order, "AccRate"), Text(order, "StandardFlag") });
            Assert.False(((MyInputText)order.FindControl("AccRate")).ReadOnly);
            Assert.Equal(791m, grid[1, "CapWholeMoney"]);
            Ui.Type(order.FindControl("AccRate"), "8");
            // Typing rate 8 recomputes all three amounts: 113 × 8 = 904, 100 × 8 = 800, 13 × 8 =
            // 104.
            Assert.Equal(new object[] { 904m, 800m, 104m }, new[] { grid[1, "CapWholeMoney"], grid[1, "CapBillMoney"], grid[1, "CapTaxMoney"] });
            Ui.Type(order.FindControl("CusCode"), "C003");
            Assert.Equal(new object[] { 12m, 1.5m, 15m, "" }, new[] { grid[1, "PriceStandard"], grid[1, "TaxUnitPrice"], grid[1, "WholeMoney"], grid[1, "CusMaterialCode"] ?? "" });
            order.Close();
        }

        [Fact]
        public void SaveValidatesTheHeaderAndLinesWarnsBelowTheLimitPriceAndInserts()
        {
            // Each rejected save answers one message box. The checks run on the header first, then
            // on the lines, and each failure stops the save.
            string file = Ui.Start();
            Xs_Order order = Open(0);
            Ui.Answer(Ui.Message());
            Ui.Click(order, "SaveButton");
            Ui.Type(order.FindControl("CusCode"), "C999");
            Ui.Answer(Ui.Message());
            Ui.Click(order, "SaveButton");
            Ui.Type(order.FindControl("CusCode"), "C002");
            GridInput grid = Grid(order);
            Ui.Edit(grid, 1, "MaterialCode", "M001");
            Ui.Answer(Ui.Message());
            Ui.Click(order, "SaveButton");
            Ui.Edit(grid, 1, "Quantity", 10m);
            Ui.Edit(grid, 1, "TaxUnitPrice", 5m);
            Ui.Edit(grid, 1, "CusMaterialCode", "X1");
            // Two boxes appear. First comes the warning that 5 is below the line's lowest price of
            // 10, then the check tied to the customer material code just typed. The save still
            // stops, so the state stays 0.
            Ui.Answer(Ui.Message(), Ui.Message());
            Ui.Click(order, "SaveButton");
            Assert.Equal(new[] { "\"客户\"不能为空！", "\"客户\"[C999]不存在！", "第1行\"数量\"不能为空！",
                "第(1)行产品的含税单价(5.0000)小于最低单价(10.0000)！", "第1行\"客户产品名称\"不能为空！" }, Ui.Messages);
            Assert.Equal(0, order.OperationState);
            // Clearing that code and setting FYPrice lets the save through, though the price
            // warning appears once more.
            Ui.Edit(grid, 1, "CusMaterialCode", null);
            Ui.Type(order.FindControl("FYPrice"), "1");
            Ui.Answer(Ui.Message());
            Ui.Click(order, "SaveButton");
            // A successful insert moves the form to browse, with Update and Check enabled.
            Assert.Equal(2, order.OperationState);
            Assert.True(Ui.Button(order, "UpdateButton").Enabled && Ui.Button(order, "CheckButton").Enabled);
            DataSet stored = Stored(file, "3");
            Assert.Equal("C002", stored.Tables["MainTable"].Rows[0]["CusCode"]);
            // The stored line is 10 × 5 = 50. Its OutPrice of 4 equals the tax unit price of 5
            // less the FYPrice of 1.
            Assert.Equal(new[] { 50m }, stored.Tables["DetailTable"].Rows.Cast<DataRow>().Select(r => (decimal)r["WholeMoney"]));
            Assert.Equal(new[] { 1m, 4m }, new[] { "FYPrice", "OutPrice" }.Select(n => (decimal)stored.Tables["DetailTable"].Rows[0][n]));
            // After the save the form shows C002's customer name.
            Assert.Equal("北京远大实业有限公司", Text(order, "CusName"));
            order.Close();
        }

        [Fact]
        public void EditSavesAsUpdateAndAnAuditedOrderCannotBeEditedOrDeleted()
        {
            string file = Ui.Start();
            Xs_Order order = Open(2);
            // F3 switches a browsed order into edit, state 1.
            Ui.Press(order, Keys.F3);
            Assert.Equal(1, order.OperationState);
            GridInput grid = Grid(order);
            Ui.Edit(grid, 1, "Quantity", 20m);
            Ui.Edit(grid, 3, "MaterialCode", "M003");
            // Delete on the grid's view removes the current line, which is the third line, made
            // current by the last Edit.
            Ui.Call((DataGridView)Ui.Field(grid, "View"), "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(2, grid.AvailabilityDataRows);
            Ui.Press(order, Keys.F6);
            Assert.Equal(2, order.OperationState);
            Assert.Equal(new[] { 226m, 1130m }, Stored(file, "1").Tables["DetailTable"].Rows.Cast<DataRow>().Select(r => (decimal)r["WholeMoney"]));
            Ui.Press(order, Keys.F3);
            // The order is audited outside the form, through the service with a Checker row added
            // to the condition, while the form is still in edit.
            DataSet audited = new DataSet(), request = new DataSet("Xs_Order_Check");
            request.Tables.Add(Condition("OrderMainID", "1"));
            request.Tables[0].Rows.Add("Checker", "U01");
            Assert.True(StaticVariable.sZENLEREXWebService.Execute(request, ref audited));
            Ui.Answer(Ui.Message());
            // The save then finds the order audited and refuses it, and the form stays in edit.
            Ui.Press(order, Keys.F6);
            Assert.Equal(new[] { "当前单据已审核,不能修改！" }, Ui.Messages);
            Assert.Equal(1, order.OperationState);
            order.Close();
            // The second list order opens with a checker name shown. With Update and Delete
            // disabled, F3 leaves it in browse.
            order = Open(2, 1);
            Assert.Equal("张三", Text(order, "CheckerName"));
            Assert.False(Ui.Button(order, "UpdateButton").Enabled || Ui.Button(order, "DelButton").Enabled);
            Ui.Press(order, Keys.F3);
            Assert.Equal(2, order.OperationState);
            order.Close();
        }

        [Fact]
        public void DeleteAsksThenShowsTheNextOrder()
        {
            string file = Ui.Start();
            Xs_Order order = Open(2);
            // Answering No keeps the order. Yes deletes it, removes its row from QueryData and
            // moves to the next order.
            Ui.Answer(Ui.Message(DialogResult.No));
            Ui.Click(order, "DelButton");
            Assert.Equal("XD012026110001", Text(order, "OrderCode"));
            Ui.Answer(Ui.Message(DialogResult.Yes));
            Ui.Click(order, "DelButton");
            Assert.Equal("XD012026110002", Text(order, "OrderCode"));
            Assert.Equal(1, order.QueryData.Rows.Count);
            // Querying the deleted ID fails, so the result holds only a table named Exception.
            Assert.Equal("Exception", Stored(file, "1").Tables[0].TableName);
            order.Close();
        }

        [Fact]
        public void QuitLeavesAddAndShowsTheListOrderAgain()
        {
            Ui.Start();
            Xs_Order order = Open(0);
            // Quit drops the unsaved add and returns to browse on the list's chosen order, with
            // its inputs read-only.
            Ui.Type(order.FindControl("CusCode"), "C002");
            Ui.Click(order, "QuitButton");
            Assert.Equal(2, order.OperationState);
            Assert.Equal("C001", Text(order, "CusCode"));
            Assert.True(((MyInputText)order.FindControl("CusCode")).ReadOnly);
            // F5 starts a new add with the customer cleared and PriceMode 0.
            Ui.Press(order, Keys.F5);
            Assert.Equal(0, order.OperationState);
            Assert.Equal("", Text(order, "CusCode"));
            Assert.Equal("0", Text(order, "PriceMode"));
            order.Close();
        }

        [Fact]
        public void AuditDoesEachLevelThenAbandonClearsIt()
        {
            Ui.Start();
            Xs_Order order = Open(2);
            // At the first audit level, the checker, name and date are filled in but TCheckFlag
            // stays False, and Update, Delete and Close are disabled.
            Ui.Answer(Audit);
            Ui.Click(order, "CheckButton");
            Assert.Equal(new[] { "U01", "张三", DateTime.Today.ToString("yyyy-MM-dd"), "False" }, new[] { "Checker", "CheckerName", "CheckDate", "TCheckFlag" }.Select(n => Text(order, n)));
            Assert.False(Ui.Button(order, "UpdateButton").Enabled || Ui.Button(order, "DelButton").Enabled || Ui.Button(order, "CloseButton").Enabled);
            // The second audit sets TCheckFlag, disables Check, and enables Close and
            // AbandonCheck.
            Ui.Answer(Audit);
            Ui.Click(order, "CheckButton");
            Assert.Equal("True", Text(order, "TCheckFlag"));
            Assert.False(Ui.Button(order, "CheckButton").Enabled);
            Assert.True(Ui.Button(order, "CloseButton").Enabled && Ui.Button(order, "AbandonCheckButton").Enabled);
            // Abandoning clears the checker fields and the flag, and enables Update and Check
            // again.
            Ui.Click(order, "AbandonCheckButton");
            Assert.Equal(new[] { "", "", "False" }, new[] { "Checker", "CheckerName", "TCheckFlag" }.Select(n => Text(order, n)));
            Assert.True(Ui.Button(order, "UpdateButton").Enabled && Ui.Button(order, "CheckButton").Enabled);
            order.Close();

            // U02 lacks the audit right, so the click only shows the refusal and nothing is
            // audited.
            Ui.Start("U02");
            order = Open(2);
            Ui.Answer(Ui.Message());
            Ui.Click(order, "CheckButton");
            Assert.Equal(new[] { "您没有此功能的操作权限！" }, Ui.Messages);
            Assert.Equal("", Text(order, "Checker"));
            order.Close();
        }

        [Fact]
        public void CloseNeedsAKnownReasonAndOpenReopens()
        {
            string file = Ui.Start();
            // After one audit click on this order, Close can be clicked; Ui.Click fails on a
            // disabled button.
            Xs_Order order = Open(2, 1);
            Ui.Answer(Audit);
            Ui.Click(order, "CheckButton");
            // Inside the dialog step, a nested Ui.Answer queues the two boxes raised by OK: empty
            // reason, then unknown code 99. The dialog is still open when the step ends, so Ui.On
            // closes it and the order is not closed.
            Ui.Answer(Ui.On<Xs_OrderClose>(close =>
            {
                Ui.Answer(Ui.Message(), Ui.Message());
                Ui.ClickButton(close, "OkButton");
                Ui.Type(close.FindControl("CloseReasonCode"), "99");
                Ui.ClickButton(close, "OkButton");
            }));
            Ui.Click(order, "CloseButton");
            Assert.Equal(new[] { "\"关闭原因\"不能为空！", "此关闭原因不存在！" }, Ui.Messages);
            Assert.Equal("0", Text(order, "CloseDownFlag"));
            Ui.Answer(Ui.On<Xs_OrderClose>(close =>
            {
                Ui.Type(close.FindControl("CloseReasonCode"), "01");
                // Leaving the reason code fills in its name.
                Assert.Equal("客户取消", close.FindControl("CloseReasonName").Text);
                Ui.ClickButton(close, "OkButton");
            }));
            Ui.Click(order, "CloseButton");
            // CloseDownFlag 2 and the stored reason code mark the order closed. Close and
            // AbandonCheck are then disabled, and Open sets the flag back to 0.
            Assert.Equal("2", Text(order, "CloseDownFlag"));
            Assert.Equal("01", Stored(file, "2").Tables["MainTable"].Rows[0]["CloseReasonCode"]);
            Assert.False(Ui.Button(order, "CloseButton").Enabled || Ui.Button(order, "AbandonCheckButton").Enabled);
            Ui.Click(order, "OpenButton");
            Assert.Equal("0", Text(order, "CloseDownFlag"));
            Assert.True(Ui.Button(order, "CloseButton").Enabled);
            order.Close();
        }

        [Fact]
        public void QuotationImportFillsTheOrderAndLocksItsSource()
        {
            Ui.Start();
            Xs_Order order = Open(0);
            // The quotation dialog lists C001's two lines. After AllClear the count is 0 and OK
            // only raises the selection message; AllSelect followed by OK imports both lines.
            Ui.Answer(Ui.On<Xs_OrderReferQuotationDsc>(dsc =>
            {
                GridInput lines = (GridInput)dsc.FindControl("Grid");
                Ui.Type(dsc.FindControl("CusCode"), "C001");
                Ui.ClickButton(dsc, "QueryButton");
                Assert.Equal(2, lines.AvailabilityDataRows);
                Ui.ClickButton(dsc, "AllClearButton");
                Assert.Equal(0, lines.AvailabilityDataRows);
                Ui.Answer(Ui.Message());
                Ui.ClickButton(dsc, "OkButton");
                Ui.ClickButton(dsc, "AllSelectButton");
                Ui.ClickButton(dsc, "OkButton");
            }));
            Ui.Click(order, "QuotationButton");
            Assert.Equal(new[] { "请选定一条销售报价单分录！" }, Ui.Messages);
            // The header comes from the quotation, while OrderMainID stays the new one, 3.
            Assert.Equal(new[] { "C001", "上海华东贸易有限公司", "BJ001", "3" }, new[] { "CusCode", "CusName", "QuotationCode", "OrderMainID" }.Select(n => Text(order, n)));
            GridInput grid = Grid(order);
            Assert.Equal(new object[] { "M001", 226m, 200m, 26m, "M002", 1695m }, new[] { grid[1, "MaterialCode"], grid[1, "WholeMoney"], grid[1, "BillMoney"], grid[1, "TaxMoney"], grid[2, "MaterialCode"], grid[2, "WholeMoney"] });
            // An imported order locks the customer, currency, sell type, material column and
            // insert row, and Delete removes no line.
            Assert.True(((MyInputText)order.FindControl("CusCode")).ReadOnly && ((MyInputText)order.FindControl("ForeignCurrCode")).ReadOnly);
            Assert.False(order.FindControl("SellTypeCode").Enabled || grid.Cols["MaterialCode"].AllowEditing || grid.ShowInsert);
            Ui.Call(grid, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(3, grid.Rows.Count);
            // Saving, then starting a new add with F5, unlocks them again.
            Ui.Press(order, Keys.F6);
            Ui.Press(order, Keys.F5);
            Assert.True(grid.ShowInsert && grid.Cols["MaterialCode"].AllowEditing && !((MyInputText)order.FindControl("CusCode")).ReadOnly);
            order.Close();
        }

        [Fact]
        public void NavigationMovesThroughTheListOrders()
        {
            Ui.Start();
            Xs_Order order = Open(2);
            // Top and Head go to the first order. Down goes to the next order and stays on the
            // last. End goes to the last order.
            Ui.Click(order, "TopRowButton");
            Assert.Equal("XD012026110001", Text(order, "OrderCode"));
            Ui.Click(order, "DownRowButton");
            Assert.Equal("XD012026110002", Text(order, "OrderCode"));
            Ui.Click(order, "DownRowButton");
            Assert.Equal("XD012026110002", Text(order, "OrderCode"));
            Ui.Click(order, "HeadRowButton");
            Assert.Equal("XD012026110001", Text(order, "OrderCode"));
            Ui.Click(order, "EndRowButton");
            Assert.Equal("北京远大实业有限公司", Text(order, "CusName"));
            Assert.Equal(24m, Grid(order)[1, "Quantity"]);
            order.Close();
        }

        [Fact]
        public void BalanceShowsTheCustomersFigures()
        {
            Ui.Start();
            Xs_Order order = Open(2);
            // The balance form opens without a modal dialog, for the current customer, and shows
            // its figures with two decimals.
            Ui.Click(order, "QueryBalanceButton");
            Xs_OrderBalance balance = Application.OpenForms.OfType<Xs_OrderBalance>().Single();
            Assert.Equal("C001", balance.CusCode);
            Assert.Equal(new[] { "50000.00", "20000.00", "30000.00", "100000.00", "80000.00" }, new[] { "CusBalance", "CusCashBalance", "Cashable", "CusCreditBalance", "Creditable" }.Select(n => balance.FindControl(n).Text));
            balance.Close();
            order.Close();
        }
    }
}
