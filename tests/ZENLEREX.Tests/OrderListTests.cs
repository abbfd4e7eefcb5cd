/*
 * Drives the sales order list form through Ui. Each test resets the data with Ui.Start, opens the
 * list, and queues answers for the condition dialog (Xs_OrderQC) and any message boxes before it
 * clicks the toolbar button that raises them. QueriedList bundles that query path. The tests then
 * read the list's QueryReturnTable and its gridQuery1 grid, or the forms the list opens for
 * browsing, copying and the execution list.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Xs;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Tests
{
    public class OrderListTests
    {
        /// <summary>
        /// Answers are queued before the click because Ui.Click runs under Ui.Act, which closes an
        /// unanswered dialog as a failure and fails if any step is left over. An empty cusCode
        /// queries every customer's orders.
        /// </summary>
        private static Xs_OrderList QueriedList(string cusCode = "")
        {
            Xs_OrderList list = new Xs_OrderList();
            list.Show();
            Ui.Answer(Ui.On<Xs_OrderQC>(qc =>
            {
                qc.FindControl("CusCode").Text = cusCode;
                Ui.ClickButton(qc, "OkButton");
            }));
            Ui.Click(list, "QueryButton");
            return list;
        }

        [Fact]
        public void QueryFiltersByConditionsAndRefreshReruns()
        {
            Ui.Start();
            Xs_OrderList list = new Xs_OrderList();
            list.Show();
            // Refresh before any query leaves QueryReturnTable null, because there are no
            // conditions yet to rerun.
            Ui.Click(list, "RefreshButton");
            Assert.Null(list.QueryReturnTable);
            Ui.Answer(Ui.On<Xs_OrderQC>(qc =>
            {
                qc.FindControl("CusCode").Text = "C002";
                qc.FindControl("BillDateBegin").Text = "2026-11-01";
                Ui.ClickButton(qc, "OkButton");
            }));
            Ui.Click(list, "QueryButton");
            DataAssert.Rows(list.QueryReturnTable, "OrderCode", "XD012026110002");
            Assert.Equal("北京远大实业有限公司", ((GridQuery)Ui.Field(list, "gridQuery1"))[1, "CusName"]);
            // The expected WholeMoney is 10.9 × 24 = 261.6, compared as a decimal.
            Assert.Equal(10.9m * 24, list.QueryReturnTable.Rows[0]["WholeMoney"]);
            // Refresh reruns the last conditions, so the same single order comes back.
            Ui.Click(list, "RefreshButton");
            DataAssert.Rows(list.QueryReturnTable, "OrderCode", "XD012026110002");
            list.Close();
        }

        [Fact]
        public void QueryDialogDefaultRestoresTheDefaultsAndClosingQueriesNothing()
        {
            Ui.Start();
            Xs_OrderList list = new Xs_OrderList();
            list.Show();
            Ui.Answer(Ui.On<Xs_OrderQC>(qc =>
            {
                qc.FindControl("CusCode").Text = "C001";
                qc.FindControl("BillDateEnd").Text = "2020-01-01";
                // DefaultButton undoes the values typed above: the customer goes back to empty and
                // the end date to today.
                Ui.ClickButton(qc, "DefaultButton");
                Assert.Equal("", qc.FindControl("CusCode").Text);
                Assert.Equal(System.DateTime.Today.ToString("yyyy-MM-dd"), qc.FindControl("BillDateEnd").Text);
            }));
            // The step ends without OK, so Ui.On closes the still-visible dialog, and the list
            // gets no result table.
            Ui.Click(list, "QueryButton");
            Assert.Null(list.QueryReturnTable);
            list.Close();
        }

        [Fact]
        public void DoubleClickBrowsesTheCurrentOrder()
        {
            Ui.Start();
            Xs_OrderList list = QueriedList();
            string shown = null;
            Ui.Answer(Ui.On<Xs_Order>(order => shown = order.FindControl("OrderCode").Text + "/" + order.OperationState));
            // The double click opens the order form modally, so it runs inside Ui.Act, which lets
            // the queued step record code and state before Ui.On closes the form.
            Ui.Act(() => Ui.Call(Ui.Field(list, "gridQuery1"), "OnDoubleClick", System.EventArgs.Empty));
            // The first listed order is shown in browse state 2.
            Assert.Equal("XD012026110001/2", shown);
            list.Close();
        }

        [Fact]
        public void CopyOpensANewOrderWithTheSourceLines()
        {
            Ui.Start();
            Xs_OrderList list = QueriedList();
            Ui.Answer(Ui.On<Xs_Order>(order =>
            {
                // Copy opens in add state 0 with the next ID and code, as a new order would, while
                // the customer and lines come from the selected order.
                Assert.Equal(0, order.OperationState);
                Assert.Equal("3", order.FindControl("OrderMainID").Text);
                // The code is the prefix, the current year and month, then a four-digit sequence:
                // 0003, after the two existing orders.
                Assert.Equal("XD01" + System.DateTime.Today.ToString("yyyyMM") + "0003", order.FindControl("OrderCode").Text);
                Assert.Equal("C001", order.FindControl("CusCode").Text);
                GridInput grid = (GridInput)order.FindControl("Grid");
                Assert.Equal(2, grid.AvailabilityDataRows);
                Assert.Equal("M002", grid[2, "MaterialCode"]);
            }));
            Ui.Click(list, "CopyButton");
            list.Close();
        }

        [Fact]
        public void ExecutionListShowsOrderedDeliveredAndOpenQuantities()
        {
            Ui.Start();
            Xs_OrderList list = QueriedList("C001");
            Ui.Click(list, "ExecSButton");
            // ExecS opens the execution list without a modal dialog, so the test finds it among
            // the open forms instead of answering it.
            Xs_OrderExeSList exe = Application.OpenForms.OfType<Xs_OrderExeSList>().Single();
            Assert.Equal("上海华东贸易有限公司", CommonFunction.FindControl(exe, "CusName").Text);
            Assert.Equal("XD012026110001", CommonFunction.FindControl(exe, "OrderCode").Text);
            Assert.Equal("人民币", CommonFunction.FindControl(exe, "ForeignCurrName").Text);
            GridQuery grid = (GridQuery)Ui.Field(exe, "gridQuery1");
            Assert.Equal(new object[] { 10m, 4m, 6m }, new[] { grid[1, "Quantity"], grid[1, "ExeQuantity"], grid[1, "NoExeQuantity"] });
            Assert.Equal(0m, grid[2, "ExeQuantity"]);
            exe.Close();
            list.Close();
        }

        [Fact]
        public void AddAndCopyAreRefusedWithoutTheEditRight()
        {
            // U02 lacks the edit right. Each refusal is a message box, so it is answered and
            // recorded before its click.
            Ui.Start("U02");
            Xs_OrderList list = QueriedList();
            Ui.Answer(Ui.Message());
            Ui.Click(list, "AddButton");
            Ui.Answer(Ui.Message());
            Ui.Click(list, "CopyButton");
            Assert.Equal(new[] { "您没有此功能的操作权限！", "您没有此功能的操作权限！" }, Ui.Messages);
            // Neither button opened an order form.
            Assert.Empty(Application.OpenForms.OfType<Xs_Order>());
            list.Close();
        }
    }
}
