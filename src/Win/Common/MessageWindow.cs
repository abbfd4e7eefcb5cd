/*
 * Thin wrapper that routes all prompts through MessageBox.Show and returns its result.
 */
namespace ZENLEREX.Win.Common{
	using System.Windows.Forms;

	/// <summary>
	/// 提示窗口
	/// </summary>
	public class MessageWindow{
		public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon){
			return MessageBox.Show(Text, Caption, Buttons, Icon);
		}
	}
}
