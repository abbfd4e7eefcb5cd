/*
 * Runs an order bill form on top of the FrmBill base. Toolbar clicks and keyboard shortcuts
 * dispatch to handlers that insert, update, delete, approve, close and reopen the bill through the
 * server operation codes set on the form, and that move between bills. OperationState (0 new, 1
 * edit, 2 browse) is the shared state. Each change of it rebuilds the toolbar through ToolState,
 * and in browse mode ToolStateData narrows the result from the bill's approval status and
 * CloseDownFlag. Grid and header edits recompute each row's tax split, auxiliary quantity and
 * local-currency amounts, with default prices fetched from a server price policy. Saving validates
 * the bill, refreshes the freight-based prices, sends the bill and reloads it in browse mode.
 */
namespace ZENLEREX.Client.Xs{
	public class Xs_Order : ZENLEREX.Win.Frm.FrmBill{
		/// <summary>
		/// Each button's Tag string equals its field name. toolBarBase_ButtonClick and
		/// SecurityOperation both switch on these strings, so renaming a Tag changes what a click
		/// does and which permission it needs. The separator buttons have no Tag, so clicks on them
		/// are ignored.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton QuitButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton HeadRowButton;
		private System.Windows.Forms.ToolBarButton TopRowButton;
		private System.Windows.Forms.ToolBarButton DownRowButton;
		private System.Windows.Forms.ToolBarButton EndRowButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton AbandonCheckButton;
		private System.Windows.Forms.ToolBarButton CheckButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton CloseButton;
		private System.Windows.Forms.ToolBarButton OpenButton;
		private System.Windows.Forms.ToolBarButton toolBarButton6;
		private System.Windows.Forms.ToolBarButton QuotationButton;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		/// <summary>
		/// TCheckButton and TAbandonCheckButton are hidden at design time, and ToolState keeps them
		/// disabled in every state it handles.
		/// </summary>
		private System.Windows.Forms.ToolBarButton TCheckButton;
		private System.Windows.Forms.ToolBarButton TAbandonCheckButton;
		private System.Windows.Forms.ToolBarButton QueryBalanceButton;
		/// <summary>
		/// Holds the most recent approval helper. ToolStateData and CheckButtonOperation each
		/// replace it with a new instance built from the current bill id, so a helper from an
		/// earlier bill is not reused.
		/// </summary>
		private ZENLEREX.Client.Gy.Gy_MultiCheck _Gy_MultiCheck;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Only builds the designer layout. Bill data is loaded later by Xs_Order_Load, which reads
		/// OperationState and Copy, so callers must set both before the form loads.
		/// </summary>
		public Xs_Order(){
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing ){
			// The designer container is released only on an explicit Dispose, not from a
			// finalizer; FrmBill then releases its own resources.
			if (disposing && (components != null)){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent(){
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Xs_Order));
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.UpdateButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.SaveButton = new System.Windows.Forms.ToolBarButton();
			this.QuitButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.HeadRowButton = new System.Windows.Forms.ToolBarButton();
			this.TopRowButton = new System.Windows.Forms.ToolBarButton();
			this.DownRowButton = new System.Windows.Forms.ToolBarButton();
			this.EndRowButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.AbandonCheckButton = new System.Windows.Forms.ToolBarButton();
			this.CheckButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.CloseButton = new System.Windows.Forms.ToolBarButton();
			this.OpenButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton6 = new System.Windows.Forms.ToolBarButton();
			this.QuotationButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.TCheckButton = new System.Windows.Forms.ToolBarButton();
			this.TAbandonCheckButton = new System.Windows.Forms.ToolBarButton();
			this.QueryBalanceButton = new System.Windows.Forms.ToolBarButton();
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                           this.AddButton,
                                                                                           this.UpdateButton,
                                                                                           this.DelButton,
                                                                                           this.SaveButton,
                                                                                           this.QuitButton,
                                                                                           this.toolBarButton3,
                                                                                           this.QuotationButton,
                                                                                           this.QueryBalanceButton,
                                                                                           this.toolBarButton5,
                                                                                           this.CheckButton,
                                                                                           this.AbandonCheckButton,
                                                                                           this.toolBarButton6,
                                                                                           this.TCheckButton,
                                                                                           this.TAbandonCheckButton,
                                                                                           this.toolBarButton4,
                                                                                           this.CloseButton,
                                                                                           this.OpenButton,
                                                                                           this.toolBarButton1,
                                                                                           this.HeadRowButton,
                                                                                           this.TopRowButton,
                                                                                           this.DownRowButton,
                                                                                           this.EndRowButton,
                                                                                           this.toolBarButton2,
                                                                                           this.SysHelpButton,
                                                                                           this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(678, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			this.AddButton.ImageIndex = 0;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			this.UpdateButton.ImageIndex = 1;
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前单据(F3)";
			this.DelButton.ImageIndex = 3;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
			this.SaveButton.ImageIndex = 2;
			this.SaveButton.Tag = "SaveButton";
			this.SaveButton.Text = "保存";
			this.SaveButton.ToolTipText = "保存单据(F6)";
			this.QuitButton.ImageIndex = 4;
			this.QuitButton.Tag = "QuitButton";
			this.QuitButton.Text = "放弃";
			this.toolBarButton1.Pushed = true;
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.HeadRowButton.ImageIndex = 8;
			this.HeadRowButton.Tag = "HeadRowButton";
			this.HeadRowButton.Text = "首张";
			this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
			this.TopRowButton.ImageIndex = 9;
			this.TopRowButton.Tag = "TopRowButton";
			this.TopRowButton.Text = "上张";
			this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
			this.DownRowButton.ImageIndex = 10;
			this.DownRowButton.Tag = "DownRowButton";
			this.DownRowButton.Text = "下张";
			this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
			this.EndRowButton.ImageIndex = 11;
			this.EndRowButton.Tag = "EndRowButton";
			this.EndRowButton.Text = "末张";
			this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
			this.toolBarButton2.Pushed = true;
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.ExitButton.ImageIndex = 13;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.AbandonCheckButton.ImageIndex = 6;
			this.AbandonCheckButton.Tag = "AbandonCheckButton";
			this.AbandonCheckButton.Text = "弃审";
			this.CheckButton.ImageIndex = 5;
			this.CheckButton.Tag = "CheckButton";
			this.CheckButton.Text = "审核";
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			this.CloseButton.ImageIndex = 17;
			this.CloseButton.Tag = "CloseButton";
			this.CloseButton.Text = "关闭";
			this.OpenButton.ImageIndex = 16;
			this.OpenButton.Tag = "OpenButton";
			this.OpenButton.Text = "打开";
			this.toolBarButton6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton6.Visible = false;
			this.QuotationButton.ImageIndex = 7;
			this.QuotationButton.Tag = "QuotationButton";
			this.QuotationButton.Text = "引用";
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.TCheckButton.ImageIndex = 5;
			this.TCheckButton.Tag = "TCheckButton";
			this.TCheckButton.Text = "二审";
			this.TCheckButton.Visible = false;
			this.TAbandonCheckButton.ImageIndex = 6;
			this.TAbandonCheckButton.Tag = "TAbandonCheckButton";
			this.TAbandonCheckButton.Text = "二弃";
			this.TAbandonCheckButton.Visible = false;
			this.QueryBalanceButton.ImageIndex = 18;
			this.QueryBalanceButton.Tag = "QueryBalanceButton";
			this.QueryBalanceButton.Text = "余额";
			// 
			// Xs_Order
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BillCodeObjectCode = "OrderCode";
			this.BillIdNumberCode = "1430";
			this.BillIDObjectCode = "OrderMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.InputTextStylesCode = "Xs_OrderEdit";
			this.Name = "Xs_Order";
			this.QueryConditionObjectCode = "OrderMainID";
			this.ServerAbandonCheckOperationObjectCode = "Xs_Order_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Xs_Order_Check";
			this.ServerDelOperationObjectCode = "Xs_Order_Delete";
			this.ServerInsertOperationObjectCode = "Xs_Order_Insert";
			this.ServerQueryOperationObjectCode = "Xs_Order_QueryOne";
			this.ServerUpdateOperationObjectCode = "Xs_Order_Update";
			this.Text = "FrmBill---新增";
			this.InputGridCellEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.Xs_Order_InputGridCellEditChange);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Xs_Order_KeyDown);
			this.InputTextTextChangedLeave += new System.EventHandler(this.Xs_Order_InputTextTextChangedLeave);
			this.OperationStateChange += new System.EventHandler(this.Xs_Order_OperationStateChange);
			this.Load += new System.EventHandler(this.Xs_Order_Load);

		}
		#endregion
		/// <summary>
		/// 按钮菜单的使用状态
		/// </summary>
		private void ToolState(){
			// Sets every button for the current OperationState from scratch. Any value other than
			// 0, 1 or 2 leaves the buttons as they were.
			switch(this.OperationState){
				// New and edit share one layout. Only Save, Quit and Quotation are enabled, so
				// navigation, approval, closing and balance lookups cannot run while unsaved input
				// is open.
				case 0: // （单据窗体的操作状态）新增
					this.AddButton.Enabled = false;
					this.UpdateButton.Enabled = false;
					this.DelButton.Enabled = false;
					this.SaveButton.Enabled = true;
					this.QuitButton.Enabled = true;
					this.HeadRowButton.Enabled = false;
					this.TopRowButton.Enabled = false;
					this.DownRowButton.Enabled = false;
					this.EndRowButton.Enabled = false;
					this.CheckButton.Enabled = false;
					this.AbandonCheckButton.Enabled = false;
					this.CloseButton.Enabled = false;
					this.OpenButton.Enabled = false;
					this.QuotationButton.Enabled = true;
					this.TCheckButton.Enabled = false;
					this.TAbandonCheckButton.Enabled = false;
					this.QueryBalanceButton.Enabled = false;
					break;
				case 1: // （单据窗体的操作状态）编辑 
					this.AddButton.Enabled = false;
					this.UpdateButton.Enabled = false;
					this.DelButton.Enabled = false;
					this.SaveButton.Enabled = true;
					this.QuitButton.Enabled = true;
					this.HeadRowButton.Enabled = false;
					this.TopRowButton.Enabled = false;
					this.DownRowButton.Enabled = false;
					this.EndRowButton.Enabled = false;
					this.CheckButton.Enabled = false;
					this.AbandonCheckButton.Enabled = false;
					this.CloseButton.Enabled = false;
					this.OpenButton.Enabled = false;
					this.QuotationButton.Enabled = true;
					this.TCheckButton.Enabled = false;
					this.TAbandonCheckButton.Enabled = false;
					this.QueryBalanceButton.Enabled = false;
					break;
				// Browse enables the edit, navigation, approval and balance buttons as a group.
				// ToolStateData then narrows Check, AbandonCheck, Update, Delete, Close and Open
				// to match the bill's actual status.
				case 2: // （单据窗体的操作状态）浏览 
					this.AddButton.Enabled = true;
					this.UpdateButton.Enabled = true;
					this.DelButton.Enabled = true;
					this.SaveButton.Enabled = false;
					this.QuitButton.Enabled = false;
					this.HeadRowButton.Enabled = true;
					this.TopRowButton.Enabled = true;
					this.DownRowButton.Enabled = true;
					this.EndRowButton.Enabled = true;
					this.CheckButton.Enabled = true;
					this.AbandonCheckButton.Enabled = true;
					this.CloseButton.Enabled = false;
					this.OpenButton.Enabled = false;
					this.QuotationButton.Enabled = false;
					this.TCheckButton.Enabled = false;
					this.TAbandonCheckButton.Enabled = false;
					this.QueryBalanceButton.Enabled = true;
					break;
			}
		}
		/// <summary>
		/// 按钮菜单的使用状态
		/// </summary>
		private void ToolStateData(){
			// In browse mode, asks the approval helper for the loaded bill's status. Int32.Parse
			// throws if the bill id control is blank or not numeric, so this branch needs a bill
			// on screen.
			if(this.OperationState == 2){
				System.Int32 OrderMainID = System.Int32.Parse(this.FindControl(this.BillIDObjectCode).Text);
				this._Gy_MultiCheck = new ZENLEREX.Client.Gy.Gy_MultiCheck(OrderMainID,this.BillIdNumberCode,this.ServerCheckOperationObjectCode);
				// CheckStatusDeal is called before CheckStatus, AbandonCheckStatus and
				// EditDeleteStatus are read. A value above zero enables the matching buttons; zero
				// or below leaves them disabled.
				this._Gy_MultiCheck.CheckStatusDeal();
				System.Int32 CheckStatus = this._Gy_MultiCheck.CheckStatus;
				// Check and AbandonCheck are first forced off, so that only a positive status
				// turns them back on. This overrides the blanket enable from ToolState.
				this.CheckButton.Enabled = false;
				this.AbandonCheckButton.Enabled = false;
				if(CheckStatus > 0){
					this.CheckButton.Enabled = true;
				}
				System.Int32 AbandonCheckStatus = this._Gy_MultiCheck.AbandonCheckStatus;
				if(AbandonCheckStatus > 0){
					this.AbandonCheckButton.Enabled = true;
				}
				System.Int32 EditDeleteStatus = this._Gy_MultiCheck.EditDeleteStatus;
				if(EditDeleteStatus > 0){
					this.UpdateButton.Enabled = true;
					this.DelButton.Enabled = true;
				}else{
					this.UpdateButton.Enabled = false;
					this.DelButton.Enabled = false;
				}
			}
			// Runs whatever the OperationState is. Flag 0 allows Close only when the approval
			// status did not enable Check. Flag 1 disables Close, Open and AbandonCheck. Flag 2
			// enables Open and disables Close and AbandonCheck. Other values leave these buttons
			// alone, and a non-numeric flag makes Int32.Parse throw.
			switch(System.Int32.Parse(this.FindControl("CloseDownFlag").Text)){
				case 0:   //未关闭
					if(this.CheckButton.Enabled
						) this.CloseButton.Enabled = false;
					else this.CloseButton.Enabled = true;
					this.OpenButton.Enabled = false;
					break;
				case 1:
					this.CloseButton.Enabled = false;
					this.OpenButton.Enabled = false;
					this.AbandonCheckButton.Enabled = false;
					break;
				case 2:
					this.CloseButton.Enabled = false;
					this.OpenButton.Enabled = true;
					this.AbandonCheckButton.Enabled = false;
					break;
			}
		}
		/// <summary>
		/// 根据单据id引用单据代号，并显示单据数据
		/// </summary>
		private void BrowseOperation(){
			// Queries the bill that the base class's current condition points at and shows it in
			// the header and grid.
			System.Data.DataSet dataSet;
			if(this.QueryOperation(this.ServerQueryOperationObjectCode,out dataSet)){
				this.BillBrowseData(dataSet,false);
				// When Copy is set, ToolStateData is skipped and only the AccRate read-only rule
				// is applied. Xs_Order_Load clears Copy right after its single BrowseOperation
				// call, so every later load takes the ToolStateData branch.
				if(!this.Copy){
					this.ToolStateData();
				}else{
					this.ControlAccRate();
				}
			}else{
				// A failed query in browse mode resets the inputs. The error text comes from the
				// first row of the result's Exception table, and no message appears when no result
				// set came back.
				if(this.OperationState == 2){
					this.BillInputControlResume();
				}
				if(dataSet!=null)
					ZENLEREX.Win.Common.MessageWindow.Show(dataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 按钮[保存]操作
		/// </summary>
		private void SaveButtonOperation(){
			// Runs the checks in a fixed order: header validity, the minimum-price check, then
			// detail validity. Only after all of these does it refresh the freight prices and take
			// the bill data.
			if(!this.BillDataValidity()) return;                   //验证主表数据的合法性
			this.IfLimitPrice();                         //判断产品最低限价
			ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
			// Stops the save at the first row whose customer product code and name are not filled
			// together.
			if(!this.ThisBillDataValidity(gridInput)) return;      //验证明细表数据的合法性
			// Freight and OutPrice are refreshed on every row before the bill data is taken.
			this.GridFsOutPrice();  //运费与委托单位名称与客户产品本币单价
			System.Data.DataSet resultDataSet;
			System.Data.DataSet billDataSet = this.GetBillData;
			// Only new (0) and edit (1) states save; in browse state the switch does nothing.
			// Insert and update differ only in the server operation code. On success the form
			// moves to browse (2) and re-queries the saved bill. On failure the message comes from
			// the first table of the result.
			switch(this.OperationState){
				case 0: //新增
                    if (this.SaveOperation(this.ServerInsertOperationObjectCode, billDataSet, out resultDataSet))
                    {
                        this.OperationState = 2;
						this.BrowseOperation();
					}else{
						ZENLEREX.Win.Common.MessageWindow.Show(resultDataSet.Tables[0].Rows[0]["Message"].ToString(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					}
					break;
				case 1: // 编辑
                    if (this.SaveOperation(this.ServerUpdateOperationObjectCode, billDataSet, out resultDataSet))
                    {
                        this.OperationState = 2;
						this.BrowseOperation();
					}else{
						ZENLEREX.Win.Common.MessageWindow.Show(resultDataSet.Tables[0].Rows[0]["Message"].ToString(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					}
					break;
			}
		}
		/// <summary>
		/// 按钮[删除]操作
		/// </summary>
		private void DelButtonOperation(){
			// Deletes the loaded bill after two guards and a Yes/No confirmation.
			System.Data.DataSet resultDataSet;
			// A blank bill id control means no bill is loaded.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == ""){// 判断工具栏删除按钮是否可操作
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else if(this.FindControl(this.CheckObjectCode).Text.Trim() != "" && this.FindControl(this.CheckObjectCode).Text.Trim() != "null"){
				ZENLEREX.Win.Common.MessageWindow.Show("当前单据已审核,不能删除！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else{
				if(this.QueryCondition == null) return;
				if(ZENLEREX.Win.Common.MessageWindow.Show("是否删除当前单据？",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No) return;
				// After a successful delete the inputs are reset. BrowseOperation runs only if
				// QueryCondition still yields a condition, and loads whatever bill it then points
				// at.
				if(this.DeleteOperation(this.ServerDelOperationObjectCode,out resultDataSet)){
					this.BillInputControlResume();
					if(this.QueryCondition != null)
						this.BrowseOperation();
				}else{
					ZENLEREX.Win.Common.MessageWindow.Show(resultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// 按钮[编辑]操作
		/// </summary>
		private void UpdateButtonOperation(){
			// Uses the same no-bill and approved guards as delete. It then switches to edit (1)
			// and applies the AccRate rule and the quotation-based input locks before the user
			// types.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == ""){// 判断工具栏修改按钮是否可操作
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else if(this.FindControl(this.CheckObjectCode).Text.Trim() != "" && this.FindControl(this.CheckObjectCode).Text.Trim() != "null"){
				ZENLEREX.Win.Common.MessageWindow.Show("当前单据已审核,不能修改！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else{
				this.OperationState = 1;
				this.ControlAccRate();						//是否允许录入汇率
				this.UptateInputControlStateData();
			}
		}
		/// <summary>
		/// 按钮[放弃]操作
		/// </summary>
		private void QuitButtonOperation(){
			// Discards the current input by returning to browse and resetting the controls. It
			// then reloads the bill QueryCondition identifies; with no condition, the form stays
			// empty.
			this.OperationState = 2;
			this.BillInputControlResume();	//资源重置
			if(this.QueryCondition != null)
				this.BrowseOperation();
		}
		/// <summary>
		/// 审核
		/// </summary>
		private void CheckButtonOperation(){
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == ""){// 判断工具栏审核按钮是否可操作
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else{
				// The approval dialog is built for the current bill id. A false result from
				// GetCheckRight(3) ends the approval with no message. OperationState 0 is set on
				// the dialog, not on this form. After the modal dialog closes, the toolbar and the
				// bill are refreshed whatever the dialog did.
				System.Int32 OrderMainID = System.Int32.Parse(this.FindControl(this.BillIDObjectCode).Text);
				this._Gy_MultiCheck = new ZENLEREX.Client.Gy.Gy_MultiCheck(OrderMainID,this.BillIdNumberCode,this.ServerCheckOperationObjectCode);
				if(!this._Gy_MultiCheck.GetCheckRight(3)) return;
				this._Gy_MultiCheck.OperationState = 0;
				this._Gy_MultiCheck.ShowDialog();
				this.ToolStateData();
				this.BrowseOperation();
			}
		}
		/// <summary>
		/// 弃审
		/// </summary>
		private void AbandonCheckButtonOperation(){
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == ""){// 判断工具栏弃审按钮是否可操作
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else{
				// DataTable.Copy gives the abandon call its own table, so nothing done to it
				// reaches the form's QueryCondition.
				System.Data.DataTable BillIDTable = this.QueryCondition.Copy();
				System.Data.DataSet resultDataSet;
				// On success the approver, approver name and approval date fields and the
				// TCheckFlag box are cleared locally. The toolbar is then refreshed and
				// BrowseOperation reloads the bill from the server.
				if(this.CheckOperation(this.ServerAbandonCheckOperationObjectCode,BillIDTable,out resultDataSet)){  
					((ZENLEREX.Win.UserControl.MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = "";
					((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("CheckerName")).TextBoxText = "";
					((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("CheckDate")).TextBoxText = "";
					ZENLEREX.Win.UserControl.InputCheckBox T_InputCheckBox = (ZENLEREX.Win.UserControl.InputCheckBox)this.FindControl("TCheckFlag");
					T_InputCheckBox.Checked = false;
					this.ToolStateData();
					this.BrowseOperation();
				}else{
					ZENLEREX.Win.Common.MessageWindow.Show(resultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// 关闭按钮的操作
		/// </summary>
		private void CloseButtonOperation(){
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == ""){// 判断工具栏关闭按钮是否可操作
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else{
				// The close-reason dialog is modal. An empty or null CloseReasonCode means no
				// reason was chosen, and the close is abandoned.
				Xs_OrderClose CloseForm = new Xs_OrderClose();
				CloseForm.ShowDialog();
				if(CloseForm.CloseReasonCode == "" || CloseForm.CloseReasonCode == null) return;
				// QueryCondition is a Name/Value table. The copy gets two extra pairs: Closer, set
				// to the current operation user code, and CloseReasonCode. The form's own
				// QueryCondition stays unchanged.
				System.Data.DataTable BillIDTable = this.QueryCondition.Copy();
				System.Data.DataRow dr = BillIDTable.NewRow();
				dr["Name"] = "Closer";
				dr["Value"] = ZENLEREX.Win.Common.StaticVariable.OperationUserCode;
				BillIDTable.Rows.Add(dr);
				dr = BillIDTable.NewRow();
				dr["Name"] = "CloseReasonCode";
				dr["Value"] = CloseForm.CloseReasonCode;
				BillIDTable.Rows.Add(dr);
				System.Data.DataSet resultDataSet;
				if(this.CheckOperation("Xs_Order_Close",BillIDTable,out resultDataSet)){
					// The bill is not re-queried. CloseDownFlag is set locally to 2, so
					// ToolStateData enables Open and disables Close and AbandonCheck.
					this.FindControl("CloseDownFlag").Text = "2";
					this.ToolStateData();
				}else{
					ZENLEREX.Win.Common.MessageWindow.Show(resultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				}
				// The result set is disposed after both success and failure.
				if(resultDataSet!=null) 
					resultDataSet.Dispose();
			}
		}
		/// <summary>
		/// 打开按钮的操作
		/// </summary>
		private void OpenButtonOperation(){
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == ""){// 判断工具栏打开按钮是否可操作
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}else{
				System.Data.DataTable BillIDTable = this.QueryCondition.Copy();
				System.Data.DataSet resultDataSet;
				// Reopening sends only a copy of the bill condition. On success CloseDownFlag goes
				// back to 0, after which Close is enabled again only if Check is not.
				if(this.CheckOperation("Xs_Order_Open",BillIDTable,out resultDataSet)){
					this.FindControl("CloseDownFlag").Text = "0";
					this.ToolStateData();
				}else{
					ZENLEREX.Win.Common.MessageWindow.Show(resultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				}
				if(resultDataSet!=null) 
					resultDataSet.Dispose();
			}
		}
		/// <summary>
		/// 按钮[首张]操作
		/// </summary>
		private void HeadRowButtonOperation(){
			// HeadPage and EndPage report whether a bill was positioned; the form reloads only
			// when they return true.
			if(this.HeadPage()) 
				this.BrowseOperation();
		}
		/// <summary>
		/// 按钮[末张]操作
		/// </summary>
		private void EndRowButtonOperation(){
			if(this.EndPage()) 
				this.BrowseOperation();
		}
		/// <summary>
		/// 按钮[上张]操作
		/// </summary>
		private void TopRowButtonOperation(){
			// When TopPage finds no previous bill, the first bill is loaded instead, so stepping
			// back from the start stays on the first bill.
			if(this.TopPage()) 
				this.BrowseOperation();
			else if(this.HeadPage()) 
				this.BrowseOperation();
		}
		/// <summary>
		/// 按钮[下张]操作
		/// </summary>
		private void DownRowButtonOperation(){
			// When DownPage finds no next bill, the last bill is loaded instead, so stepping
			// forward from the end stays on the last bill.
			if(this.DownPage()) 
				this.BrowseOperation();
			else if(this.EndPage()) 
				this.BrowseOperation();
		}
		/// <summary>
		/// 取新的Code
		/// </summary>
		private void GetBillIdCodeOperation(){
			// Without a selected company nothing is generated, and the id and code fields keep
			// their old values. Otherwise the company, BillIdNumberCode and the BillDate text go
			// to GetBillIdCode. On success the returned code and id are written to the OrderCode
			// and OrderMainID controls.
			ZENLEREX.Win.UserControl.InputComboBox inputComboBox = (ZENLEREX.Win.UserControl.InputComboBox) this.FindControl("CompanyID");
			if(inputComboBox.SelectedValue==null) return;
			string BillID;
			string BillCode;
			if(this.GetBillIdCode(inputComboBox.SelectedValue.ToString(),this.BillIdNumberCode,this.FindControl(this.GetKyYearPeriodDateObjectCode).Text,"",false,out BillID,out BillCode)){
				this.FindControl(this.BillCodeObjectCode).Text = BillCode;
				this.FindControl(this.BillIDObjectCode).Text = BillID;
			}
		}

		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e){
			// Separators carry no Tag and are ignored. Every other click passes SecurityOperation
			// first, which allows any Tag that has no permission key.
			if(e.Button.Tag == null) return;
			if(!this.SecurityOperation(sender,e.Button.Tag.ToString())) return;
			switch(e.Button.Tag.ToString()){
				case "AddButton":  // [新增]
					// Add has no separate handler. It sets new state (0) and applies the
					// quotation-based locks, the same two calls F5 makes in Xs_Order_KeyDown.
					this.OperationState = 0;
					this.UptateInputControlStateData();
					break;
				case "UpdateButton":  // [修改]
					this.UpdateButtonOperation();
					break;
				case "QuitButton":
					this.QuitButtonOperation();
					break;
				case "SaveButton":  // [保存]
					this.SaveButtonOperation();
					break;
				case "DelButton":  // [删除]
					this.DelButtonOperation();
					break;
				case "QuotationButton": // "引用"
					this.QuotationButtonOperation();
					break;
				case "CheckButton":     // [审核]
					this.CheckButtonOperation();
					break;
				case "AbandonCheckButton":  // [弃审]
					this.AbandonCheckButtonOperation();
					break;
				case "CloseButton": //关闭
					this.CloseButtonOperation();
					break;
				case "OpenButton":  //打开
					this.OpenButtonOperation();
					break;
				case "HeadRowButton":  // [首张]
					this.HeadRowButtonOperation();
					break;
				case "EndRowButton":  // [末张]
					this.EndRowButtonOperation();
					break;
				case "TopRowButton":  // [上张]
					this.TopRowButtonOperation();
					break;
				case "DownRowButton": // [下张]
					this.DownRowButtonOperation();
					break;
				case "SysHelpButton":
					// Help is reached by sending an F1 keystroke to the active window.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
				case "QueryBalanceButton": // [余额]
					// The balance window opens modeless with the header CusCode text, so the order
					// form stays usable while it is open.
					Xs_OrderBalance _Xs_OrderBalance = new Xs_OrderBalance();
					_Xs_OrderBalance.CusCode = this.FindControl("CusCode").Text;
					_Xs_OrderBalance.Show();
					break;
			}
		}

		private void Xs_Order_OperationStateChange(object sender, System.EventArgs e){
			// ToolState must run first, because it resets every button for the new state and
			// ToolStateData then narrows the browse layout. Entering new state (0) also fetches a
			// fresh bill id and code; edit (1) gets only the ToolState layout.
			this.ToolState();
			if(this.OperationState == 0) this.GetBillIdCodeOperation();
			if(this.OperationState == 2)this.ToolStateData();
		}

		private void Xs_Order_Load(object sender, System.EventArgs e){
			// The toolbar is set before any data loads. A form opened in browse state or with Copy
			// set loads its bill once. PriceMode and Xs_IfLimitPrice are filled from account
			// information; PricePolicyOperation, Xs_Order_InputTextTextChangedLeave and
			// IfLimitPrice read them back from these controls.
			this.ToolState(); 
			if(this.OperationState == 2 || this.Copy){
				this.BrowseOperation();
				this.Copy=false;
			}
			this.FindControl("PriceMode").Text = ZENLEREX.Win.Common.StaticVariable.GetAccInformation("Xs_IfPrice");
			this.FindControl("Xs_IfLimitPrice").Text = ZENLEREX.Win.Common.StaticVariable.GetAccInformation("Xs_IfLimitPrice");
		}

		#region 数据计算部分

		/// <summary>
		/// 明细录入-行字段值改变后触发的方法   
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Xs_Order_InputGridCellEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e) {
			// Recomputes the dependent cells of the row that was just edited. Rows without a
			// MaterialCode are ignored. Quantity, tax-inclusive price, tax-inclusive total and tax
			// rate all follow one relation: WholeMoney = TaxUnitPrice × Quantity, BillMoney =
			// WholeMoney ÷ (1 + TaxRate), UnitPrice = BillMoney ÷ Quantity, TaxMoney = WholeMoney
			// − BillMoney. The edited column decides which value stays fixed.
			ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)sender;
			if(gridInput[e.Row,"MaterialCode"]==null) return;                  //如果为空则返回。。。
			if(gridInput[e.Row,"MaterialCode"].ToString().Trim()=="") return;  //如果为空则返回。。。
			// A product change decides whether AssiQuantity can be typed. AllowEditing applies to
			// the whole column, so it follows the auxiliary unit of the row just edited. A row
			// with a Quantity and an auxiliary unit gets AssiQuantity recomputed, then this row
			// alone is priced from the policy and its amounts are rebuilt. Otherwise only the
			// price is fetched.
			if(e.ColumnName == "MaterialCode" || e.ColumnName == "CusMaterialCode") {  // 产品名称
				if(gridInput[e.Row,"AssiUnitname"] == null || gridInput[e.Row,"AssiUnitname"].ToString().Trim() == ""){
					gridInput[e.Row,"AssiQuantity"] = null;
					gridInput.Cols["AssiQuantity"].AllowEditing = false;
				}else{
					gridInput.Cols["AssiQuantity"].AllowEditing = true;              //此列单元格可编辑
				}
				if(gridInput[e.Row,"Quantity"] != null && gridInput[e.Row,"AssiUnitname"] != null && gridInput[e.Row,"AssiUnitname"].ToString().Trim() != "") {
					decimal temp1 = new decimal(0);
					if(gridInput[e.Row,"Quantity"] != null) temp1 = System.Decimal.Parse(gridInput[e.Row,"Quantity"].ToString());
					// For example, Quantity 120 with ConverRate 12 gives AssiQuantity 10. A zero
					// Quantity clears AssiQuantity, and a missing or zero ConverRate leaves it as
					// it was.
					if(temp1 == new decimal(0)) gridInput[e.Row,"AssiQuantity"] = null;
					else if(gridInput[e.Row,"ConverRate"] != null && System.Decimal.Parse(gridInput[e.Row,"ConverRate"].ToString()) != new decimal(0))
						gridInput[e.Row,"AssiQuantity"] = ZENLEREX.Win.Common.CommonFunction.NumberDeci(temp1 / System.Decimal.Parse(gridInput[e.Row,"ConverRate"].ToString()));
					// 获取默认价格
					this.PricePolicyOperation(true,e.Row);
					// 获得不含税单价
					this.GridChangePrice(gridInput,e.Row,temp1);
				}else{
					// 获得默认价格
					this.PricePolicyOperation(true,e.Row);
				}
			}
			// A quantity change refreshes AssiQuantity the same way and then rebuilds the amounts
			// from the current tax-inclusive price.
			if(e.ColumnName == "Quantity"){  // 数量
				decimal Quantity = new decimal(0); 
				if(gridInput[e.Row,"Quantity"] != null)
					Quantity = System.Decimal.Parse(gridInput[e.Row,"Quantity"].ToString());
				if(Quantity == new decimal(0)) gridInput[e.Row,"AssiQuantity"] = null;
				else if(gridInput[e.Row,"ConverRate"] != null && System.Decimal.Parse(gridInput[e.Row,"ConverRate"].ToString()) != new decimal(0))
					gridInput[e.Row,"AssiQuantity"] = ZENLEREX.Win.Common.CommonFunction.NumberDeci(Quantity / System.Decimal.Parse(gridInput[e.Row,"ConverRate"].ToString()));
				// 获得不含税单价
				this.GridChangePrice(gridInput,e.Row,Quantity);
			}
			if(e.ColumnName == "TaxRate") {  // 税率
				decimal TaxRate = new decimal(0);
				decimal TaxUnitPrice = new decimal(0);
				decimal Quantity = new decimal(0);
				if(gridInput[e.Row,"TaxRate"] != null) 
					TaxRate = System.Decimal.Parse(gridInput[e.Row,"TaxRate"].ToString());
				if(gridInput[e.Row,"TaxUnitPrice"] != null) 
					TaxUnitPrice = System.Decimal.Parse(gridInput[e.Row,"TaxUnitPrice"].ToString());
				if(gridInput[e.Row,"Quantity"] != null) 
					Quantity = System.Decimal.Parse(gridInput[e.Row,"Quantity"].ToString());
				// A tax-rate change keeps the tax-inclusive total and splits it again. For
				// example, WholeMoney 113 at TaxRate 0.13 gives BillMoney 100 and TaxMoney 13, and
				// with Quantity 10 UnitPrice is 10. TaxRate is a fraction, not a percentage.
				// Without a WholeMoney the three derived cells are cleared.
				if(gridInput[e.Row,"WholeMoney"] != null){ 
					if(gridInput[e.Row,"WholeMoney"] != null) 
						gridInput[e.Row,"BillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[e.Row,"WholeMoney"].ToString()) / (1 + TaxRate));
					if(gridInput[e.Row,"BillMoney"] != null && gridInput[e.Row,"Quantity"] != null)
						gridInput[e.Row,"UnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(gridInput[e.Row,"BillMoney"].ToString()) / Quantity);
					if(gridInput[e.Row,"WholeMoney"] != null && gridInput[e.Row,"BillMoney"] != null) 
						gridInput[e.Row,"TaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[e.Row,"WholeMoney"].ToString()) - System.Decimal.Parse(gridInput[e.Row,"BillMoney"].ToString()));
				}else{
					gridInput[e.Row,"BillMoney"] = null;
					gridInput[e.Row,"UnitPrice"] = null;
					gridInput[e.Row,"TaxMoney"] = null;
				}
				// 获得本币的含税金额
				this.GridChangeFor(gridInput,e.Row);
			}
			if(e.ColumnName == "TaxUnitPrice"){
				decimal TaxRate = new decimal(0);
				decimal TaxUnitPrice = new decimal(0);
				decimal Quantity = new decimal(0);
				if(gridInput[e.Row,"TaxRate"] != null) 
					TaxRate = System.Decimal.Parse(gridInput[e.Row,"TaxRate"].ToString());
				if(gridInput[e.Row,"TaxUnitPrice"] != null) 
					TaxUnitPrice = System.Decimal.Parse(gridInput[e.Row,"TaxUnitPrice"].ToString());
				if(gridInput[e.Row,"Quantity"] != null) 
					Quantity = System.Decimal.Parse(gridInput[e.Row,"Quantity"].ToString());
				// Here the price is fixed and the total derived. For example, TaxUnitPrice 11.30,
				// Quantity 10 and TaxRate 0.13 give WholeMoney 113.00, BillMoney 100.00, UnitPrice
				// 10.00 and TaxMoney 13.00, each rounded by MoneyDeci or UnitPriceDeci. A zero
				// price or quantity clears all four.
				if(TaxUnitPrice == new decimal(0) || Quantity == new decimal(0)){
					gridInput[e.Row,"WholeMoney"] = null;
					gridInput[e.Row,"BillMoney"] = null;
					gridInput[e.Row,"UnitPrice"] = null;
					gridInput[e.Row,"TaxMoney"] = null;
				}else{
					if(gridInput[e.Row,"TaxUnitPrice"] != null && gridInput[e.Row,"Quantity"] != null) 
						gridInput[e.Row,"WholeMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(TaxUnitPrice * Quantity);
					if(gridInput[e.Row,"WholeMoney"] != null) 
						gridInput[e.Row,"BillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[e.Row,"WholeMoney"].ToString()) / (1 + TaxRate));
					if(gridInput[e.Row,"BillMoney"] != null && gridInput[e.Row,"Quantity"] != null)
						gridInput[e.Row,"UnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(gridInput[e.Row,"BillMoney"].ToString()) / Quantity);
					if(gridInput[e.Row,"BillMoney"] != null && gridInput[e.Row,"WholeMoney"] != null) 
						gridInput[e.Row,"TaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[e.Row,"WholeMoney"].ToString()) - System.Decimal.Parse(gridInput[e.Row,"BillMoney"].ToString()));
				}
				// 获得运费
				decimal FYPrice = new decimal(0);
				ZENLEREX.Win.UserControl.MyInputText T_MyInputText = (ZENLEREX.Win.UserControl.MyInputText)this.FindControl("FYPrice");
                // The header freight FYPrice, or 0 when blank, is copied into the row. OutPrice
                // becomes the tax-inclusive price minus that freight, so 11.30 − 0.50 gives 10.80.
                // A non-numeric FYPrice makes Decimal.Parse throw.
                if (T_MyInputText.Text.ToString() != "" && T_MyInputText.Text != null) FYPrice = System.Decimal.Parse(T_MyInputText.Text.ToString());
				gridInput[e.Row,"FYPrice"] = FYPrice;
				gridInput[e.Row,"OutPrice"] = TaxUnitPrice - FYPrice;
				// 获得本币的含税金额
				this.GridChangeFor(gridInput,e.Row);
			}
			if(e.ColumnName == "WholeMoney") {
				decimal WholeMoney = new decimal(0);
				decimal TaxRate = new decimal(0);
				decimal Quantity = new decimal(0);
				if(gridInput[e.Row,"TaxRate"] != null) 
					TaxRate = System.Decimal.Parse(gridInput[e.Row,"TaxRate"].ToString());
				if(gridInput[e.Row,"Quantity"] != null) 
					Quantity = System.Decimal.Parse(gridInput[e.Row,"Quantity"].ToString());
				if(gridInput[e.Row,"WholeMoney"] != null) 
					WholeMoney = System.Decimal.Parse(gridInput[e.Row,"WholeMoney"].ToString());
				// Here the total is fixed and the price derived. WholeMoney 113 over Quantity 10
				// gives TaxUnitPrice 11.3, then the same tax split follows. A zero total or
				// quantity clears the price and the split.
				if(WholeMoney == new decimal(0) || Quantity == new decimal(0)){
					gridInput[e.Row,"TaxUnitPrice"] = null;
					gridInput[e.Row,"UnitPrice"] = null;
					gridInput[e.Row,"BillMoney"] = null;
					gridInput[e.Row,"TaxMoney"] = null;
				}else{
					if(gridInput[e.Row,"WholeMoney"] != null && gridInput[e.Row,"Quantity"] != null) 
						gridInput[e.Row,"TaxUnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(gridInput[e.Row,"WholeMoney"].ToString()) / Quantity);
					if(gridInput[e.Row,"WholeMoney"] != null) 
						gridInput[e.Row,"BillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(WholeMoney / (1 + TaxRate));
					if(gridInput[e.Row,"BillMoney"] != null && gridInput[e.Row,"Quantity"] != null)
						gridInput[e.Row,"UnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(gridInput[e.Row,"BillMoney"].ToString()) / Quantity);
					if(gridInput[e.Row,"BillMoney"] != null && gridInput[e.Row,"WholeMoney"] != null) 
						gridInput[e.Row,"TaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(WholeMoney - System.Decimal.Parse(gridInput[e.Row,"BillMoney"].ToString()));
				}
				// 获得运费
				decimal FYPrice = new decimal(0);
				ZENLEREX.Win.UserControl.MyInputText T_MyInputText = (ZENLEREX.Win.UserControl.MyInputText)this.FindControl("FYPrice");
				if(T_MyInputText.Text.ToString() != "") FYPrice = System.Decimal.Parse(T_MyInputText.Text.ToString());
				gridInput[e.Row,"FYPrice"] = FYPrice;
				// OutPrice is recomputed only when a TaxUnitPrice exists; otherwise the row keeps
				// its previous OutPrice.
				if(gridInput[e.Row,"TaxUnitPrice"] != null && gridInput[e.Row,"TaxUnitPrice"].ToString() != "") 
					gridInput[e.Row,"OutPrice"] = System.Decimal.Parse(gridInput[e.Row,"TaxUnitPrice"].ToString()) - FYPrice;
				// 获得本币的含税金额
				this.GridChangeFor(gridInput,e.Row);
			}
			if(e.ColumnName == "AssiQuantity") {  // 辅数量
				bool IsFloat = false;
				if(gridInput[e.Row,"IsFloat"]!= null) IsFloat = System.Boolean.Parse(gridInput[e.Row,"IsFloat"].ToString());
				decimal AssiQuantity = new decimal(0);                             //  辅数量
				if(gridInput[e.Row,"AssiQuantity"] != null) AssiQuantity = System.Decimal.Parse(gridInput[e.Row,"AssiQuantity"].ToString());
				decimal ConverRate = new decimal(0);                               // 换算率
				if(gridInput[e.Row,"ConverRate"] != null) ConverRate = System.Decimal.Parse(gridInput[e.Row,"ConverRate"].ToString());
				// A zero conversion rate or auxiliary quantity clears AssiQuantity, and also
				// Quantity when the row has an auxiliary unit code. The early return skips the
				// price and local-currency recomputation.
				if(ConverRate == new decimal(0) || AssiQuantity == new decimal(0)){
					if(gridInput[e.Row,"AssiUnitCode"] == null || gridInput[e.Row,"AssiUnitCode"].ToString().Trim() == "")
						gridInput[e.Row,"AssiQuantity"] = null;
					else{
						gridInput[e.Row,"Quantity"] = null;
						gridInput[e.Row,"AssiQuantity"] = null;
					}
					return;
				}else{
					// With a fixed rate, Quantity = AssiQuantity × ConverRate, so 10 × 12 gives
					// 120. A floating rate keeps a Quantity already entered and recomputes the
					// rate instead: Quantity 125 over AssiQuantity 10 gives ConverRate 12.5. Only
					// a zero Quantity is derived from the rate. GridChangePrice afterwards uses
					// its third argument only to test for zero, and AssiQuantity is non-zero here.
					if(IsFloat){  // 浮动
						decimal Quantity= new decimal(0);                              //  数量
						if(gridInput[e.Row,"Quantity"] != null) Quantity = System.Decimal.Parse(gridInput[e.Row,"Quantity"].ToString());
						if(Quantity == new decimal(0))
							gridInput[e.Row,"Quantity"] = ZENLEREX.Win.Common.CommonFunction.NumberDeci(AssiQuantity * ConverRate);
						else gridInput[e.Row,"ConverRate"] = ZENLEREX.Win.Common.CommonFunction.NumberDeci(Quantity / AssiQuantity);
					}else gridInput[e.Row,"Quantity"] = ZENLEREX.Win.Common.CommonFunction.NumberDeci(AssiQuantity * ConverRate);
				}
				// 获得不含税单价
				this.GridChangePrice(gridInput,e.Row,AssiQuantity);
			}
			// Changing the auxiliary unit toggles AssiQuantity editing as a product change does,
			// then sets AssiQuantity = Quantity ÷ ConverRate. A zero rate or a zero result leaves
			// the cell empty rather than showing 0.
			if(e.ColumnName == "AssiUnitCode" || e.ColumnName == "AssiUnitName"){
				if(gridInput[e.Row,"AssiUnitname"] == null || gridInput[e.Row,"AssiUnitname"].ToString().Trim() == ""){
					gridInput[e.Row,"AssiQuantity"] = null;
					gridInput.Cols["AssiQuantity"].AllowEditing = false;
				}else gridInput.Cols["AssiQuantity"].AllowEditing = true;
				decimal Quantity = new decimal(0);
				if(gridInput[e.Row,"Quantity"] != null) Quantity = System.Decimal.Parse(gridInput[e.Row,"Quantity"].ToString());
				decimal ConverRate = new decimal(0);
				if(gridInput[e.Row,"ConverRate"] != null) ConverRate = System.Decimal.Parse(gridInput[e.Row,"ConverRate"].ToString());
				decimal AssiQuantity = new decimal(0);
				if(ConverRate == new decimal(0)) gridInput[e.Row,"AssiQuantity"] = null;
				else{
					AssiQuantity = ZENLEREX.Win.Common.CommonFunction.NumberDeci(Quantity / ConverRate); 
					if(AssiQuantity != new decimal(0)) gridInput[e.Row,"AssiQuantity"] = AssiQuantity;
					else gridInput[e.Row,"AssiQuantity"] = null;
				}
			}
		
		}

		/// <summary>
		/// Converts the row's amounts to local currency with the header AccRate. For example,
		/// WholeMoney 113 and BillMoney 100 at AccRate 7 give CapWholeMoney 791 and CapBillMoney
		/// 700. CapTaxMoney is 91, the difference of the two rounded local amounts, not TaxMoney ×
		/// AccRate. A blank AccRate clears all three; a non-numeric one makes Decimal.Parse throw.
		/// </summary>
		private void GridChangeFor(ZENLEREX.Win.UserControl.GridInput _GridInput,System.Int32 IntRow){
			if(this.FindControl("AccRate").Text.ToString().Trim() != null && this.FindControl("AccRate").Text.ToString().Trim() != "") {
				if(_GridInput[IntRow,"WholeMoney"] != null)
					_GridInput[IntRow,"CapWholeMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(_GridInput[IntRow,"WholeMoney"].ToString()) * System.Decimal.Parse(this.FindControl("AccRate").Text.ToString().Trim()));
				else _GridInput[IntRow,"CapWholeMoney"] = null;
				if(_GridInput[IntRow,"BillMoney"] != null)
					_GridInput[IntRow,"CapBillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(_GridInput[IntRow,"BillMoney"].ToString()) * System.Decimal.Parse(this.FindControl("AccRate").Text.ToString().Trim()));
				else _GridInput[IntRow,"CapBillMoney"] = null;
				if(_GridInput[IntRow,"CapWholeMoney"] != null && _GridInput[IntRow,"CapBillMoney"] != null)
					_GridInput[IntRow,"CapTaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(_GridInput[IntRow,"CapWholeMoney"].ToString()) - System.Decimal.Parse(_GridInput[IntRow,"CapBillMoney"].ToString()));
				else _GridInput[IntRow,"CapTaxMoney"] = null;
			}else{
				_GridInput[IntRow,"CapWholeMoney"] = null;
				_GridInput[IntRow,"CapBillMoney"] = null;
				_GridInput[IntRow,"CapTaxMoney"] = null;
			}
		}

		/// <summary>
		/// 明细录入--计算不含税单价、不含税金额和价税合计（用于数量发生改变）
		/// </summary>
		/// <param name="_GridInput">明细录入</param>
		/// <param name="IntRow">发生改变的行号</param>
		/// <param name="DecTemp">改变后的数量</param>
		private void GridChangePrice(ZENLEREX.Win.UserControl.GridInput _GridInput,System.Int32 IntRow,decimal DecTemp){
			// Rebuilds the amounts after a quantity-type change. The tax-inclusive price is
			// TaxUnitPrice when non-zero. Otherwise it is WholeMoney divided by the current
			// Quantity, written back into TaxUnitPrice.
			decimal UnitTaxPrice = new decimal(0);
			decimal TaxRate = new decimal(0);
			decimal Quantity = new decimal(0);
			if(_GridInput[IntRow,"TaxRate"] != null) TaxRate = System.Decimal.Parse(_GridInput[IntRow,"TaxRate"].ToString());
			if(_GridInput[IntRow,"Quantity"] != null) Quantity = System.Decimal.Parse(_GridInput[IntRow,"Quantity"].ToString());
			if(_GridInput[IntRow,"TaxUnitPrice"] != null && System.Decimal.Parse(_GridInput[IntRow,"TaxUnitPrice"].ToString()) != new decimal(0)) UnitTaxPrice = System.Decimal.Parse(_GridInput[IntRow,"TaxUnitPrice"].ToString());
			else if(_GridInput[IntRow,"WholeMoney"] != null && Quantity != new decimal(0)){
				UnitTaxPrice = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(_GridInput[IntRow,"WholeMoney"].ToString()) / Quantity);
				_GridInput[IntRow,"TaxUnitPrice"] = UnitTaxPrice;
			}
			// DecTemp matters only for this zero test: zero clears the four amounts. Otherwise the
			// forward calculation runs; price 11.30 and Quantity 20 at 0.13 give WholeMoney 226,
			// BillMoney 200, UnitPrice 10 and TaxMoney 26. The local-currency amounts are
			// refreshed at the end in every case.
			if(DecTemp == new decimal(0)){
				_GridInput[IntRow,"BillMoney"] = null;
				_GridInput[IntRow,"WholeMoney"] = null;
				_GridInput[IntRow,"UnitPrice"] = null;
				_GridInput[IntRow,"TaxMoney"] = null;
			}else if(_GridInput[IntRow,"Quantity"] != null) {
				if(_GridInput[IntRow,"TaxUnitPrice"] != null) 
					_GridInput[IntRow,"WholeMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(UnitTaxPrice * Quantity);
				if(_GridInput[IntRow,"WholeMoney"] != null) 
					_GridInput[IntRow,"BillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(_GridInput[IntRow,"WholeMoney"].ToString()) / (1 + TaxRate));
				if(_GridInput[IntRow,"BillMoney"] != null) 
					_GridInput[IntRow,"UnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(_GridInput[IntRow,"BillMoney"].ToString()) / Quantity);
				if(_GridInput[IntRow,"WholeMoney"] != null && _GridInput[IntRow,"BillMoney"] != null) 
					_GridInput[IntRow,"TaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(_GridInput[IntRow,"WholeMoney"].ToString()) - System.Decimal.Parse(_GridInput[IntRow,"BillMoney"].ToString()));
			}
			// 获得本币的含税金额
			this.GridChangeFor(_GridInput,IntRow);
		}

		#endregion

		private void Xs_Order_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e){
			// Shortcuts mirror the toolbar. Each acts only while its button is enabled, so
			// OperationState governs the keys too. F5 and F3 repeat the permission check that
			// clicks get. PageUp, PageDown, Home and End act only with Ctrl held, and the form
			// ignores them pressed alone.
			switch(e.KeyCode){
				case System.Windows.Forms.Keys.F5:
					if(this.AddButton.Enabled){
						if(!this.SecurityOperation(sender,this.AddButton.Tag.ToString())) return;
						this.OperationState = 0;
						this.UptateInputControlStateData();
					}
					break;
				case System.Windows.Forms.Keys.F3:
					if(this.UpdateButton.Enabled){
						if(!this.SecurityOperation(sender,this.UpdateButton.Tag.ToString())) return;
						this.UpdateButtonOperation();
					}
					break;
				case System.Windows.Forms.Keys.F6:
					if(this.SaveButton.Enabled) 
						this.SaveButtonOperation();
					break;
				case System.Windows.Forms.Keys.PageDown:
					if((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) 
						== System.Windows.Forms.Keys.Control && this.DownRowButton.Enabled) 
						this.DownRowButtonOperation();
					break;
				case System.Windows.Forms.Keys.PageUp:
					if((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && this.TopRowButton.Enabled) 
						this.TopRowButtonOperation();
					break;
				case System.Windows.Forms.Keys.Home:
					if((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && this.HeadRowButton.Enabled) 
						this.HeadRowButtonOperation();
					break;
				case System.Windows.Forms.Keys.End:
					if((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && this.EndRowButton.Enabled) 
						this.EndRowButtonOperation();
					break;
			}
		}
		/// <summary>
		/// 按钮的使用权限
		/// </summary>
		/// <param name="sender">按钮</param>
		/// <param name="KeyString">按钮关键字</param>
		/// <returns></returns>
		private bool SecurityOperation(object sender, System.String KeyString){
			// Maps a toolbar Tag to a permission key checked by CommonFunction.Security. Add,
			// Update and Delete share the edit key; Check and AbandonCheck share the approval key;
			// Close and Open share the close key. The second-approval pair has its own key, and so
			// does balance. A blank Tag, or a Tag with no mapping such as Save, Quit or the
			// navigation buttons, is allowed.
			if(KeyString.Trim() == "") return true;
			string MenuInputEdit = "Xs_OrderInput_Edit";            // 编辑
			string MenuInputCheck = "Xs_OrderInput_Check";          // 审核
			string MenuInputTCheck = "Xs_OrderInput_TCheck";        // 二次审核
			string MenuInputClose = "Xs_OrderInput_Close";          // 关闭
			string MenuInputQueryBalance = "Xs_OrderInput_QueryBalance";  // 余额
			switch(KeyString){
				case "AddButton":  // [新增]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputEdit);
				case "UpdateButton":  // [修改]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputEdit);
				case "DelButton":  // [删除]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputEdit);
				case "CheckButton":  // [审核]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputCheck);
				case "AbandonCheckButton":  // [弃审]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputCheck);
				case "CloseButton":  // [关闭]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputClose);
				case "OpenButton":  // [打开]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputClose);
				case "TCheckButton":  // [二次审核]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputTCheck);
				case "TAbandonCheckButton":  // [二次弃审]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputTCheck);
				case "QueryBalanceButton":  // [余额]
					return ZENLEREX.Win.Common.CommonFunction.Security(MenuInputQueryBalance);
			}
			return true;
		}

		private void Xs_Order_InputTextTextChangedLeave(object sender, System.EventArgs e){
			// Reacts when a changed header field loses focus; the sender is matched by Name, and
			// several tests can match one sender. Leaving CusCode while PriceMode is 0 re-prices
			// every grid row from the policy. A currency or AccRate change re-runs the
			// local-currency conversion on each data row, from Rows.Fixed to Rows.Fixed +
			// AvailabilityDataRows. A currency change first reapplies the AccRate lock.
			ZENLEREX.Win.UserControl.MyInputText _MyInputText = (ZENLEREX.Win.UserControl.MyInputText)sender;
			ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("Grid");
			if(((ZENLEREX.Win.UserControl.MyInputText)sender).Name=="CusCode" && this.FindControl("PriceMode").Text.ToString().Trim() == "0") this.PricePolicyOperation(false,0);
			if(((ZENLEREX.Win.UserControl.MyInputText)_MyInputText).Name == this.FindControl("ForeignCurrCode").Name.ToString().Trim()) {
				this.ControlAccRate();
				for(int i=gridInput.Rows.Fixed;i<gridInput.AvailabilityDataRows+gridInput.Rows.Fixed;i++)
					this.GridChangeFor(gridInput,i);
			}
			if(((ZENLEREX.Win.UserControl.MyInputText)_MyInputText).Name == this.FindControl("AccRate").Name.ToString().Trim()) {
				for(int i=gridInput.Rows.Fixed;i<gridInput.AvailabilityDataRows+gridInput.Rows.Fixed;i++)
					this.GridChangeFor(gridInput,i);
			}
			// 更新客户产品
			if(((ZENLEREX.Win.UserControl.MyInputText)_MyInputText).Name == this.FindControl("CusCode").Name.ToString().Trim()) {
				this.ControlAccRate();
				// When the customer field passes validation (empty ValidityValue), the customer
				// product columns become editable only if a customer is set; the literal text null
				// counts as no customer. Every row's customer product code and name are then
				// refreshed, whether or not validation passed.
				if(_MyInputText.ValidityValue == string.Empty){
					if(((ZENLEREX.Win.UserControl.MyInputText)sender).Text != "null" && ((ZENLEREX.Win.UserControl.MyInputText)sender).Text.Trim() != ""){
						gridInput.Cols["CusMaterialCode"].AllowEditing = true;
						gridInput.Cols["CusMaterialName"].AllowEditing = true;
					}else{
						gridInput.Cols["CusMaterialName"].AllowEditing = false;
						gridInput.Cols["CusMaterialCode"].AllowEditing = false;
					}
				}
				for(int i = gridInput.Rows.Fixed; i < gridInput.AvailabilityDataRows + gridInput.Rows.Fixed; i++)
					this.RefreshCusMaterial(gridInput,i);
			}
		}
		/// <summary>
		/// 获取客户产品的[编码]和[名称]
		/// </summary>
		/// <param name="_GridInput">明细录入</param>
		/// <param name="iRow">行号</param>
		private void RefreshCusMaterial(ZENLEREX.Win.UserControl.GridInput _GridInput, int iRow){
			// Looks up the customer's own code and name for this row's product, treating blank or
			// the text null as missing. When the lookup yields nothing, both cells are set to
			// empty strings, so a row never keeps names from an earlier customer.
			System.String sCusCode = "";                            // 客户编码
			System.String sMaterialCode = "";                       // 产品编码
			System.String sCusMaterialCode = "";                    // 客户产品编码
			System.String sCusMaterialName = "";                    // 客户产品名称
			if(this.FindControl("CusCode").Text.Trim() != "null" && this.FindControl("CusCode").Text.Trim() != "") sCusCode = this.FindControl("CusCode").Text.Trim();
			if(_GridInput[iRow,"MaterialCode"] != null && _GridInput[iRow,"MaterialCode"].ToString().Trim() != "") sMaterialCode = _GridInput[iRow,"MaterialCode"].ToString().Trim();
			if(this.GetSuppMaterial(sCusCode, sMaterialCode, out sCusMaterialCode, out sCusMaterialName)){
				_GridInput[iRow,"CusMaterialCode"] = sCusMaterialCode;
				_GridInput[iRow,"CusMaterialName"] = sCusMaterialName;
			}else{
				_GridInput[iRow,"CusMaterialCode"] = "";
				_GridInput[iRow,"CusMaterialName"] = "";
			}
		}
		/// <summary>
		/// 通过客户编码和产品编码获取客户产品代号
		/// </summary>
		/// <param name="sCusCode">客户代号</param>
		/// <param name="sMaterialCode">产品代号</param>
		/// <param name="sCusMaterialCode">客户产品代号</param>
		/// <param name="sCusMaterialName">客户产品名称</param>
		/// <returns></returns>
		private bool GetSuppMaterial(string sCusCode,string sMaterialCode,out string sCusMaterialCode,out string sCusMaterialName) {
			// Outputs start empty, and the result is false unless both codes are given and
			// Xs_Order_GetCusMaterial returns at least one QuoteCusMaterial row. Only the first
			// row is used. The one-row condition table and the result set are disposed before
			// returning.
			sCusMaterialCode = "";
			sCusMaterialName = "";
			bool Ok = false;
			if(sCusCode != "" && sMaterialCode != ""){
				System.Data.DataTable QueryCondition;                                    // 查询条件
				System.Data.DataSet resultDataSet;                                       // 返回的结果集
				QueryCondition = new System.Data.DataTable("QuoteCusMaterialCondition");
				QueryCondition.Columns.Add("CusCode");
				QueryCondition.Columns.Add("MaterialCode");
				QueryCondition.Rows.Add(new System.Object[]{sCusCode,sMaterialCode});
				if(this.PublicServerOperation("Xs_Order_GetCusMaterial",QueryCondition,out resultDataSet) && resultDataSet.Tables["QuoteCusMaterial"] != null && resultDataSet.Tables["QuoteCusMaterial"].Rows.Count > 0){
					sCusMaterialCode = resultDataSet.Tables["QuoteCusMaterial"].Rows[0]["CusMaterialCode"].ToString().Trim();
					sCusMaterialName = resultDataSet.Tables["QuoteCusMaterial"].Rows[0]["CusMaterialName"].ToString().Trim();
					Ok = true;
				}
				if(resultDataSet!=null) 
					resultDataSet.Dispose();
				if(QueryCondition!=null) 
					QueryCondition.Dispose();
			}
			return Ok;
		}
		/// <summary>
		/// 获得价格政策中的价格
		/// </summary>
		private void PricePolicyOperation(bool TextRow, int IntRow){
			System.Data.DataSet resultDataSet;
			// 声明DataTable
			System.Data.DataTable QueryCondition = new System.Data.DataTable("QueryCondition");
			// Builds the condition table for Xs_Order_PricePolicy. With TextRow true it holds only
			// grid row IntRow; otherwise it holds one row per data row. Every row repeats the
			// header customer, price code, transfer way, bill date and PriceMode, and a null
			// grade, package or quantity becomes an empty string or 0.
			System.Data.DataColumn QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.String");
			QueryColumn.ColumnName = "CusCode";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.String");
			QueryColumn.ColumnName = "CusPriceCode";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.String");
			QueryColumn.ColumnName = "MaterialCode";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.String");
			QueryColumn.ColumnName = "BillDate";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.Decimal");
			QueryColumn.ColumnName = "Quantity";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.Int16");
			QueryColumn.ColumnName = "PriceMode";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.String");
			QueryColumn.ColumnName = "GradeCode";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.String");
			QueryColumn.ColumnName = "PackageCode";
			QueryCondition.Columns.Add(QueryColumn);
			QueryColumn = new System.Data.DataColumn();
			QueryColumn.DataType = System.Type.GetType("System.String");
			QueryColumn.ColumnName = "TransferWayCode";
			QueryCondition.Columns.Add(QueryColumn);
			ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("Grid");
			// 公用的Value
			if(TextRow){
				System.Data.DataRow dr = QueryCondition.NewRow();
				dr["CusCode"] = this.FindControl("CusCode").Text.Trim();              // 客户编码
				dr["TransferWayCode"] = this.FindControl("TransferWayCode").Text.Trim();  // 运输方式
				dr["CusPriceCode"] = this.FindControl("CusPriceCode").Text.Trim();    // 客户价格编码
				dr["MaterialCode"] = gridInput[IntRow,"MaterialCode"].ToString().Trim();  // 产品编码
				if(gridInput[IntRow,"GradeCode"] != null) dr["GradeCode"] = gridInput[IntRow,"GradeCode"].ToString().Trim();    // 产品等级
				else dr["GradeCode"] = "";    // 产品等级
				if(gridInput[IntRow,"PackageCode"] != null) dr["PackageCode"] = gridInput[IntRow,"PackageCode"].ToString().Trim();  // 包装
				else dr["PackageCode"] = "";    // 包装
				dr["BillDate"] = this.FindControl("BillDate").Text.Trim();            // 交易日期
				if(gridInput[IntRow,"Quantity"] != null) dr["Quantity"] = System.Decimal.Parse(gridInput[IntRow,"Quantity"].ToString());  // 数量
				else dr["Quantity"] = 0;  // 数量
				// Int16.Parse throws if the PriceMode control, filled at load from account
				// information, is blank or not numeric.
				dr["PriceMode"] = System.Int16.Parse(this.FindControl("PriceMode").Text.Trim());  // 价格方式
				QueryCondition.Rows.Add(dr);
			}else{
				for(int i=gridInput.Rows.Fixed;i<gridInput.AvailabilityDataRows+gridInput.Rows.Fixed;i++){ 
					System.Data.DataRow dr = QueryCondition.NewRow();
					dr["CusCode"] = this.FindControl("CusCode").Text.Trim();              // 客户编码
					dr["TransferWayCode"] = this.FindControl("TransferWayCode").Text.Trim();  // 运输方式
					dr["CusPriceCode"] = this.FindControl("CusPriceCode").Text.Trim();    // 客户价格编码
					dr["MaterialCode"] = gridInput[i,"MaterialCode"].ToString().Trim();    // 产品编码
					if(gridInput[i,"GradeCode"] != null) dr["GradeCode"] = gridInput[i,"GradeCode"].ToString().Trim();    // 产品等级
					else dr["GradeCode"] = "";    // 产品等级
					if(gridInput[i,"PackageCode"] != null) dr["PackageCode"] = gridInput[i,"PackageCode"].ToString().Trim();  // 包装
					else dr["PackageCode"] = "";    // 包装
					dr["BillDate"] = this.FindControl("BillDate").Text.Trim();            // 交易日期
					if(gridInput[i,"Quantity"] != null) dr["Quantity"] = System.Decimal.Parse(gridInput[i,"Quantity"].ToString());  // 数量
					else dr["Quantity"] = 0;  // 数量
					dr["PriceMode"] = System.Int16.Parse(this.FindControl("PriceMode").Text.Trim());  // 价格方式
					QueryCondition.Rows.Add(dr);
				}
			}
			// This check runs in both modes, so a single-row request on a grid with no counted
			// data rows sends two rows, the second with a blank product.
			if(gridInput.AvailabilityDataRows == 0){
				System.Data.DataRow dr = QueryCondition.NewRow();
				dr["CusCode"] = this.FindControl("CusCode").Text.Trim();              // 客户编码
				dr["TransferWayCode"] = this.FindControl("TransferWayCode").Text.Trim();  // 运输方式
				dr["CusPriceCode"] = this.FindControl("CusPriceCode").Text.Trim();    // 客户价格编码
				dr["MaterialCode"] = "";    // 产品编码
				dr["GradeCode"] = "";    // 产品等级
				dr["PackageCode"] = "";  // 包装
				dr["BillDate"] = this.FindControl("BillDate").Text.Trim();            // 交易日期
				dr["Quantity"] = 0;  // 数量
				dr["PriceMode"] = System.Int16.Parse(this.FindControl("PriceMode").Text.Trim());  // 价格方式
				QueryCondition.Rows.Add(dr);
			}
			decimal TaxRate = new decimal(0);          // 税率
			decimal TaxUnitPrice = new decimal(0);     // 含税单价
			decimal Quantity = new decimal(0);         // 数量
			if(this.PublicServerOperation("Xs_Order_PricePolicy",QueryCondition,out resultDataSet)){
				// The row count is checked on the table named DataTable, but the rows are read
				// from Tables[0], so the server is expected to return them as the same table.
				if(resultDataSet.Tables["DataTable"].Rows.Count > 0){
					for(int i = 0; i<resultDataSet.Tables[0].Rows.Count;i++){
						// In single-row mode every result row is applied to IntRow, so the last
						// row with a non-zero price wins. A price that rounds to 0 leaves the row
						// untouched.
						if(TextRow){
							if(ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(resultDataSet.Tables[0].Rows[i]["Price"].ToString())) != new decimal(0)){
								// PriceStandard keeps the rounded policy price. TaxUnitPrice is
								// that price divided by AccRate, so 70.00 at AccRate 7 gives
								// 10.00. The row's tax split and local amounts are then rebuilt as
								// for a TaxUnitPrice edit.
								gridInput[IntRow,"PriceStandard"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(resultDataSet.Tables[0].Rows[i]["Price"].ToString()));
								if(this.FindControl("AccRate").Text != null && System.Decimal.Parse(this.FindControl("AccRate").Text.ToString().Trim()) != new decimal(0)) {
									gridInput[IntRow,"TaxUnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(resultDataSet.Tables[0].Rows[i]["Price"].ToString()) / System.Decimal.Parse(((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("AccRate")).Text.ToString().Trim()));
									TaxRate = new decimal(0);
									TaxUnitPrice = new decimal(0);
									Quantity = new decimal(0);
									if(gridInput[IntRow,"TaxRate"] != null) TaxRate = System.Decimal.Parse(gridInput[IntRow,"TaxRate"].ToString());
									if(gridInput[IntRow,"TaxUnitPrice"] != null) TaxUnitPrice = System.Decimal.Parse(gridInput[IntRow,"TaxUnitPrice"].ToString());
									if(gridInput[IntRow,"Quantity"] != null) Quantity = System.Decimal.Parse(gridInput[IntRow,"Quantity"].ToString());
									if(TaxUnitPrice == new decimal(0) || Quantity == new decimal(0)){
										gridInput[IntRow,"WholeMoney"] = null;
										gridInput[IntRow,"BillMoney"] = null;
										gridInput[IntRow,"UnitPrice"] = null;
										gridInput[IntRow,"TaxMoney"] = null;
									}else{
										if(gridInput[IntRow,"TaxUnitPrice"] != null && gridInput[IntRow,"Quantity"] != null) 
											gridInput[IntRow,"WholeMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(TaxUnitPrice * Quantity);
										if(gridInput[IntRow,"WholeMoney"] != null) 
											gridInput[IntRow,"BillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[IntRow,"WholeMoney"].ToString()) / (1 + TaxRate));
										if(gridInput[IntRow,"BillMoney"] != null && gridInput[IntRow,"Quantity"] != null)
											gridInput[IntRow,"UnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(gridInput[IntRow,"BillMoney"].ToString()) / Quantity);
										if(gridInput[IntRow,"BillMoney"] != null && gridInput[IntRow,"WholeMoney"] != null) 
											gridInput[IntRow,"TaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[IntRow,"WholeMoney"].ToString()) - System.Decimal.Parse(gridInput[IntRow,"BillMoney"].ToString()));
									}
									// 获得本币的含税金额
									this.GridChangeFor(gridInput,IntRow);
								}else{
									// AccRate is zero: the row's prices and amounts are cleared.
									gridInput[IntRow,"TaxUnitPrice"] = null;
									gridInput[IntRow,"UnitPrice"] = null;
									gridInput[IntRow,"BillMoney"] = null;
									gridInput[IntRow,"TaxMoney"] = null;
									gridInput[IntRow,"CapWholeMoney"] = null;
									gridInput[IntRow,"CapBillMoney"] = null;
									gridInput[IntRow,"CapTaxMoney"] = null;
								}
							}
						}else{
							// In multi-row mode result row i is written to grid row Rows.Fixed +
							// i, so the results must come back in the same order and number as the
							// rows sent.
							if(ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(resultDataSet.Tables[0].Rows[i]["Price"].ToString())) != new decimal(0)){
								gridInput[gridInput.Rows.Fixed+i,"PriceStandard"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(resultDataSet.Tables[0].Rows[i]["Price"].ToString()));
								if(this.FindControl("AccRate").Text != null && System.Decimal.Parse(this.FindControl("AccRate").Text.ToString().Trim()) != new decimal(0)) {
									gridInput[gridInput.Rows.Fixed+i,"TaxUnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(resultDataSet.Tables[0].Rows[i]["Price"].ToString()) / System.Decimal.Parse(((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("AccRate")).Text.ToString().Trim()));
									TaxRate = new decimal(0);
									TaxUnitPrice = new decimal(0);
									Quantity = new decimal(0);
									if(gridInput[gridInput.Rows.Fixed+i,"TaxRate"] != null) TaxRate = System.Decimal.Parse(gridInput[gridInput.Rows.Fixed+i,"TaxRate"].ToString());
									if(gridInput[gridInput.Rows.Fixed+i,"TaxUnitPrice"] != null) TaxUnitPrice = System.Decimal.Parse(gridInput[gridInput.Rows.Fixed+i,"TaxUnitPrice"].ToString());
									if(gridInput[gridInput.Rows.Fixed+i,"Quantity"] != null) Quantity = System.Decimal.Parse(gridInput[gridInput.Rows.Fixed+i,"Quantity"].ToString());
									if(TaxUnitPrice == new decimal(0) || Quantity == new decimal(0)){
										gridInput[gridInput.Rows.Fixed+i,"WholeMoney"] = null;
										gridInput[gridInput.Rows.Fixed+i,"BillMoney"] = null;
										gridInput[gridInput.Rows.Fixed+i,"UnitPrice"] = null;
										gridInput[gridInput.Rows.Fixed+i,"TaxMoney"] = null;
									}else{
										if(gridInput[gridInput.Rows.Fixed+i,"TaxUnitPrice"] != null && gridInput[gridInput.Rows.Fixed+i,"Quantity"] != null) 
											gridInput[gridInput.Rows.Fixed+i,"WholeMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(TaxUnitPrice * Quantity);
										if(gridInput[gridInput.Rows.Fixed+i,"WholeMoney"] != null) 
											gridInput[gridInput.Rows.Fixed+i,"BillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[gridInput.Rows.Fixed+i,"WholeMoney"].ToString()) / (1 + TaxRate));
										if(gridInput[gridInput.Rows.Fixed+i,"BillMoney"] != null && gridInput[gridInput.Rows.Fixed+i,"Quantity"] != null) 
											gridInput[gridInput.Rows.Fixed+i,"UnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(System.Decimal.Parse(gridInput[gridInput.Rows.Fixed+i,"BillMoney"].ToString()) / Quantity);
										if(gridInput[gridInput.Rows.Fixed+i,"BillMoney"] != null && gridInput[gridInput.Rows.Fixed+i,"WholeMoney"] != null) 
											gridInput[gridInput.Rows.Fixed+i,"TaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[gridInput.Rows.Fixed+i,"WholeMoney"].ToString()) - System.Decimal.Parse(gridInput[gridInput.Rows.Fixed+i,"BillMoney"].ToString()));
									}
									// 获得本币的含税金额
									this.GridChangeFor(gridInput,gridInput.Rows.Fixed+i);
								}else{
									gridInput[gridInput.Rows.Fixed+i,"TaxUnitPrice"] = null;
									gridInput[gridInput.Rows.Fixed+i,"UnitPrice"] = null;
									gridInput[gridInput.Rows.Fixed+i,"BillMoney"] = null;
									gridInput[gridInput.Rows.Fixed+i,"TaxMoney"] = null;
									gridInput[gridInput.Rows.Fixed+i,"CapWholeMoney"] = null;
									gridInput[gridInput.Rows.Fixed+i,"CapBillMoney"] = null;
									gridInput[gridInput.Rows.Fixed+i,"CapTaxMoney"] = null;
								}
							}
						}
					}
				}
			}else{
				// On failure the error text is read from the result's Exception table. The result
				// set is disposed in both cases.
				ZENLEREX.Win.Common.MessageWindow.Show(resultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}
			if(resultDataSet!=null) 
				resultDataSet.Dispose();
		}
		/// <summary>
		/// 判断产品单价（不含税）小于最低价判断
		/// </summary>
		/// <returns></returns>
		private bool IfLimitPrice(){
			// Runs only when the Xs_IfLimitPrice setting loaded at form load is 1. Each data row's
			// TaxUnitPrice is compared with LimitePrice divided by AccRate. With no LimitePrice or
			// a blank AccRate the limit stays 0 and the row passes. The first row below its limit
			// shows a message and returns true; false means no row was below.
			if(this.FindControl("Xs_IfLimitPrice").Text == "1"){
				ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("Grid");
				for(int r=gridInput.Rows.Fixed;r<gridInput.AvailabilityDataRows+gridInput.Rows.Fixed;r++){
					decimal TaxUnitPrice = new decimal(0);
					decimal LimitePrice = new decimal(0);
					if(gridInput[r,"TaxUnitPrice"] != null) TaxUnitPrice = System.Decimal.Parse(gridInput[r,"TaxUnitPrice"].ToString());
					if(gridInput[r,"LimitePrice"] != null) 
						if(this.FindControl("AccRate").Text.ToString().Trim() != null && this.FindControl("AccRate").Text.ToString().Trim() != "") 
							LimitePrice = System.Decimal.Parse(gridInput[r,"LimitePrice"].ToString())/System.Decimal.Parse(this.FindControl("AccRate").Text.ToString().Trim());
					if(TaxUnitPrice < LimitePrice){
						// With Gy_UnitPriceDecimalDigits 2 the pattern is ###,###.00, so 1234.5
						// shows as 1,234.50. The row number in the message is the grid index r,
						// which counts the fixed rows.
						string sLimitePrice = LimitePrice.ToString("###,###."+new System.String(System.Char.Parse("0"),System.Int32.Parse(ZENLEREX.Win.Common.StaticVariable.GetAccInformation("Gy_UnitPriceDecimalDigits"))));
						string sTaxUnitPrice = TaxUnitPrice.ToString("###,###."+new System.String(System.Char.Parse("0"),System.Int32.Parse(ZENLEREX.Win.Common.StaticVariable.GetAccInformation("Gy_UnitPriceDecimalDigits"))));
						ZENLEREX.Win.Common.MessageWindow.Show("第("+r+")行产品的含税单价("+sTaxUnitPrice+")小于最低单价("+sLimitePrice+")！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// 判断是否可以录入汇率
		/// </summary>
		private void ControlAccRate(){
			// A StandardFlag of 1 makes AccRate read-only and any other number makes it editable;
			// the flag text must parse as an Int32. Update, a Copy load, currency and customer
			// changes and UptateInputControlStateData all reapply this rule.
			if(System.Int32.Parse(this.FindControl("StandardFlag").Text) == 1)
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("AccRate")).ReadOnly = true;
			else ((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("AccRate")).ReadOnly = false;
		}
		/// <summary>
		/// 按钮[引用]操作
		/// </summary>
		private void QuotationButtonOperation(){
			// Opens the quotation picker modally for the grid named Grid. A null SelectData means
			// nothing was chosen, and the bill stays unchanged.
			Xs_OrderReferQuotationDsc T_Xs_OrderReferQuotationDsc = new Xs_OrderReferQuotationDsc();
			T_Xs_OrderReferQuotationDsc.GridName = "Grid";
			T_Xs_OrderReferQuotationDsc.ShowDialog();
			if(T_Xs_OrderReferQuotationDsc.SelectData != null) {  // 判断是是否有引用过来的数据
				ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
				// ReferenceDataOperation is raised only while the grid is re-bound to the picked
				// rows. The same table is then renamed to MainTableName before the whole set goes
				// to BillBrowseData with its reference flag true. Afterwards the quotation locks
				// apply, amounts are recomputed from the quoted prices, and only then are the grid
				// totals summed, so the totals include the new amounts.
				gridInput.ReferenceDataOperation = true;
				gridInput.GridDataSource = T_Xs_OrderReferQuotationDsc.SelectData.Tables[0];
				T_Xs_OrderReferQuotationDsc.SelectData.Tables[0].TableName = this.MainTableName;
				gridInput.ReferenceDataOperation = false;
				this.BillBrowseData(T_Xs_OrderReferQuotationDsc.SelectData,true);
				this.UptateInputControlStateData();
				this.GridReferMoney();
				gridInput.SumOperation();   // 计算合计   
			}
		}
		/// <summary>
		/// 更新录入界面
		/// </summary>
		private void UptateInputControlStateData(){
			// A non-empty QuotationCode means the detail came from a quotation. Rows can then only
			// be edited in place (ShowFixedRowInput on, ShowInsert off), the product and customer
			// product columns are locked, and the customer, currency and sale type cannot change.
			// Without a QuotationCode all of these are released. The AccRate rule is applied in
			// both cases.
			if(((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("QuotationCode")).Text != "" && ((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("QuotationCode")).Text != string.Empty){//已经有引用过来的数据
				ZENLEREX.Win.UserControl.GridInput T_GridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
				T_GridInput.ShowFixedRowInput = true;
				T_GridInput.ShowInsert = false;
				T_GridInput.Cols["MaterialCode"].AllowEditing = false;
				T_GridInput.Cols["CusMaterialCode"].AllowEditing = false;
				T_GridInput.Cols["CusMaterialName"].AllowEditing = false;
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("CusCode")).ReadOnly = true;
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("ForeignCurrCode")).ReadOnly = true;
				((ZENLEREX.Win.UserControl.InputComboBox)this.FindControl("SellTypeCode")).Enabled = false; 
			}else{
				ZENLEREX.Win.UserControl.GridInput T_GridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
				T_GridInput.ShowFixedRowInput = false;
				T_GridInput.ShowInsert = true;
				T_GridInput.Cols["MaterialCode"].AllowEditing = true;
				T_GridInput.Cols["CusMaterialCode"].AllowEditing = true;
				T_GridInput.Cols["CusMaterialName"].AllowEditing = true;
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("CusCode")).ReadOnly = false;
				((ZENLEREX.Win.UserControl.MyInputText)this.FindControl("ForeignCurrCode")).ReadOnly = false;
				((ZENLEREX.Win.UserControl.InputComboBox)this.FindControl("SellTypeCode")).Enabled = true; 
			}
			this.ControlAccRate();
		}
		/// <summary>
		/// 计算金额（与订货报价单相关的计算）
		/// </summary>
		private void GridReferMoney(){
			// Unlike the edit handlers, both prices are taken as given: BillMoney = UnitPrice ×
			// Quantity, WholeMoney = TaxUnitPrice × Quantity, and TaxMoney is their difference.
			// UnitPrice 10, TaxUnitPrice 11.30 and Quantity 10 give 100, 113 and 13, and TaxRate
			// is not used. Rows without a Quantity are skipped, including their local-currency
			// refresh.
			ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("Grid");
			for(int IntRow=gridInput.Rows.Fixed;IntRow<gridInput.AvailabilityDataRows+gridInput.Rows.Fixed;IntRow++){
				if(gridInput[IntRow,"Quantity"] != null) {
					if(gridInput[IntRow,"UnitPrice"] != null && gridInput[IntRow,"Quantity"] != null)
						gridInput[IntRow,"BillMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[IntRow,"UnitPrice"].ToString()) * System.Decimal.Parse(gridInput[IntRow,"Quantity"].ToString()));
					if(gridInput[IntRow,"TaxUnitPrice"] != null && gridInput[IntRow,"Quantity"] != null)
						gridInput[IntRow,"WholeMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[IntRow,"TaxUnitPrice"].ToString()) * System.Decimal.Parse(gridInput[IntRow,"Quantity"].ToString()));
					if(gridInput[IntRow,"WholeMoney"] != null && gridInput[IntRow,"BillMoney"] != null)
						gridInput[IntRow,"TaxMoney"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(System.Decimal.Parse(gridInput[IntRow,"WholeMoney"].ToString()) - System.Decimal.Parse(gridInput[IntRow,"BillMoney"].ToString()));
					this.GridChangeFor(gridInput,IntRow);
				}
			}
		}
		/// <summary>
		/// 运费与委托单位名称
		/// </summary>
		private void GridFsOutPrice(){
			// 获得运费
			decimal FYPrice = new decimal(0);
			// Reads the header freight once, 0 when blank, and writes it into every data row's
			// FYPrice. OutPrice is recomputed only where a TaxUnitPrice exists, so rows without a
			// price keep their previous OutPrice.
			ZENLEREX.Win.UserControl.MyInputText T_MyInputText = (ZENLEREX.Win.UserControl.MyInputText)this.FindControl("FYPrice");
			if(T_MyInputText.Text.ToString() != "") FYPrice = System.Decimal.Parse(T_MyInputText.Text.ToString());
			ZENLEREX.Win.UserControl.GridInput gridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("Grid");
			for(int IntRow=gridInput.Rows.Fixed;IntRow<gridInput.AvailabilityDataRows+gridInput.Rows.Fixed;IntRow++){
				gridInput[IntRow,"FYPrice"] = FYPrice;
				if(gridInput[IntRow,"TaxUnitPrice"] != null &&  gridInput[IntRow,"TaxUnitPrice"].ToString() != "")
					gridInput[IntRow,"OutPrice"] = System.Decimal.Parse(gridInput[IntRow,"TaxUnitPrice"].ToString()) - FYPrice;
			}
		}

		/// <summary>
		/// 验证数据的合法性--明细表(customerMaterialCode和customerMaterialName必须同时为空或为非空)
		/// </summary>
		private bool ThisBillDataValidity(ZENLEREX.Win.UserControl.GridInput _GridInput){
			// Checks every grid row after the fixed rows, up to Rows.Count, requiring the customer
			// product code and name to be both filled or both blank. The first row that breaks the
			// rule shows an error naming its grid index i and returns false; otherwise the result
			// is true.
			bool IsLegal = true;                     // 是否合法,如果为真则合法,如果为假则不合法
			int Fixed = _GridInput.Rows.Fixed;       // 表头行数
			for(int i=Fixed;i<_GridInput.Rows.Count;i++){
				if(_GridInput[i,"CusMaterialCode"]!=null && _GridInput[i,"CusMaterialCode"].ToString().Trim()!=""){
					if(_GridInput[i,"CusMaterialName"]==null || _GridInput[i,"CusMaterialName"].ToString().Trim()==""){
						ZENLEREX.Win.Common.MessageWindow.Show("第" + i.ToString() +"行\"客户产品名称\"不能为空！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
						return false;
					}
				}
				if(_GridInput[i,"CusMaterialName"]!=null && _GridInput[i,"CusMaterialName"].ToString().Trim()!=""){
					if(_GridInput[i,"CusMaterialCode"]==null || _GridInput[i,"CusMaterialCode"].ToString().Trim()==""){
						ZENLEREX.Win.Common.MessageWindow.Show("第" + i.ToString() +"行\"客户产品编码\"不能为空！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
						return false;
					}
				}
			}
			return IsLegal;
		}
	}
}
