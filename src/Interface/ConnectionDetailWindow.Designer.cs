namespace CydeZo.Interface
{
    partial class ConnectionDetailWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionDetailWindow));
            this.ConnectionSettingsButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ImportAllButton = new System.Windows.Forms.Button();
            this.ExportButton = new System.Windows.Forms.Button();
            this.ImportButton = new System.Windows.Forms.Button();
            this.NameLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.LastExportAtTextBox = new System.Windows.Forms.TextBox();
            this.LastImportAtTextBox = new System.Windows.Forms.TextBox();
            this.ActiveLAbel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LastExportStateLabel = new System.Windows.Forms.Label();
            this.LastExportShowInfoButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.LastImportStateLabel = new System.Windows.Forms.Label();
            this.LastImportShowInfoButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConnectionSettingsButton
            // 
            this.ConnectionSettingsButton.Enabled = false;
            this.ConnectionSettingsButton.Image = ((System.Drawing.Image)(resources.GetObject("ConnectionSettingsButton.Image")));
            this.ConnectionSettingsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ConnectionSettingsButton.Location = new System.Drawing.Point(448, 16);
            this.ConnectionSettingsButton.Name = "ConnectionSettingsButton";
            this.ConnectionSettingsButton.Size = new System.Drawing.Size(164, 35);
            this.ConnectionSettingsButton.TabIndex = 7;
            this.ConnectionSettingsButton.Text = "Nastavení";
            this.ConnectionSettingsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ConnectionSettingsButton.UseVisualStyleBackColor = true;
            this.ConnectionSettingsButton.Click += new System.EventHandler(this.ConnectionSettingsButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ImportAllButton);
            this.groupBox2.Controls.Add(this.ExportButton);
            this.groupBox2.Controls.Add(this.ImportButton);
            this.groupBox2.Location = new System.Drawing.Point(12, 178);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(600, 75);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Akce";
            // 
            // ImportAllButton
            // 
            this.ImportAllButton.Enabled = false;
            this.ImportAllButton.Image = ((System.Drawing.Image)(resources.GetObject("ImportAllButton.Image")));
            this.ImportAllButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ImportAllButton.Location = new System.Drawing.Point(6, 19);
            this.ImportAllButton.Name = "ImportAllButton";
            this.ImportAllButton.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ImportAllButton.Size = new System.Drawing.Size(198, 46);
            this.ImportAllButton.TabIndex = 2;
            this.ImportAllButton.Text = " Přenést objednávky do Pohody (všechny)";
            this.ImportAllButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ImportAllButton.UseVisualStyleBackColor = true;
            this.ImportAllButton.Click += new System.EventHandler(this.ImportAllButton_Click);
            // 
            // ExportButton
            // 
            this.ExportButton.Enabled = false;
            this.ExportButton.Image = ((System.Drawing.Image)(resources.GetObject("ExportButton.Image")));
            this.ExportButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ExportButton.Location = new System.Drawing.Point(414, 20);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ExportButton.Size = new System.Drawing.Size(180, 46);
            this.ExportButton.TabIndex = 1;
            this.ExportButton.Text = " Přenést data z Pohody";
            this.ExportButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ExportButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // ImportButton
            // 
            this.ImportButton.Enabled = false;
            this.ImportButton.Image = ((System.Drawing.Image)(resources.GetObject("ImportButton.Image")));
            this.ImportButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ImportButton.Location = new System.Drawing.Point(210, 20);
            this.ImportButton.Name = "ImportButton";
            this.ImportButton.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ImportButton.Size = new System.Drawing.Size(198, 46);
            this.ImportButton.TabIndex = 8;
            this.ImportButton.Text = " Přenést objednávky do Pohody (vybrané)";
            this.ImportButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ImportButton.UseVisualStyleBackColor = true;
            this.ImportButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.NameLabel.Location = new System.Drawing.Point(12, 13);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(77, 18);
            this.NameLabel.TabIndex = 9;
            this.NameLabel.Text = "%name%";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Naposledy proběhl";
            // 
            // LastExportAtTextBox
            // 
            this.LastExportAtTextBox.Location = new System.Drawing.Point(9, 36);
            this.LastExportAtTextBox.Name = "LastExportAtTextBox";
            this.LastExportAtTextBox.ReadOnly = true;
            this.LastExportAtTextBox.Size = new System.Drawing.Size(282, 20);
            this.LastExportAtTextBox.TabIndex = 12;
            // 
            // LastImportAtTextBox
            // 
            this.LastImportAtTextBox.Location = new System.Drawing.Point(9, 34);
            this.LastImportAtTextBox.Name = "LastImportAtTextBox";
            this.LastImportAtTextBox.ReadOnly = true;
            this.LastImportAtTextBox.Size = new System.Drawing.Size(282, 20);
            this.LastImportAtTextBox.TabIndex = 13;
            // 
            // ActiveLAbel
            // 
            this.ActiveLAbel.AutoSize = true;
            this.ActiveLAbel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ActiveLAbel.Location = new System.Drawing.Point(12, 36);
            this.ActiveLAbel.Name = "ActiveLAbel";
            this.ActiveLAbel.Size = new System.Drawing.Size(67, 15);
            this.ActiveLAbel.TabIndex = 14;
            this.ActiveLAbel.Text = "%name%";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.LastExportStateLabel);
            this.groupBox1.Controls.Add(this.LastExportShowInfoButton);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.LastExportAtTextBox);
            this.groupBox1.Location = new System.Drawing.Point(12, 65);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(297, 107);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Export dat";
            // 
            // LastExportStateLabel
            // 
            this.LastExportStateLabel.AutoSize = true;
            this.LastExportStateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.LastExportStateLabel.Location = new System.Drawing.Point(6, 76);
            this.LastExportStateLabel.Name = "LastExportStateLabel";
            this.LastExportStateLabel.Size = new System.Drawing.Size(62, 15);
            this.LastExportStateLabel.TabIndex = 16;
            this.LastExportStateLabel.Text = "%state%";
            // 
            // LastExportShowInfoButton
            // 
            this.LastExportShowInfoButton.Enabled = false;
            this.LastExportShowInfoButton.Location = new System.Drawing.Point(184, 59);
            this.LastExportShowInfoButton.Name = "LastExportShowInfoButton";
            this.LastExportShowInfoButton.Size = new System.Drawing.Size(107, 34);
            this.LastExportShowInfoButton.TabIndex = 15;
            this.LastExportShowInfoButton.Text = "Podrobnosti";
            this.LastExportShowInfoButton.UseVisualStyleBackColor = true;
            this.LastExportShowInfoButton.Click += new System.EventHandler(this.LastExportShowInfoButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Stav";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.LastImportStateLabel);
            this.groupBox3.Controls.Add(this.LastImportShowInfoButton);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.LastImportAtTextBox);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Location = new System.Drawing.Point(315, 65);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(297, 107);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Import objednávek";
            // 
            // LastImportStateLabel
            // 
            this.LastImportStateLabel.AutoSize = true;
            this.LastImportStateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.LastImportStateLabel.Location = new System.Drawing.Point(6, 76);
            this.LastImportStateLabel.Name = "LastImportStateLabel";
            this.LastImportStateLabel.Size = new System.Drawing.Size(62, 15);
            this.LastImportStateLabel.TabIndex = 17;
            this.LastImportStateLabel.Text = "%state%";
            // 
            // LastImportShowInfoButton
            // 
            this.LastImportShowInfoButton.Enabled = false;
            this.LastImportShowInfoButton.Location = new System.Drawing.Point(192, 59);
            this.LastImportShowInfoButton.Name = "LastImportShowInfoButton";
            this.LastImportShowInfoButton.Size = new System.Drawing.Size(99, 34);
            this.LastImportShowInfoButton.TabIndex = 15;
            this.LastImportShowInfoButton.Text = "Podrobnosti";
            this.LastImportShowInfoButton.UseVisualStyleBackColor = true;
            this.LastImportShowInfoButton.Click += new System.EventHandler(this.LastImportShowInfoButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 63);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Stav";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(95, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "Naposledy proběhl";
            // 
            // ConnectionDetailWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(622, 265);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ActiveLAbel);
            this.Controls.Add(this.ConnectionSettingsButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.NameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionDetailWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Detail propojení";
            this.Load += new System.EventHandler(this.ConnectionDetailWindow_Load);
            this.Shown += new System.EventHandler(this.ConnectionDetailWindow_Shown);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button ConnectionSettingsButton;
        private System.Windows.Forms.Button ExportButton;
        private System.Windows.Forms.Button ImportAllButton;
        private System.Windows.Forms.Button ImportButton;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox LastExportAtTextBox;
        private System.Windows.Forms.TextBox LastImportAtTextBox;
        private System.Windows.Forms.Label ActiveLAbel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button LastExportShowInfoButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button LastImportShowInfoButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label LastExportStateLabel;
        private System.Windows.Forms.Label LastImportStateLabel;
    }
}
