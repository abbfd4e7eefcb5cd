/*
 * Collects a close reason for an order through an input form and hands it back through two
 * read-only properties. The OK handler requires both the code and the name controls to be
 * non-empty, and treats a missing name as an unknown code. Only then are the trimmed texts copied
 * into the backing fields and the form closed. If the form closes any other way, both properties
 * keep their default null, which callers can check to see whether a reason was confirmed. The
 * default button is hidden and disabled here, and its handler restores the input controls.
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
	/// Summary for Xs_OrderClose.
	/// </summary>
	public class Xs_OrderClose : FrmQueryConditionInput
	{		
        public Xs_OrderClose()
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
            this.OkButton.Name = "OkButton";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            this.DefaultButton.Enabled = false;
            this.DefaultButton.Name = "DefaultButton";
            this.DefaultButton.Visible = false; 
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Xs_OrderClose";
            this.Name = "Xs_OrderClose";
            this.StateExplain = false;

		}
		#endregion

		private System.ComponentModel.Container components = null;
        private string _CloseReasonCode;
        private string _CloseReasonName;

        /// <summary>
        /// Null until OK succeeds, because only the OK handler assigns the backing field.
        /// </summary>
        public string CloseReasonCode
        { 
        	get { return this._CloseReasonCode; } 
        }

        public string CloseReasonName
        { 
        	get { return this._CloseReasonName; } 
        }

        //取消
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            // Restores the input controls through the base form rather than closing, so any reason
            // already typed is discarded.
            this.InputControlResume();
        }

        //确定
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            if (this.FindControl("CloseReasonCode").Text.ToString().Trim() == null || this.FindControl("CloseReasonCode").Text.ToString().Trim() == "")
            {
                MessageWindow.Show("\"关闭原因\"不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (this.FindControl("CloseReasonName").Text.ToString().Trim() == null || this.FindControl("CloseReasonName").Text.ToString().Trim() == "")
            {
                // A code was typed, but no name was filled in for it, so the code is reported as
                // not existing.
                MessageWindow.Show("此关闭原因不存在！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                // The fields are set only after both checks pass, so callers never receive a code
                // without its name.
                this._CloseReasonCode = this.FindControl("CloseReasonCode").Text.ToString().Trim();
                this._CloseReasonName = this.FindControl("CloseReasonName").Text.ToString().Trim();
                this.Close();
            }
        }
	}
}
