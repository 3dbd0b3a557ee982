namespace GW3_Program_Loader
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.tbxAutoFile = new System.Windows.Forms.TextBox();
            this.gbxSFile = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tbxSFile = new System.Windows.Forms.TextBox();
            this.btnSFile = new System.Windows.Forms.Button();
            this.btnGO = new System.Windows.Forms.Button();
            this.gbxSTATUS = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblReceive = new System.Windows.Forms.Label();
            this.lblSFormat = new System.Windows.Forms.Label();
            this.pbarTranse = new System.Windows.Forms.ProgressBar();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxPort = new System.Windows.Forms.ComboBox();
            this.staMain = new System.Windows.Forms.StatusStrip();
            this.tsslState = new System.Windows.Forms.ToolStripStatusLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.gbxSFile.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.gbxSTATUS.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.staMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxAutoFile
            // 
            this.tbxAutoFile.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.tbxAutoFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbxAutoFile.Location = new System.Drawing.Point(0, 2);
            this.tbxAutoFile.Name = "tbxAutoFile";
            this.tbxAutoFile.Size = new System.Drawing.Size(306, 19);
            this.tbxAutoFile.TabIndex = 11;
            this.tbxAutoFile.Visible = false;
            // 
            // gbxSFile
            // 
            this.tlpMain.SetColumnSpan(this.gbxSFile, 2);
            this.gbxSFile.Controls.Add(this.tableLayoutPanel3);
            this.gbxSFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxSFile.Location = new System.Drawing.Point(3, 35);
            this.gbxSFile.Name = "gbxSFile";
            this.gbxSFile.Padding = new System.Windows.Forms.Padding(5);
            this.gbxSFile.Size = new System.Drawing.Size(386, 54);
            this.gbxSFile.TabIndex = 10;
            this.gbxSFile.TabStop = false;
            this.gbxSFile.Text = "S FILE";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.tbxSFile, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnSFile, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(5, 17);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.Padding = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(376, 32);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // tbxSFile
            // 
            this.tbxSFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbxSFile.Location = new System.Drawing.Point(75, 7);
            this.tbxSFile.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.tbxSFile.Name = "tbxSFile";
            this.tbxSFile.Size = new System.Drawing.Size(296, 19);
            this.tbxSFile.TabIndex = 0;
            // 
            // btnSFile
            // 
            this.btnSFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSFile.Location = new System.Drawing.Point(5, 5);
            this.btnSFile.Name = "btnSFile";
            this.btnSFile.Size = new System.Drawing.Size(64, 22);
            this.btnSFile.TabIndex = 1;
            this.btnSFile.Text = "SELECT";
            this.btnSFile.UseVisualStyleBackColor = true;
            // 
            // btnGO
            // 
            this.btnGO.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnGO.Location = new System.Drawing.Point(315, 215);
            this.btnGO.Name = "btnGO";
            this.btnGO.Size = new System.Drawing.Size(74, 24);
            this.btnGO.TabIndex = 9;
            this.btnGO.Text = "GO";
            this.btnGO.UseVisualStyleBackColor = true;
            // 
            // gbxSTATUS
            // 
            this.tlpMain.SetColumnSpan(this.gbxSTATUS, 2);
            this.gbxSTATUS.Controls.Add(this.tableLayoutPanel2);
            this.gbxSTATUS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxSTATUS.Location = new System.Drawing.Point(3, 95);
            this.gbxSTATUS.Name = "gbxSTATUS";
            this.gbxSTATUS.Padding = new System.Windows.Forms.Padding(5);
            this.gbxSTATUS.Size = new System.Drawing.Size(386, 114);
            this.gbxSTATUS.TabIndex = 8;
            this.gbxSTATUS.TabStop = false;
            this.gbxSTATUS.Text = "STATUS";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.lblReceive, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblSFormat, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.pbarTranse, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(5, 17);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(376, 92);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // lblReceive
            // 
            this.lblReceive.BackColor = System.Drawing.SystemColors.Window;
            this.lblReceive.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblReceive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblReceive.Location = new System.Drawing.Point(5, 5);
            this.lblReceive.Margin = new System.Windows.Forms.Padding(5);
            this.lblReceive.Name = "lblReceive";
            this.lblReceive.Size = new System.Drawing.Size(366, 20);
            this.lblReceive.TabIndex = 0;
            this.lblReceive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSFormat
            // 
            this.lblSFormat.BackColor = System.Drawing.SystemColors.Window;
            this.lblSFormat.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSFormat.Location = new System.Drawing.Point(5, 35);
            this.lblSFormat.Margin = new System.Windows.Forms.Padding(5);
            this.lblSFormat.Name = "lblSFormat";
            this.lblSFormat.Size = new System.Drawing.Size(366, 20);
            this.lblSFormat.TabIndex = 1;
            this.lblSFormat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbarTranse
            // 
            this.pbarTranse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbarTranse.Location = new System.Drawing.Point(3, 63);
            this.pbarTranse.Name = "pbarTranse";
            this.pbarTranse.Size = new System.Drawing.Size(370, 26);
            this.pbarTranse.TabIndex = 2;
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tlpMain.Controls.Add(this.gbxSFile, 0, 1);
            this.tlpMain.Controls.Add(this.btnGO, 1, 3);
            this.tlpMain.Controls.Add(this.gbxSTATUS, 0, 2);
            this.tlpMain.Controls.Add(this.panel1, 0, 3);
            this.tlpMain.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpMain.Size = new System.Drawing.Size(392, 242);
            this.tlpMain.TabIndex = 12;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbxAutoFile);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 215);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.panel1.Size = new System.Drawing.Size(306, 24);
            this.panel1.TabIndex = 11;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tlpMain.SetColumnSpan(this.tableLayoutPanel1, 2);
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbxPort, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(386, 26);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "PORT";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbxPort
            // 
            this.cbxPort.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbxPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPort.FormattingEnabled = true;
            this.cbxPort.Items.AddRange(new object[] {
            "IrDA"});
            this.cbxPort.Location = new System.Drawing.Point(99, 3);
            this.cbxPort.Name = "cbxPort";
            this.cbxPort.Size = new System.Drawing.Size(90, 20);
            this.cbxPort.TabIndex = 1;
            this.cbxPort.Text = global::GW3_Program_Loader.Properties.Settings.Default.COMM_PORT;
            // 
            // staMain
            // 
            this.staMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslState});
            this.staMain.Location = new System.Drawing.Point(0, 242);
            this.staMain.Name = "staMain";
            this.staMain.Size = new System.Drawing.Size(392, 22);
            this.staMain.SizingGrip = false;
            this.staMain.TabIndex = 13;
            this.staMain.Text = "statusStrip1";
            // 
            // tsslState
            // 
            this.tsslState.AutoSize = false;
            this.tsslState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsslState.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsslState.Name = "tsslState";
            this.tsslState.Size = new System.Drawing.Size(377, 17);
            this.tsslState.Spring = true;
            this.tsslState.Text = "Ready";
            this.tsslState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 264);
            this.Controls.Add(this.tlpMain);
            this.Controls.Add(this.staMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ALTEVIO GW-3 Program Loader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.gbxSFile.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.gbxSTATUS.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.staMain.ResumeLayout(false);
            this.staMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox tbxAutoFile;
        private System.Windows.Forms.GroupBox gbxSFile;
        private System.Windows.Forms.Button btnSFile;
        private System.Windows.Forms.TextBox tbxSFile;
        private System.Windows.Forms.Button btnGO;
        private System.Windows.Forms.GroupBox gbxSTATUS;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.StatusStrip staMain;
        private System.Windows.Forms.ToolStripStatusLabel tsslState;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblReceive;
        private System.Windows.Forms.Label lblSFormat;
        private System.Windows.Forms.ProgressBar pbarTranse;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbxPort;
    }
}
