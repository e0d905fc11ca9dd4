namespace Telmevik
{
    partial class LogianaView
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogianaView));
            this.button_startstop = new System.Windows.Forms.Button();
            this.button_minus = new System.Windows.Forms.Button();
            this.button_plus = new System.Windows.Forms.Button();
            this.button_full = new System.Windows.Forms.Button();
            this.button_cursorref = new System.Windows.Forms.Button();
            this.button_cursormes = new System.Windows.Forms.Button();
            this.button_cursormesref = new System.Windows.Forms.Button();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem_freqmode = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_samplingmode = new System.Windows.Forms.ComboBox();
            this.comboBox_samplingtime = new System.Windows.Forms.ComboBox();
            this.comboBox_samplingwidth = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBox_triggermode = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label_pattern = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBox_triggersource = new System.Windows.Forms.ComboBox();
            this.comboBox_triggerpos = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem_addwave = new System.Windows.Forms.ToolStripMenuItem();
            this.d0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d6ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d7ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d8ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d9ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d10ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d11ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d12ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d13ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d14ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d15ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d16ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d17ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d18ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d19ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d20ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d21ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d22ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d23ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d24ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d25ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d26ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d27ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d28ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d29ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d30ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.d31ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_analysis = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_freqc = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_wavecolor = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_property = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_separater = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItem_deletewave = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_fullspan = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_refcursor = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_mescursor = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBox_input = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_startstop
            // 
            this.button_startstop.BackColor = System.Drawing.Color.LightPink;
            resources.ApplyResources(this.button_startstop, "button_startstop");
            this.button_startstop.Name = "button_startstop";
            this.button_startstop.UseVisualStyleBackColor = false;
            this.button_startstop.Click += new System.EventHandler(this.button_startstop_Click);
            // 
            // button_minus
            // 
            this.button_minus.BackColor = System.Drawing.Color.Linen;
            resources.ApplyResources(this.button_minus, "button_minus");
            this.button_minus.Name = "button_minus";
            this.button_minus.UseVisualStyleBackColor = false;
            this.button_minus.Click += new System.EventHandler(this.button_minus_Click);
            // 
            // button_plus
            // 
            this.button_plus.BackColor = System.Drawing.Color.Linen;
            resources.ApplyResources(this.button_plus, "button_plus");
            this.button_plus.Name = "button_plus";
            this.button_plus.UseVisualStyleBackColor = false;
            this.button_plus.Click += new System.EventHandler(this.button_plus_Click);
            // 
            // button_full
            // 
            this.button_full.BackColor = System.Drawing.Color.Linen;
            resources.ApplyResources(this.button_full, "button_full");
            this.button_full.Name = "button_full";
            this.button_full.UseVisualStyleBackColor = false;
            this.button_full.Click += new System.EventHandler(this.button_full_Click);
            // 
            // button_cursorref
            // 
            this.button_cursorref.BackColor = System.Drawing.Color.Linen;
            resources.ApplyResources(this.button_cursorref, "button_cursorref");
            this.button_cursorref.Name = "button_cursorref";
            this.button_cursorref.UseVisualStyleBackColor = false;
            this.button_cursorref.Click += new System.EventHandler(this.button_cursorref_Click);
            // 
            // button_cursormes
            // 
            this.button_cursormes.BackColor = System.Drawing.Color.Linen;
            resources.ApplyResources(this.button_cursormes, "button_cursormes");
            this.button_cursormes.Name = "button_cursormes";
            this.button_cursormes.UseVisualStyleBackColor = false;
            this.button_cursormes.Click += new System.EventHandler(this.button_cursormes_Click);
            // 
            // button_cursormesref
            // 
            this.button_cursormesref.BackColor = System.Drawing.Color.Linen;
            this.button_cursormesref.ContextMenuStrip = this.contextMenuStrip2;
            resources.ApplyResources(this.button_cursormesref, "button_cursormesref");
            this.button_cursormesref.Name = "button_cursormesref";
            this.button_cursormesref.UseVisualStyleBackColor = false;
            this.button_cursormesref.Click += new System.EventHandler(this.button_cursormesref_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_freqmode});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            resources.ApplyResources(this.contextMenuStrip2, "contextMenuStrip2");
            // 
            // ToolStripMenuItem_freqmode
            // 
            this.ToolStripMenuItem_freqmode.Name = "ToolStripMenuItem_freqmode";
            resources.ApplyResources(this.ToolStripMenuItem_freqmode, "ToolStripMenuItem_freqmode");
            this.ToolStripMenuItem_freqmode.Click += new System.EventHandler(this.ToolStripMenuItem_freqmode_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(100)))));
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBox_samplingmode);
            this.groupBox1.Controls.Add(this.comboBox_samplingtime);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = System.Drawing.SystemColors.Info;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBox_samplingmode
            // 
            this.comboBox_samplingmode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_samplingmode, "comboBox_samplingmode");
            this.comboBox_samplingmode.Name = "comboBox_samplingmode";
            // 
            // comboBox_samplingtime
            // 
            this.comboBox_samplingtime.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_samplingtime, "comboBox_samplingtime");
            this.comboBox_samplingtime.Name = "comboBox_samplingtime";
            // 
            // comboBox_samplingwidth
            // 
            this.comboBox_samplingwidth.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_samplingwidth, "comboBox_samplingwidth");
            this.comboBox_samplingwidth.Name = "comboBox_samplingwidth";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(100)))));
            this.groupBox2.Controls.Add(this.comboBox_triggermode);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label_pattern);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.comboBox_triggersource);
            this.groupBox2.Controls.Add(this.comboBox_triggerpos);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.ForeColor = System.Drawing.SystemColors.Info;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // comboBox_triggermode
            // 
            this.comboBox_triggermode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_triggermode, "comboBox_triggermode");
            this.comboBox_triggermode.Name = "comboBox_triggermode";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label_pattern
            // 
            this.label_pattern.ForeColor = System.Drawing.Color.LightCyan;
            resources.ApplyResources(this.label_pattern, "label_pattern");
            this.label_pattern.Name = "label_pattern";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // comboBox_triggersource
            // 
            this.comboBox_triggersource.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_triggersource, "comboBox_triggersource");
            this.comboBox_triggersource.Name = "comboBox_triggersource";
            this.comboBox_triggersource.SelectedIndexChanged += new System.EventHandler(this.comboBox_triggersource_SelectedIndexChanged);
            // 
            // comboBox_triggerpos
            // 
            this.comboBox_triggerpos.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_triggerpos, "comboBox_triggerpos");
            this.comboBox_triggerpos.Name = "comboBox_triggerpos";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_addwave,
            this.ToolStripMenuItem_analysis,
            this.ToolStripMenuItem_freqc,
            this.ToolStripMenuItem_wavecolor,
            this.ToolStripMenuItem_property,
            this.toolStripMenuItem_separater,
            this.ToolStripMenuItem_deletewave,
            this.ToolStripMenuItem_fullspan,
            this.ToolStripMenuItem_refcursor,
            this.ToolStripMenuItem_mescursor});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // ToolStripMenuItem_addwave
            // 
            this.ToolStripMenuItem_addwave.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.d0ToolStripMenuItem,
            this.d1ToolStripMenuItem,
            this.d2ToolStripMenuItem,
            this.d3ToolStripMenuItem,
            this.d4ToolStripMenuItem,
            this.d5ToolStripMenuItem,
            this.d6ToolStripMenuItem,
            this.d7ToolStripMenuItem,
            this.d8ToolStripMenuItem,
            this.d9ToolStripMenuItem,
            this.d10ToolStripMenuItem,
            this.d11ToolStripMenuItem,
            this.d12ToolStripMenuItem,
            this.d13ToolStripMenuItem,
            this.d14ToolStripMenuItem,
            this.d15ToolStripMenuItem,
            this.d16ToolStripMenuItem,
            this.d17ToolStripMenuItem,
            this.d18ToolStripMenuItem,
            this.d19ToolStripMenuItem,
            this.d20ToolStripMenuItem,
            this.d21ToolStripMenuItem,
            this.d22ToolStripMenuItem,
            this.d23ToolStripMenuItem,
            this.d24ToolStripMenuItem,
            this.d25ToolStripMenuItem,
            this.d26ToolStripMenuItem,
            this.d27ToolStripMenuItem,
            this.d28ToolStripMenuItem,
            this.d29ToolStripMenuItem,
            this.d30ToolStripMenuItem,
            this.d31ToolStripMenuItem});
            this.ToolStripMenuItem_addwave.Name = "ToolStripMenuItem_addwave";
            resources.ApplyResources(this.ToolStripMenuItem_addwave, "ToolStripMenuItem_addwave");
            // 
            // d0ToolStripMenuItem
            // 
            this.d0ToolStripMenuItem.Name = "d0ToolStripMenuItem";
            resources.ApplyResources(this.d0ToolStripMenuItem, "d0ToolStripMenuItem");
            this.d0ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d1ToolStripMenuItem
            // 
            this.d1ToolStripMenuItem.Name = "d1ToolStripMenuItem";
            resources.ApplyResources(this.d1ToolStripMenuItem, "d1ToolStripMenuItem");
            this.d1ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d2ToolStripMenuItem
            // 
            this.d2ToolStripMenuItem.Name = "d2ToolStripMenuItem";
            resources.ApplyResources(this.d2ToolStripMenuItem, "d2ToolStripMenuItem");
            this.d2ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d3ToolStripMenuItem
            // 
            this.d3ToolStripMenuItem.Name = "d3ToolStripMenuItem";
            resources.ApplyResources(this.d3ToolStripMenuItem, "d3ToolStripMenuItem");
            this.d3ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d4ToolStripMenuItem
            // 
            this.d4ToolStripMenuItem.Name = "d4ToolStripMenuItem";
            resources.ApplyResources(this.d4ToolStripMenuItem, "d4ToolStripMenuItem");
            this.d4ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d5ToolStripMenuItem
            // 
            this.d5ToolStripMenuItem.Name = "d5ToolStripMenuItem";
            resources.ApplyResources(this.d5ToolStripMenuItem, "d5ToolStripMenuItem");
            this.d5ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d6ToolStripMenuItem
            // 
            this.d6ToolStripMenuItem.Name = "d6ToolStripMenuItem";
            resources.ApplyResources(this.d6ToolStripMenuItem, "d6ToolStripMenuItem");
            this.d6ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d7ToolStripMenuItem
            // 
            this.d7ToolStripMenuItem.Name = "d7ToolStripMenuItem";
            resources.ApplyResources(this.d7ToolStripMenuItem, "d7ToolStripMenuItem");
            this.d7ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d8ToolStripMenuItem
            // 
            this.d8ToolStripMenuItem.Name = "d8ToolStripMenuItem";
            resources.ApplyResources(this.d8ToolStripMenuItem, "d8ToolStripMenuItem");
            this.d8ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d9ToolStripMenuItem
            // 
            this.d9ToolStripMenuItem.Name = "d9ToolStripMenuItem";
            resources.ApplyResources(this.d9ToolStripMenuItem, "d9ToolStripMenuItem");
            this.d9ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d10ToolStripMenuItem
            // 
            this.d10ToolStripMenuItem.Name = "d10ToolStripMenuItem";
            resources.ApplyResources(this.d10ToolStripMenuItem, "d10ToolStripMenuItem");
            this.d10ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d11ToolStripMenuItem
            // 
            this.d11ToolStripMenuItem.Name = "d11ToolStripMenuItem";
            resources.ApplyResources(this.d11ToolStripMenuItem, "d11ToolStripMenuItem");
            this.d11ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d12ToolStripMenuItem
            // 
            this.d12ToolStripMenuItem.Name = "d12ToolStripMenuItem";
            resources.ApplyResources(this.d12ToolStripMenuItem, "d12ToolStripMenuItem");
            this.d12ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d13ToolStripMenuItem
            // 
            this.d13ToolStripMenuItem.Name = "d13ToolStripMenuItem";
            resources.ApplyResources(this.d13ToolStripMenuItem, "d13ToolStripMenuItem");
            this.d13ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d14ToolStripMenuItem
            // 
            this.d14ToolStripMenuItem.Name = "d14ToolStripMenuItem";
            resources.ApplyResources(this.d14ToolStripMenuItem, "d14ToolStripMenuItem");
            this.d14ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d15ToolStripMenuItem
            // 
            this.d15ToolStripMenuItem.Name = "d15ToolStripMenuItem";
            resources.ApplyResources(this.d15ToolStripMenuItem, "d15ToolStripMenuItem");
            this.d15ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d16ToolStripMenuItem
            // 
            this.d16ToolStripMenuItem.Name = "d16ToolStripMenuItem";
            resources.ApplyResources(this.d16ToolStripMenuItem, "d16ToolStripMenuItem");
            this.d16ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d17ToolStripMenuItem
            // 
            this.d17ToolStripMenuItem.Name = "d17ToolStripMenuItem";
            resources.ApplyResources(this.d17ToolStripMenuItem, "d17ToolStripMenuItem");
            this.d17ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d18ToolStripMenuItem
            // 
            this.d18ToolStripMenuItem.Name = "d18ToolStripMenuItem";
            resources.ApplyResources(this.d18ToolStripMenuItem, "d18ToolStripMenuItem");
            this.d18ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d19ToolStripMenuItem
            // 
            this.d19ToolStripMenuItem.Name = "d19ToolStripMenuItem";
            resources.ApplyResources(this.d19ToolStripMenuItem, "d19ToolStripMenuItem");
            this.d19ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d20ToolStripMenuItem
            // 
            this.d20ToolStripMenuItem.Name = "d20ToolStripMenuItem";
            resources.ApplyResources(this.d20ToolStripMenuItem, "d20ToolStripMenuItem");
            this.d20ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d21ToolStripMenuItem
            // 
            this.d21ToolStripMenuItem.Name = "d21ToolStripMenuItem";
            resources.ApplyResources(this.d21ToolStripMenuItem, "d21ToolStripMenuItem");
            this.d21ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d22ToolStripMenuItem
            // 
            this.d22ToolStripMenuItem.Name = "d22ToolStripMenuItem";
            resources.ApplyResources(this.d22ToolStripMenuItem, "d22ToolStripMenuItem");
            this.d22ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d23ToolStripMenuItem
            // 
            this.d23ToolStripMenuItem.Name = "d23ToolStripMenuItem";
            resources.ApplyResources(this.d23ToolStripMenuItem, "d23ToolStripMenuItem");
            this.d23ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d24ToolStripMenuItem
            // 
            this.d24ToolStripMenuItem.Name = "d24ToolStripMenuItem";
            resources.ApplyResources(this.d24ToolStripMenuItem, "d24ToolStripMenuItem");
            this.d24ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d25ToolStripMenuItem
            // 
            this.d25ToolStripMenuItem.Name = "d25ToolStripMenuItem";
            resources.ApplyResources(this.d25ToolStripMenuItem, "d25ToolStripMenuItem");
            this.d25ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d26ToolStripMenuItem
            // 
            this.d26ToolStripMenuItem.Name = "d26ToolStripMenuItem";
            resources.ApplyResources(this.d26ToolStripMenuItem, "d26ToolStripMenuItem");
            this.d26ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d27ToolStripMenuItem
            // 
            this.d27ToolStripMenuItem.Name = "d27ToolStripMenuItem";
            resources.ApplyResources(this.d27ToolStripMenuItem, "d27ToolStripMenuItem");
            this.d27ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d28ToolStripMenuItem
            // 
            this.d28ToolStripMenuItem.Name = "d28ToolStripMenuItem";
            resources.ApplyResources(this.d28ToolStripMenuItem, "d28ToolStripMenuItem");
            this.d28ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d29ToolStripMenuItem
            // 
            this.d29ToolStripMenuItem.Name = "d29ToolStripMenuItem";
            resources.ApplyResources(this.d29ToolStripMenuItem, "d29ToolStripMenuItem");
            this.d29ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d30ToolStripMenuItem
            // 
            this.d30ToolStripMenuItem.Name = "d30ToolStripMenuItem";
            resources.ApplyResources(this.d30ToolStripMenuItem, "d30ToolStripMenuItem");
            this.d30ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // d31ToolStripMenuItem
            // 
            this.d31ToolStripMenuItem.Name = "d31ToolStripMenuItem";
            resources.ApplyResources(this.d31ToolStripMenuItem, "d31ToolStripMenuItem");
            this.d31ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_addwave_Click);
            // 
            // ToolStripMenuItem_analysis
            // 
            this.ToolStripMenuItem_analysis.Name = "ToolStripMenuItem_analysis";
            resources.ApplyResources(this.ToolStripMenuItem_analysis, "ToolStripMenuItem_analysis");
            this.ToolStripMenuItem_analysis.Click += new System.EventHandler(this.ToolStripMenuItem_analysis_Click);
            // 
            // ToolStripMenuItem_freqc
            // 
            this.ToolStripMenuItem_freqc.Name = "ToolStripMenuItem_freqc";
            resources.ApplyResources(this.ToolStripMenuItem_freqc, "ToolStripMenuItem_freqc");
            this.ToolStripMenuItem_freqc.Click += new System.EventHandler(this.ToolStripMenuItem_freqc_Click);
            // 
            // ToolStripMenuItem_wavecolor
            // 
            this.ToolStripMenuItem_wavecolor.Name = "ToolStripMenuItem_wavecolor";
            resources.ApplyResources(this.ToolStripMenuItem_wavecolor, "ToolStripMenuItem_wavecolor");
            this.ToolStripMenuItem_wavecolor.Click += new System.EventHandler(this.ToolStripMenuItem_wavecolor_Click);
            // 
            // ToolStripMenuItem_property
            // 
            this.ToolStripMenuItem_property.Name = "ToolStripMenuItem_property";
            resources.ApplyResources(this.ToolStripMenuItem_property, "ToolStripMenuItem_property");
            this.ToolStripMenuItem_property.Click += new System.EventHandler(this.ToolStripMenuItem_property_Click);
            // 
            // toolStripMenuItem_separater
            // 
            this.toolStripMenuItem_separater.Name = "toolStripMenuItem_separater";
            resources.ApplyResources(this.toolStripMenuItem_separater, "toolStripMenuItem_separater");
            // 
            // ToolStripMenuItem_deletewave
            // 
            this.ToolStripMenuItem_deletewave.Name = "ToolStripMenuItem_deletewave";
            resources.ApplyResources(this.ToolStripMenuItem_deletewave, "ToolStripMenuItem_deletewave");
            this.ToolStripMenuItem_deletewave.Click += new System.EventHandler(this.ToolStripMenuItem_deletewave_Click);
            // 
            // ToolStripMenuItem_fullspan
            // 
            this.ToolStripMenuItem_fullspan.Name = "ToolStripMenuItem_fullspan";
            resources.ApplyResources(this.ToolStripMenuItem_fullspan, "ToolStripMenuItem_fullspan");
            this.ToolStripMenuItem_fullspan.Click += new System.EventHandler(this.ToolStripMenuItem_fullspan_Click);
            // 
            // ToolStripMenuItem_refcursor
            // 
            this.ToolStripMenuItem_refcursor.Name = "ToolStripMenuItem_refcursor";
            resources.ApplyResources(this.ToolStripMenuItem_refcursor, "ToolStripMenuItem_refcursor");
            this.ToolStripMenuItem_refcursor.Click += new System.EventHandler(this.ToolStripMenuItem_refcursor_Click);
            // 
            // ToolStripMenuItem_mescursor
            // 
            this.ToolStripMenuItem_mescursor.Name = "ToolStripMenuItem_mescursor";
            resources.ApplyResources(this.ToolStripMenuItem_mescursor, "ToolStripMenuItem_mescursor");
            this.ToolStripMenuItem_mescursor.Click += new System.EventHandler(this.ToolStripMenuItem_mescursor_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(100)))));
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.comboBox_samplingwidth);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.comboBox_input);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.ForeColor = System.Drawing.SystemColors.Info;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // comboBox_input
            // 
            this.comboBox_input.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_input, "comboBox_input");
            this.comboBox_input.Name = "comboBox_input";
            // 
            // LogianaView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(100)))));
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button_cursormesref);
            this.Controls.Add(this.button_cursormes);
            this.Controls.Add(this.button_cursorref);
            this.Controls.Add(this.button_full);
            this.Controls.Add(this.button_plus);
            this.Controls.Add(this.button_minus);
            this.Controls.Add(this.button_startstop);
            this.Name = "LogianaView";
            this.Load += new System.EventHandler(this.LogianaView_Load);
            this.Controls.SetChildIndex(this.button_startstop, 0);
            this.Controls.SetChildIndex(this.button_minus, 0);
            this.Controls.SetChildIndex(this.button_plus, 0);
            this.Controls.SetChildIndex(this.button_full, 0);
            this.Controls.SetChildIndex(this.button_cursorref, 0);
            this.Controls.SetChildIndex(this.button_cursormes, 0);
            this.Controls.SetChildIndex(this.button_cursormesref, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.groupBox3, 0);
            this.contextMenuStrip2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button button_startstop;
        private System.Windows.Forms.Button button_minus;
        private System.Windows.Forms.Button button_plus;
        private System.Windows.Forms.Button button_full;
        private System.Windows.Forms.Button button_cursorref;
        private System.Windows.Forms.Button button_cursormes;
        private System.Windows.Forms.Button button_cursormesref;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBox_samplingwidth;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_samplingmode;
        private System.Windows.Forms.ComboBox comboBox_samplingtime;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox comboBox_triggermode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboBox_triggersource;
        private System.Windows.Forms.ComboBox comboBox_triggerpos;
        private System.Windows.Forms.Label label_pattern;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_addwave;
        private System.Windows.Forms.ToolStripMenuItem d0ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d4ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d5ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d6ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d7ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d8ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d9ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d10ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d11ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d12ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d13ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d14ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d15ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_analysis;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_freqc;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_wavecolor;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_property;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem_separater;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_deletewave;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_fullspan;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_refcursor;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_mescursor;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_freqmode;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboBox_input;
        private System.Windows.Forms.ToolStripMenuItem d16ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d17ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d18ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d19ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d20ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d21ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d22ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d23ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d24ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d25ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d26ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d27ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d28ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d29ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d30ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d31ToolStripMenuItem;
    }
}
