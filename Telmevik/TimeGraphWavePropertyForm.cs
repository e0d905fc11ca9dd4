using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telmevik
{
	/// <summary>
	/// 波形のプロパティ (名前、マスク、表示形式、高さ) を編集するダイアログ
	/// </summary>
	public class TimeGraphWavePropertyForm : Form
	{
		//表示形式 (TimeGraphWave.radix)
		private static int[] radixtbl = { 2, 8, 10, 16, 17, 18, 19, 20, 21 };
		private static string[] radixstrtbl = { "2進", "8進", "10進", "16進", "符号なし", "符号付き", "浮動小数", "固定小数 24p4", "アナログ" };

		private TimeGraphWave wave;
		private TextBox textBox_name;
		private TextBox textBox_mask;
		private ComboBox comboBox_radix;
		private NumericUpDown numericUpDown_height;

		public TimeGraphWavePropertyForm(TimeGraphWave wave)
		{
			this.wave = wave;
			Text = "波形のプロパティ";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(280, 170);

			textBox_name = new TextBox();
			textBox_name.Name = "textBox_name";
			textBox_name.Text = wave.name;
			textBox_mask = new TextBox();
			textBox_mask.Name = "textBox_mask";
			textBox_mask.Text = wave.mask.ToString("X8");
			comboBox_radix = new ComboBox();
			comboBox_radix.Name = "comboBox_radix";
			comboBox_radix.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox_radix.Items.AddRange(radixstrtbl);
			comboBox_radix.SelectedIndex = Math.Max(0, Array.IndexOf(radixtbl, wave.radix));
			numericUpDown_height = new NumericUpDown();
			numericUpDown_height.Name = "numericUpDown_height";
			numericUpDown_height.Minimum = 12;
			numericUpDown_height.Maximum = 1000;
			numericUpDown_height.Value = Math.Max(12, Math.Min(1000, wave.Height));

			string[] labels = { "名前", "マスク(16進)", "表示形式", "高さ" };
			Control[] edits = { textBox_name, textBox_mask, comboBox_radix, numericUpDown_height };
			for (int i = 0; i < edits.Length; i++) {
				Label label = new Label();
				label.Text = labels[i];
				label.Location = new Point(10, 13 + i * 30);
				label.AutoSize = true;
				edits[i].Location = new Point(110, 10 + i * 30);
				edits[i].Size = new Size(160, 20);
				Controls.Add(label);
				Controls.Add(edits[i]);
			}
			Button button_ok = new Button();
			button_ok.Name = "button_ok";
			button_ok.Text = "OK";
			button_ok.Location = new Point(110, 135);
			button_ok.Click += button_ok_Click;
			Button button_cancel = new Button();
			button_cancel.Text = "キャンセル";
			button_cancel.Location = new Point(195, 135);
			button_cancel.DialogResult = DialogResult.Cancel;
			Controls.Add(button_ok);
			Controls.Add(button_cancel);
			AcceptButton = button_ok;
			CancelButton = button_cancel;
		}

		private void button_ok_Click(object sender, EventArgs e)
		{
			if (textBox_name.Text != wave.name) {
				wave.name = textBox_name.Text;
				wave.nameedited = true;
			}
			// A mask needs a set bit (TimeGraphWave counts its shift from the lowest one).
			long mask;
			if (long.TryParse(textBox_mask.Text, System.Globalization.NumberStyles.HexNumber, null, out mask) && mask > 0) {
				wave.mask = mask;
			}
			wave.radix = radixtbl[comboBox_radix.SelectedIndex];
			wave.Height = (int)numericUpDown_height.Value;
			DialogResult = DialogResult.OK;
		}
	}
}
