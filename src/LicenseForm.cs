/*
 * Reads a serial key in a fixed-size dialog, checks it with LicenseKeys.VerifyKey and, only if it
 * passes, stores it with LicenseManager.Register, which also writes the binding to this PC and
 * drive. The constructor builds the layout and wires the buttons, and OnOk decides whether the
 * dialog closes with OK. An empty box is refused in re-registration mode. Otherwise it closes with
 * OK and writes nothing. Cancel closes through CancelButton without calling OnOk.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolbeTra.PochiTrans
{
    /// <summary>Asks for the serial key: re-registration for this PC and drive, or acceptance of
    /// unregistered use when the box is left empty.</summary>
    public class LicenseForm : Form
    {
        /// <summary>
        /// Picks the prompt text and decides in OnOk whether an empty box is refused.
        /// </summary>
        readonly bool reRegistration;
        readonly TextBox keyBox = new TextBox();

        public LicenseForm(bool reRegistration)
        {
            this.reRegistration = reRegistration;
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 130);
            Label reason = new Label();
            reason.Text = reRegistration ? "購入時のシリアルキーをこのPCとドライブへ再登録してください。"
                : "登録されたライセンスがありません。シリアルキーを入力してください。空欄のままOKで未登録のまま使用します。";
            reason.SetBounds(12, 12, 376, 40);
            keyBox.SetBounds(12, 58, 376, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(232, 94, 75, 26);
            ok.Click += new EventHandler(OnOk);
            Button cancel = new Button();
            cancel.Text = "キャンセル";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(313, 94, 75, 26);
            Controls.AddRange(new Control[] { reason, keyBox, ok, cancel });
            // With AcceptButton set, Enter runs OnOk.
            AcceptButton = ok;
            CancelButton = cancel;
        }
        void OnOk(object sender, EventArgs e)
        {
            string key = keyBox.Text.Trim();
            // The key is trimmed first, so a box holding only spaces counts as empty.
            if (key.Length == 0 && reRegistration) {
                MessageBox.Show("シリアルキーを入力してください。", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (key.Length > 0) {
                // A key that fails the check is never stored, and the dialog stays open so it can
                // be corrected.
                if (!LicenseKeys.VerifyKey(key)) {
                    MessageBox.Show("シリアルキーが正しくありません。", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                LicenseManager.Register(key);
            }
            // Setting DialogResult closes a modal dialog. The earlier returns leave it open.
            DialogResult = DialogResult.OK;
        }
    }
}
