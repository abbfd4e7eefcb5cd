/*
 * Loads one customer's balance figures into an input form when the form opens. The load handler
 * asks the shared data helper for the request structure of "Xs_OrderBalance_Query", adds a
 * QueryCondition table with a single Name/Value row carrying CusCode, and sends it through the
 * shared web service. On success, the first row of BillDataTable fills five named input controls;
 * on failure, the message from the returned Exception table is shown. CusCode must be set before
 * the form is shown, because the load handler reads it.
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
	/// Summary for Xs_OrderBalance.
	/// </summary>
	public class Xs_OrderBalance : FrmQueryConditionInput
	{		
        public Xs_OrderBalance()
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
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Xs_OrderBalance";
            this.Name = "Xs_OrderBalance";
            this.Load += new System.EventHandler(this.Xs_OrderBalance_Load);
            this.StateExplain = false;

		}
		#endregion

        
		private System.ComponentModel.Container components = null;

        private void Xs_OrderBalance_Load(object sender, System.EventArgs e)
        {
            // The server supplies the table layout of the request, so this form only appends the
            // condition table rather than building the whole request itself.
            AccessDataSet MyAccessDataSet = new AccessDataSet();
            //取得数据集的结构
            System.Data.DataSet DataSetForServer = MyAccessDataSet.CreatInDataSet("Xs_OrderBalance_Query");
            DataTable ConditionForServer = new DataTable("QueryCondition");
            ConditionForServer.Columns.Add("Name");
            ConditionForServer.Columns.Add("Value");
            DataRow MyConditionForServer = ConditionForServer.NewRow();
            // The condition is a name/value pair, e.g. Name "CusCode", Value the code set by the
            // caller, so the server reads it by name rather than by position.
            MyConditionForServer["Name"] = "CusCode";
            MyConditionForServer["Value"] = this.CusCode;
            ConditionForServer.Rows.Add(MyConditionForServer);
            DataSetForServer.Tables.Add(ConditionForServer);
            DataSet ReturnData = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(DataSetForServer, ref ReturnData)) //如果HXXD.Win.Common.StaticVariable.WebService接收不出错
            {
                // An empty result leaves the controls as they are, and no message is shown.
                if (ReturnData.Tables["BillDataTable"].Rows.Count > 0)
                {
                    // Each control is looked up by its style name and receives the text of the
                    // column with the same name, so a renamed column or control breaks this
                    // mapping.
                    base.FindControl("CusBalance").Text = ReturnData.Tables["BillDataTable"].Rows[0]["CusBalance"].ToString();
                    base.FindControl("CusCashBalance").Text = ReturnData.Tables["BillDataTable"].Rows[0]["CusCashBalance"].ToString();
                    base.FindControl("Cashable").Text = ReturnData.Tables["BillDataTable"].Rows[0]["Cashable"].ToString();
                    base.FindControl("CusCreditBalance").Text = ReturnData.Tables["BillDataTable"].Rows[0]["CusCreditBalance"].ToString();
                    base.FindControl("Creditable").Text = ReturnData.Tables["BillDataTable"].Rows[0]["Creditable"].ToString();
                }
            }
            else
            {
                // The failure branch expects the response to hold an Exception table with at least
                // one row.
                MessageWindow.Show(ReturnData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
           
        }
        //是否删除
        public string DeletedState;
        public string _Deleted
        {
            get { return DeletedState; }
            set { DeletedState = value; }
        }
        public string _CusCode;
        /// <summary>
        /// Read only in the load handler, so a value set after the form has loaded has no effect.
        /// </summary>
        public string CusCode
        {
            get { return _CusCode; }
            set { _CusCode = value; }
        }
	}
}
