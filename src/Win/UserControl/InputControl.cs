/*
 * Base for the input controls: it holds the caption label and the style settings (required, style
 * read-only, default, reference) that InputStyle fills in, while each subclass maps Value and
 * Editable onto its own inner control.
 */
namespace ZENLEREX.Win.UserControl{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 录入控件的公共部分：标题、必录、默认值、参照，由录入样式设置
	/// </summary>
	public abstract class InputControl : System.Windows.Forms.UserControl{
		protected readonly Label CaptionLabel = new Label();
		internal bool Required;
		internal bool StyleReadOnly;
		internal string DefaultValue = "";
		internal string Reference = "";

		protected InputControl(){
			Size = new System.Drawing.Size(220, 24);
			CaptionLabel.Dock = DockStyle.Left;
			CaptionLabel.Width = 84;
			CaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		}

		/// <summary>
		/// 标题
		/// </summary>
		public string Caption{
			get{ return CaptionLabel.Text; }
			set{ CaptionLabel.Text = value; }
		}

		/// <summary>
		/// 作为条件或单据数据的值
		/// </summary>
		internal abstract string Value{ get; set; }

		/// <summary>
		/// 按单据状态是否可录入（样式为只读的始终只读）
		/// </summary>
		internal abstract bool Editable{ set; }

		/// <summary>
		/// 恢复默认值：@Today 为今天，@代码 为账套参数
		/// </summary>
		internal void Resume(){
			// Only the exact text @Today gives today's date as yyyy-MM-dd; any other @ prefix asks
			// for the account setting named by the rest, e.g. @X asks for X; an empty default sets
			// an empty value.
			if(DefaultValue == "@Today") Value = DateTime.Today.ToString("yyyy-MM-dd");
			else if(DefaultValue.StartsWith("@")) Value = ZENLEREX.Win.Common.StaticVariable.GetAccInformation(DefaultValue.Substring(1));
			else Value = DefaultValue;
		}
	}
}
