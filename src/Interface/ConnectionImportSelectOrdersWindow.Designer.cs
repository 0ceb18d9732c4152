namespace CydeZo.Interface
{
    partial class ConnectionImportSelectOrdersWindow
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
            this.OrdersNumbersLabel = new System.Windows.Forms.Label();
            this.OrdersNumbersTextBox = new System.Windows.Forms.TextBox();
            this.ImportButton = new System.Windows.Forms.Button();
            this.AbortButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // OrdersNumbersLabel
            // 
            this.OrdersNumbersLabel.Location = new System.Drawing.Point(12, 9);
            this.OrdersNumbersLabel.Name = "OrdersNumbersLabel";
            this.OrdersNumbersLabel.Size = new System.Drawing.Size(360, 30);
            this.OrdersNumbersLabel.TabIndex = 0;
            this.OrdersNumbersLabel.Text = "Čísla objednávek k přenosu do Pohody (každé na samostatném řádku, nebo oddělená čárkou, středníkem či mezerou):";
            // 
            // OrdersNumbersTextBox
            // 
            this.OrdersNumbersTextBox.Location = new System.Drawing.Point(12, 42);
            this.OrdersNumbersTextBox.Multiline = true;
            this.OrdersNumbersTextBox.Name = "OrdersNumbersTextBox";
            this.OrdersNumbersTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.OrdersNumbersTextBox.Size = new System.Drawing.Size(360, 160);
            this.OrdersNumbersTextBox.TabIndex = 1;
            // 
            // ImportButton
            // 
            this.ImportButton.Location = new System.Drawing.Point(166, 210);
            this.ImportButton.Name = "ImportButton";
            this.ImportButton.Size = new System.Drawing.Size(100, 30);
            this.ImportButton.TabIndex = 2;
            this.ImportButton.Text = "Importovat";
            this.ImportButton.UseVisualStyleBackColor = true;
            this.ImportButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // AbortButton
            // 
            this.AbortButton.Location = new System.Drawing.Point(272, 210);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(100, 30);
            this.AbortButton.TabIndex = 3;
            this.AbortButton.Text = "Zrušit";
            this.AbortButton.UseVisualStyleBackColor = true;
            this.AbortButton.Click += new System.EventHandler(this.AbortButton_Click);
            // 
            // ConnectionImportSelectOrdersWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 252);
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.ImportButton);
            this.Controls.Add(this.OrdersNumbersTextBox);
            this.Controls.Add(this.OrdersNumbersLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionImportSelectOrdersWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Přenést vybrané objednávky";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label OrdersNumbersLabel;
        private System.Windows.Forms.TextBox OrdersNumbersTextBox;
        private System.Windows.Forms.Button ImportButton;
        private System.Windows.Forms.Button AbortButton;
    }
}
