/*
 * Main order list form. It queries orders with conditions entered in Xs_OrderQC, opens Xs_Order
 * detail forms to add, copy or browse orders, and opens an Xs_OrderExeSList window for the
 * selected order's execution rows. Toolbar clicks and the shortcut keys F5, Ctrl+F and Ctrl+C go
 * through the same operation methods, and copy and add must first pass a privilege check. Detail
 * forms receive the current row's condition, refreshed by base.UpdateBrowseRowQueryCondition,
 * together with the whole result table. They open as MDI children when this list has an MDI
 * parent, and otherwise as modal dialogs. The grid's OrderMainID column identifies the selected
 * order, and rows where it is empty or "0" are skipped.
 */
namespace ZENLEREX.Client.Xs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using C1.Win.C1FlexGrid;
    using ZENLEREX.Win.Common;
    using ZENLEREX.Win.Frm;
    using System.Windows.Forms;

	/// <summary>
	/// Summary for Xs_OrderList.
	/// </summary>
	public class Xs_OrderList : FrmList
	{
        private ToolBarButton AddButton;
        private ToolBarButton ExitButton;
        private ToolBarButton CopyButton;
        private ToolBarButton RefreshButton;
        private ToolBarButton SysHelpButton;
        private ToolBarButton toolBarButton5;
        private ToolBarButton toolBarButton4;
        private ToolBarButton BrowseButton;
        private ToolBarButton QueryButton;
        private ToolBarButton ExecSButton;
        private ToolBarButton toolBarButton2;
        private System.ComponentModel.IContainer components = null;
        public Xs_OrderList()
        {
            InitializeComponent();
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}
				
		#region Web Form Designer generated code
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Xs_OrderList));
            this.CopyButton = new System.Windows.Forms.ToolBarButton();
            this.AddButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.BrowseButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.ExecSButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            // 
            // gridQuery1
            // 
            this.gridQuery1.Name = "gridQuery1";
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.BrowseButton,
            this.CopyButton,
            this.AddButton,
            this.toolBarButton5,
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton4,
            this.ExecSButton,
            this.toolBarButton2,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1176, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
            // 
            // imageListBase
            // 
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            // 
            // TitleBar
            // 
            this.TitleBar.Name = "TitleBar";
            // 
            // CopyButton
            // 
            this.CopyButton.ImageIndex = 7;
            this.CopyButton.Tag = "CopyButton";
            this.CopyButton.Text = "复制";
            this.CopyButton.ToolTipText = "通过复制当前单据内容来新增一张单据(Ctrl+C)";
            // 
            // AddButton
            // 
            this.AddButton.ImageIndex = 3;
            this.AddButton.Tag = "AddButton";
            this.AddButton.Text = "新增";
            this.AddButton.ToolTipText = "新增一张单据(F5)";
            // 
            // toolBarButton5
            // 
            this.toolBarButton5.Pushed = true;
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // RefreshButton
            // 
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            this.RefreshButton.ToolTipText = "刷新当前表格内容";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // BrowseButton
            // 
            this.BrowseButton.ImageIndex = 6;
            this.BrowseButton.Tag = "BrowseButton";
            this.BrowseButton.Text = "浏览";
            this.BrowseButton.ToolTipText = "浏览当前单据详细内容";
            // 
            // QueryButton
            // 
            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "查询(Ctrl+F)";
            // 
            // ExecSButton
            // 
            this.ExecSButton.ImageIndex = 12;
            this.ExecSButton.Tag = "ExecSButton";
            this.ExecSButton.Text = "执行";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // Xs_OrderList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BrowseQueryConditionColmnsCode = "OrderMainID";
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Xs_OrderList";
            this.Name = "Xs_OrderList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Xs_Order_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Xs_OrderList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

		}
		#endregion

        //添加一条指定参照类型的记录
        private void AddRowOperation()
        {
            // The condition is refreshed even for a new order, so the detail form always receives
            // the current row's condition and the whole result table.
            base.UpdateBrowseRowQueryCondition();
            Xs_Order UI = new Xs_Order();
            UI.QueryCondition = base.BrowseRowQueryCondition;
            UI.QueryData = this.QueryReturnTable;
            // State 0 without Copy opens the detail form for a new, empty order.
            UI.OperationState = 0;
            // As an MDI child the form is shown non-modally and is not disposed here, because it
            // stays open after Show returns.
            if (this.MdiParent != null)
            {
                UI.MdiParent = this.MdiParent;
                UI.Show();
            }
            else
            {
                // ShowDialog returns only when the dialog closes, so the form can be disposed
                // right after it.
                UI.ShowDialog();
                UI.Dispose();
            }
        }

        //编辑一条指定参照类型的记录
        private void BrowseRowOperation(int OperationState,bool Copy)
        {
            // Returns early when there are no data rows, e.g. Fixed 1 and Count 1, or when the
            // cursor is on the last header row.
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
                return;
            // A null key or "0" counts as no order, so blank or placeholder rows cannot be opened.
            if (gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode] == null || gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode].ToString().Trim() == "0")
                return;
            base.UpdateBrowseRowQueryCondition();
            Xs_Order UI = new Xs_Order();
            // Copy true with state 0 (from the Copy button or Ctrl+C) starts a new order from the
            // selected one; state 2 with Copy false (from Browse or double-click) opens the
            // existing order.
            UI.Copy = Copy;
            UI.QueryCondition = base.BrowseRowQueryCondition;
            UI.OperationState = OperationState;
            UI.QueryData = this.QueryReturnTable;
            if (this.MdiParent != null)
            {
                UI.MdiParent = this.MdiParent;
                UI.Show();
            }
            else
            {
                UI.ShowDialog();
                UI.Dispose();
            }
        }

        //查询
        private void QueryButtonOperation(bool bShowDialog)
        {
            //如果要显示查询的对话框
            if (bShowDialog)
            {
                // Opens the condition dialog modally; its OK button closes it only after the base
                // form has built the condition.
                Xs_OrderQC SetQueryUI = new Xs_OrderQC();
                SetQueryUI.ShowDialog();
                // A null condition leaves the previous query condition and the grid unchanged.
                if (SetQueryUI.QueryCondition != null)
                {
                    this.QueryCondition = SetQueryUI.QueryCondition;
                    if (this.QueryCondition != null)
                        this.QueryOperation();
                }
                SetQueryUI.Dispose();
            }
            else
            {
                // Refresh reruns the last condition; before the first query it does nothing.
                if (this.QueryCondition != null)
                    this.QueryOperation();
            }
        }

        //DoubleClick
        private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
        {
            // Double-clicking a row does the same as the Browse button.
            this.BrowseRowOperation(2,false);
        }

        //Toolbar按纽
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button.Tag == null) return;
            // The privilege check runs before any action; only copy and add can be refused.
            if (!SecurityOperation(sender, e.Button.Tag.ToString())) return;
            switch (e.Button.Tag.ToString())
            {
                //复制
                case "CopyButton":
                        this.BrowseRowOperation(0,true);
                    break;
                //新增
                case "AddButton":
                    this.AddRowOperation();
                    break;
                //编辑
                case "BrowseButton":
                    this.BrowseRowOperation(2,false);
                    break;
                //刷新
                case "RefreshButton":
                    this.QueryButtonOperation(false);
                    break;
                //执行
                case "ExecSButton":
                    this.ExecSButtonOperation();
                    break;
                //帮助
                case "SysHelpButton":
                    System.Windows.Forms.SendKeys.Send("{F1}");
                    break;
                //退出
                case "ExitButton":
                    this.Close();
                    break;
                //查询
                case "QueryButton":
                    this.QueryButtonOperation(true);
                    break;
                default:
                    break;
            }
        }

        //权限控制
        private bool SecurityOperation(object sender, string KeyString)
        {
            // An empty key is allowed without a check.
            if (KeyString == "") return true;
            string AccessPrivilegeCode = "Xs_OrderInput_Edit";
            switch (KeyString)
            {
                //复制
                case "CopyButton":
                // Copy and add share one privilege code, because both create a new order.
                case "AddButton":
                    return CommonFunction.Security(AccessPrivilegeCode);
                default:
                    return true;
            }
        }

        //快捷键操作
        private void Xs_OrderList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.F5:
                    // Shortcuts follow the toolbar's Enabled state and repeat its privilege check,
                    // so a key cannot bypass a disabled or refused button.
                    if (AddButton.Enabled)
                    {
                        if (!SecurityOperation(sender, AddButton.Tag.ToString())) return;
                        AddRowOperation();
                    }
                    break;
                case System.Windows.Forms.Keys.F:
                    // ModifierKeys is read at the time of the key event, so F alone does nothing
                    // and only Ctrl+F opens the query dialog.
                    if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && QueryButton.Enabled)
                    {
                        this.QueryButtonOperation(true);
                    }
                    break;
                case System.Windows.Forms.Keys.C:
                    if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && CopyButton.Enabled)
                    {
                        if (!SecurityOperation(sender, CopyButton.Tag.ToString())) return;
                        this.BrowseRowOperation(0, true);
                    }
                    break;
            }
        }

        private void ExecSButtonOperation()
        {
            // Uses the same row guards as BrowseRowOperation, so execution rows are listed only
            // for a real order.
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
                return;
            if (gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode] == null || gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode].ToString().Trim() == "0")
                return;
            //执行
            if (this.gridQuery1.Row > this.gridQuery1.Rows.Fixed - 1)
            {
                // The execution list opens non-modally and is not given this form's MDI parent, so
                // several can be open at the same time.
                Xs_OrderExeSList mTform = new Xs_OrderExeSList();
                // Passes the key column's name and the row's key value; the execution list turns
                // them into its Name/Value query condition.
                mTform.ConditionCode = this.BrowseQueryConditionColmnsCode;
                // Reads "OrderMainID" directly, the same column that InitializeComponent sets as
                // BrowseQueryConditionColmnsCode.
                mTform.ConditionName = this.gridQuery1[this.gridQuery1.Row, "OrderMainID"].ToString().Trim();
                mTform.CusName = this.gridQuery1[this.gridQuery1.Row, "CusName"].ToString().Trim();
                mTform.OrderCode = this.gridQuery1[this.gridQuery1.Row, "OrderCode"].ToString().Trim();
                mTform.ForeignCurrName = this.gridQuery1[this.gridQuery1.Row, "ForeignCurrName"].ToString().Trim();
                mTform.Show();
            }
            else
            {
                MessageWindow.Show("网格当前行无数据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
	}
}
