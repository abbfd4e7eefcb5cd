/*
 * Shows the execution rows for one order in a list form, filled once when the form opens. The
 * caller sets ConditionCode and ConditionName, which are a column name and its key value, plus
 * three display values, and then shows the form. The load handler copies the display values into
 * header controls and runs a query whose single Name/Value condition row comes from those two
 * properties. The base list form sends that condition to the server object
 * "Xs_OrderExeSList_Query" and fills the grid from ReturnTable. Query, refresh and their separator
 * are hidden, so in practice the toolbar responds only to help and exit.
 */
namespace ZENLEREX.Client.Xs
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Resources;
    using C1.Win.C1FlexGrid;
    using ZENLEREX.Win.Common;
    using ZENLEREX.Win.Frm;
    using System.Windows.Forms;

	/// <summary>
	/// Summary for Xs_OrderExeSList.
	/// </summary>
	public class Xs_OrderExeSList : FrmList
	{
        private ToolBarButton ExitButton;
        private ToolBarButton RefreshButton;
        private ToolBarButton SysHelpButton;
        private ToolBarButton toolBarButton4;
        private ToolBarButton QueryButton;
        private string _ConditionCode;
        private string _ConditionName;
        private string _CusName;
        private string _OrderCode;
        private string _ForeignCurrName;
        /// <summary>
        /// Used as the Name of the query condition, e.g. "OrderMainID" when opened from the order
        /// list.
        /// </summary>
        public string ConditionCode
    	{
    		get { return this._ConditionCode; }
    		set { this._ConditionCode = value; }
    	}
    	
    	/// <summary>
    	/// Used as the Value of the query condition, i.e. the key of the order whose execution rows
    	/// are listed.
    	/// </summary>
    	public string ConditionName
    	{
    		get { return this._ConditionName; }
    		set { this._ConditionName = value; }
    	}
    	public string OrderCode
    	{
    		get { return this._OrderCode; }
    		set { this._OrderCode = value; }
    	}
    	public string ForeignCurrName
    	{
    		get { return this._ForeignCurrName; }
    		set { this._ForeignCurrName = value; }
    	}
    	public string CusName
    	{
    		get { return this._CusName; }
    		set { this._CusName = value; }
    	}
        private System.ComponentModel.IContainer components = null;
        public Xs_OrderExeSList()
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Xs_OrderExeSList));
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            // 
            // gridQuery1
            // 
            this.gridQuery1.Location = new System.Drawing.Point(0, 90);
            this.gridQuery1.Name = "gridQuery1";
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Size = new System.Drawing.Size(592, 233);
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton4,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
            // 
            // imageListBase
            // 
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            // 
            // TitleBar
            // 
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.Size = new System.Drawing.Size(592, 48);
            // 
            // RefreshButton
            // 
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            this.RefreshButton.Visible = false;
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.toolBarButton4.Visible = false;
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
            // QueryButton
            // 
            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "录入查询条件";
            this.QueryButton.Visible = false;
            // 
            // Xs_OrderExeSList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BrowseQueryConditionColmnsCode = "OrderMainID";
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Xs_OrderList_ExeCuteThing";
            this.Name = "Xs_OrderExeSList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Xs_OrderExeSList_Query";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Xs_OrderExeSList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

		}
		#endregion

        //查询
        private void QueryButtonOperation(bool bShowDialog)
        {
            // Builds a fresh one-row condition on every call, e.g. Name "OrderMainID" with Value
            // the selected order's key, and hands it to the base form's query.
            System.Data.DataSet QueryCondition = new DataSet();
            System.Data.DataTable QueryData = new DataTable("QueryCondition");
            QueryData.Columns.Add("Name");
            QueryData.Columns.Add("Value");
            System.Data.DataRow NewRow = QueryData.NewRow();
            NewRow["Name"] = _ConditionCode;
            NewRow["Value"] = _ConditionName;
            QueryData.Rows.Add(NewRow);
            QueryCondition.Tables.Add(QueryData);
            // The base list form runs its query from this property, so the condition must be
            // assigned before QueryOperation is called.
            this.QueryCondition = QueryCondition;
            if (this.QueryCondition != null)
                this.QueryOperation();
        }

        //Toolbar按纽
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons without a Tag, such as separators, are ignored.
            if (e.Button.Tag == null) return;
            switch (e.Button.Tag.ToString())
            {
                //帮助
                case "SysHelpButton":
                    // Help is raised by sending an F1 keystroke, so it goes through the same path
                    // as pressing F1.
                    System.Windows.Forms.SendKeys.Send("{F1}");
                    break;
                //退出
                case "ExitButton":
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        private void Xs_OrderExeSList_Load(object sender, System.EventArgs e)
        {
            // Header controls are found by name anywhere on the form and show the values the
            // caller passed in; they are not taken from the query result.
            CommonFunction.FindControl(this, "CusName").Text=_CusName;
            CommonFunction.FindControl(this, "OrderCode").Text=_OrderCode;
            CommonFunction.FindControl(this, "ForeignCurrName").Text=_ForeignCurrName;
            // The query runs once, here, after the properties have been set by the caller, so
            // changing them after load does not refresh the grid.
            this.QueryButtonOperation(false);
        }
	}
}
