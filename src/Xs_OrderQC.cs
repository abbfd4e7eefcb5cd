/*
 * Query-condition dialog used by the order list. OK closes the form only when the base class
 * CreateQueryConditionString returns true, and the default button restores the input controls.
 * After the dialog closes, the list reads QueryCondition and runs a query only if it is non-null.
 */
namespace ZENLEREX.Client.Xs
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
    using C1.Win.C1FlexGrid;
    using ZENLEREX.Win.Frm;
    using ZENLEREX.Win.Common;
    using ZENLEREX.Win.UserControl;

	/// <summary>
	/// Summary for Xs_OrderQC.
	/// </summary>
	public class Xs_OrderQC : FrmQueryConditionInput
	{
        private System.ComponentModel.Container components = null;

        public Xs_OrderQC()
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
            this.SuspendLayout();
            //
            //OkButton
            //
            this.OkButton.Visible = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            //
            //DefaultButton
            //
            this.DefaultButton.Visible = true;
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                      this.OkButton,
                                      this.DefaultButton});
            this.InputControlsStylesCode = "Xs_OrderQC";
            this.Name = "Xs_OrderQC";
            this.ResumeLayout(false);

		}
		#endregion

        //取消
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            // Restores the input controls without closing the dialog.
            this.InputControlResume();
        }

        //确定
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // A false result keeps the dialog open so the user can correct the input.
            if (this.CreateQueryConditionString())
                this.Close();
        }
	}
}
