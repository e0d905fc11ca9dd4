using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace Telmevik
{
	/// <summary>
	/// Papilio の COM ポートを選んで開くダイアログ
	/// </summary>
	public class ComOpenForm : Form
	{
		private ComboBox comboBox_port;

		public ComOpenForm()
		{
			Text = "COM ポート選択";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(300, 90);
			Label label = new Label();
			label.Text = "ポート";
			label.Location = new Point(10, 15);
			label.AutoSize = true;
			comboBox_port = new ComboBox();
			comboBox_port.Name = "comboBox_port";
			comboBox_port.Location = new Point(60, 12);
			comboBox_port.Size = new Size(230, 20);
			comboBox_port.Items.AddRange(SerialPort.GetPortNames());
			if (comboBox_port.Items.Count > 0) comboBox_port.SelectedIndex = 0;
			Button button_ok = new Button();
			button_ok.Name = "button_ok";
			button_ok.Text = "OK";
			button_ok.Location = new Point(130, 55);
			button_ok.Click += button_ok_Click;
			Button button_cancel = new Button();
			button_cancel.Text = "キャンセル";
			button_cancel.Location = new Point(215, 55);
			button_cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { label, comboBox_port, button_ok, button_cancel });
			AcceptButton = button_ok;
			CancelButton = button_cancel;
		}

		private void button_ok_Click(object sender, EventArgs e)
		{
			try {
				Papilio.port.PortName = comboBox_port.Text;
				Papilio.port.BaudRate = Papilio.BaudRate;
				Papilio.port.Open();
				Papilio.mainf.LogPrint("\nOpen " + Papilio.port.PortName);
			}
			catch (Exception ex) {
				Papilio.mainf.LogPrint("\nComOpenForm: " + comboBox_port.Text + " ex=" + ex.Message);
			}
			DialogResult = DialogResult.OK;
		}
	}
}
