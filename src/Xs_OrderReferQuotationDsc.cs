/*
 * Lets the user pick sales quotation entries as the source for an order, through the base
 * reference-selection form with the server query "Xs_OrderReferQuotation_Query". On OK, the grid
 * named by GridName must pass its own validation and hold at least one row. Its data table is then
 * wrapped in a new SelectData dataset and the form closes.
 */
namespace ZENLEREX.Client.Xs
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
    using C1.Win.C1FlexGrid;
    using ZENLEREX.Win.Frm;
    using ZENLEREX.Win.Common;
    using ZENLEREX.Win.UserControl;

	/// <summary>
	/// Summary for Xs_OrderReferQuotationDsc.
	/// </summary>
	public class Xs_OrderReferQuotationDsc : FrmBillDataSourceConsult
	{
		private System.ComponentModel.Container components = null;

		public Xs_OrderReferQuotationDsc()
		{
			//
			// Required for Win Form Designer support
			//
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
            this.AllSelectButton.Name = "AllSelectButton";
            this.AllClearButton.Name = "AllClearButton";
            this.OkButton.Name = "OkButton";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            this.CancelOperationButton.Name = "CancelOperationButton";
            this.QueryButton.Name = "QueryButton";
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(592, 325);
            this.ConsignGridName = "";
            this.InputTextStylesCode = "Xs_OrderReferQuotationDsc";
            this.Name = "Xs_OrderReferQuotationDsc";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Xs_OrderReferQuotation_Query";

		}
		#endregion
        //OK按钮事件
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // The grid is found by name and cast to GridInput; if its own validation fails, OK
            // does nothing.
            if (!((ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridName)).DataValidity()) return; //判断是否通过数据校验
            System.Data.DataTable BrowseData = ((ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridName)).GridDataSource; 

            // An empty grid means no quotation entry was chosen, so the form stays open.
            if (BrowseData.Rows.Count == 0)
            {
                MessageWindow.Show("请选定一条销售报价单分录！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                //存储用户选择的数据
                this.SelectData = new DataSet();
                this.SelectData.Tables.Add(BrowseData);
                this.Close();
            }
        }
	}
}
